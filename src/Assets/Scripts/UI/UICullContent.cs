/*
 * While culling is on, each frame shows only the child rows whose y, offset by this list's own
 * local y, lies in (-viewHeight, 0]; Initialize turns culling on and Reset turns it off.
 */
using UnityEngine;

/// <summary>
/// 只让列表可见范围内的行保持显示
/// </summary>
public class UICullContent : MonoBehaviour
{
    [SerializeField]
    float viewHeight = 800;

    bool culling;

    public void Initialize()
    {
        culling = true;
        Cull();
    }

    public void Reset()
    {
        culling = false;
    }

    void Update()
    {
        if (culling)
        {
            Cull();
        }
    }

    void Cull()
    {
        foreach (Transform row in transform)
        {
            float y = row.localPosition.y + transform.localPosition.y;
            row.gameObject.SetActive(y <= 0 && y > -viewHeight);
        }
    }
}
