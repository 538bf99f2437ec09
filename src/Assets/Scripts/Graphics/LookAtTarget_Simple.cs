/*
 * Turns this object every frame so its forward axis faces the assigned target transform.
 */
using UnityEngine;


public class LookAtTarget_Simple : MonoBehaviour
{

    Transform myTransform;

    public Transform target;

    void Start()
    {
        myTransform = transform;
    }

    void Update()
    {
        myTransform.LookAt(target);
    }
}
