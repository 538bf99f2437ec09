/*
 * Tweens a rotation from zero to the direction stored at index i, restarting the tween on each
 * SetDirection call.
 */
using UnityEngine;

public class LightDirectionControl : MonoBehaviour {

    public Vector3[] themesLightDirection;

    public TweenRotation tweenRotation;
    int oldIndex;

    public void SetDirection(int i)
    {
        tweenRotation.ResetToBeginning();
        tweenRotation.from = Vector3.zero;

        oldIndex = i;

        tweenRotation.to = themesLightDirection[i];
        tweenRotation.PlayForward();
    }
}
