/*
 * Copies the inspector value sortingOrder onto the renderer of this object's particle system once,
 * at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParticleSortingLayer : MonoBehaviour {
    public int sortingOrder;
    // Use this for initialization
    void Start()
    {
        GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = sortingOrder;
    }
}
