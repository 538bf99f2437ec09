/*
 * Each frame, writes the alpha field into this renderer's own material copy, keeping the other
 * colour channels.
 */
using UnityEngine;

/// <summary>
/// 由动画控制的透明度
/// </summary>
public class TransparentAlpha : MonoBehaviour
{
    public float alpha;

    void Update()
    {
        Material material = GetComponent<Renderer>().material;
        Color color = material.color;
        color.a = alpha;
        material.color = color;
    }
}
