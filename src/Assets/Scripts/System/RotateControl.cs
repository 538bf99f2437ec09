/*
 * Spins this object about its local x axis at speed degrees per second.
 */
using UnityEngine;

public class RotateControl : MonoBehaviour {

    Transform myTransform;
    public float speed;

    void Start()
    {
        myTransform = transform;
    }

    void Update()
    {
        myTransform.Rotate(Time.deltaTime * speed, 0, 0);
    }
}
