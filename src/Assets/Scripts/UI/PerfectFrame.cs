/*
 * Plays a one-shot frame effect. After startDelay it shows the sprite, restarts its alpha and
 * scale tweens, and resizes its width and height linearly from localSize_from to localSize_to.
 * When both axes reach their targets it hides itself and restores the starting size for the next
 * Play.
 */
using UnityEngine;

public class PerfectFrame : MonoBehaviour
{
    [SerializeField]
    UISprite perfectFrame_UISprite;

    [SerializeField]
    TweenAlpha tweenAlpha;
    [SerializeField]
    TweenScale tweenScale;

    public float startDelay;
    public float duration = 1f;
    public Vector2 localSize_from;
    public Vector2 localSize_to;
    Vector2 localSize;
    float speedPerFrame;
    bool playing;

    bool x_Finished;
    bool y_Finished;

    public void Play()
    {
        // Invoke finds Play2 by name, so the string must match the method.
        Invoke("Play2", startDelay);
    }

    void Play2()
    {
        gameObject.SetActive(true);
        tweenAlpha.ResetToBeginning();
        tweenAlpha.PlayForward();
        tweenScale.ResetToBeginning();
        tweenScale.PlayForward();

        localSize = localSize_from;
        playing = true;
        // An axis already at its target counts as finished from the start. If both do, the first
        // Update ends the effect.
        x_Finished = localSize_from.x == localSize_to.x;
        y_Finished = localSize_from.y == localSize_to.y;
        // One speed in units per second serves both axes, taken from the x change unless x has
        // none. Example: (100,50) to (200,100) over 1 s gives 100 per second, so y arrives after
        // 0.5 s and x after 1 s.
        speedPerFrame = Mathf.Abs(x_Finished ? localSize_from.y - localSize_to.y : localSize_from.x - localSize_to.x) / duration;
    }

    /// <summary>
    /// Puts the sprite back at its start size so the hidden frame is ready for the next Play.
    /// </summary>
    void Reset()
    {
        perfectFrame_UISprite.width = (int)localSize_from.x;
        perfectFrame_UISprite.height = (int)localSize_from.y;
        x_Finished = false;
        y_Finished = false;
    }

    void Update()
    {
        if (playing)
        {
            #region x
            if (!x_Finished)
            {
                if (localSize.x > localSize_to.x)
                {
                    localSize.x -= Time.deltaTime * speedPerFrame;
                    // Clamping to the target stops the last step from overshooting.
                    if (localSize.x <= localSize_to.x)
                    {
                        localSize.x = localSize_to.x;
                        x_Finished = true;
                    }
                }
                else if (localSize.x < localSize_to.x)
                {
                    localSize.x += Time.deltaTime * speedPerFrame;
                    if (localSize.x >= localSize_to.x)
                    {
                        localSize.x = localSize_to.x;
                        x_Finished = true;
                    }
                }
            }
            #endregion
            #region y
            if (!y_Finished)
            {
                if (localSize.y > localSize_to.y)
                {
                    localSize.y -= Time.deltaTime * speedPerFrame;
                    if (localSize.y <= localSize_to.y)
                    {
                        localSize.y = localSize_to.y;
                        y_Finished = true;
                    }
                }
                else if (localSize.y < localSize_to.y)
                {
                    localSize.y += Time.deltaTime * speedPerFrame;
                    if (localSize.y >= localSize_to.y)
                    {
                        localSize.y = localSize_to.y;
                        y_Finished = true;
                    }
                }
            }
            #endregion

            // The int cast truncates, so the sprite size moves in whole units.
            perfectFrame_UISprite.width = (int)localSize.x;
            perfectFrame_UISprite.height = (int)localSize.y;

            if (x_Finished && y_Finished)
            {
                playing = false;
                gameObject.SetActive(false);
                Reset();
            }
        }
    }
}
