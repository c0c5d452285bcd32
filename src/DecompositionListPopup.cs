/*
 * Shows the decomposition list popup by activating both its own object and its parent object.
 */
using UnityEngine;

public class DecompositionListPopup : MonoBehaviour {
    public GameObject resultPopup;
    public GameObject selectItemGrid;

    public void SwhoDecompositionListPopup()
    {
        gameObject.SetActive(true);
        gameObject.transform.parent.gameObject.SetActive(true);
    }



}
