/*
 * Fades this renderer's material alpha from its value at Play to `to` over `duration` seconds;
 * SetMaterial swaps the material but keeps the current alpha.
 */
using UnityEngine;

/// <summary>
/// 雾的透明度渐变
/// </summary>
public class TransparentControl : MonoBehaviour
{
    public float to;
    public float duration;

    float from;
    float time;
    bool playing;

    public void Play()
    {
        from = GetComponent<Renderer>().material.color.a;
        time = 0;
        playing = true;
    }

    public void SetMaterial(Material material)
    {
        float alpha = GetComponent<Renderer>().material.color.a;
        GetComponent<Renderer>().sharedMaterial = material;
        SetAlpha(alpha);
    }

    void Update()
    {
        if (playing)
        {
            time += Time.deltaTime;
            // Example: with duration 2 and 0.5 s elapsed, alpha is a quarter of the way from
            // `from` to `to`; a duration of zero or less sets `to` at once.
            SetAlpha(Mathf.Lerp(from, to, duration > 0 ? time / duration : 1));
            playing = time < duration;
        }
    }

    void SetAlpha(float alpha)
    {
        Material material = GetComponent<Renderer>().material;
        Color color = material.color;
        color.a = alpha;
        material.color = color;
    }
}
