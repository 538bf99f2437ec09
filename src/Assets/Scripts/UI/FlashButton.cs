/*
 * Restarts the assigned alpha tween from its beginning and plays it forward.
 */
using UnityEngine;

public class FlashButton : MonoBehaviour
{
    [SerializeField]
    TweenAlpha flash_TweenAlpha;

    public void ActiveFlashButton()
    {
        flash_TweenAlpha.ResetToBeginning();
        flash_TweenAlpha.PlayForward();
    }
}
