/*
 * Each frame eases the object's height toward the ocean's water height at its position with a
 * one-second SmoothDamp, leaving x and z unchanged.
 */
using UnityEngine;

public class FloatingObject : MonoBehaviour
{
    public Ocean ocean;
    Transform tr;
    Vector3 refVel;

    void Awake()
    {
        tr = transform;
    }

    // Update is called once per frame
    void Update()
    {
        float waterHeight = ocean.GetWaterHeightAtLocation(transform.position);
        tr.position = Vector3.SmoothDamp(tr.position, new Vector3(tr.position.x, waterHeight, tr.position.z), ref refVel, 1);
    }
}
