/*
 * Scales uniformly with camera zoom. Example: originSize 1, rate 0.5, and size going from 5 to 7
 * gives scale 2.
 */
using UnityEngine;

public class SizeControl : MonoBehaviour {

    public Camera camera;
    public float originSize;
    public float cameraOriginSize;
    public float rate = 1;

    public Transform myTransform;

    float nowSize;

    void Update()
    {
        nowSize = originSize + (camera.orthographicSize - cameraOriginSize) * rate;
        myTransform.localScale = new Vector3(nowSize, nowSize, nowSize);
    }
}
