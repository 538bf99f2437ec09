/*
 * Shows the player's money and, when it changes, a signed delta label that fades in through its
 * alpha tween.
 */
using UnityEngine;

public class PermanentUI : MonoBehaviour {

    [SerializeField]
    public TweenAlpha money_TweenAlpha;
    [SerializeField]
    public UILabel money_UILabel;

    [SerializeField]
    public TweenAlpha addMoney_TweenAlpha;
    [SerializeField]
    public UILabel addMoney_UILabel;

    public void SetMoney(int money, int addMoney = 0)
    {
        money_UILabel.text = money.ToString();
        // Zero leaves the delta label untouched. Example: 5 shows "+5", while -3 already carries
        // its minus sign from ToString.
        if (addMoney != 0)
        {
            if (addMoney > 0)
            {
                addMoney_UILabel.text = "+" + addMoney.ToString();
            }
            else
            {
                addMoney_UILabel.text = addMoney.ToString();
            }
            PlayShowAddMoneyUIAnimation();
        }
    }
    public void PlayShowMoneyUIAnimation()
    {
        // Restarting from the beginning lets the fade replay on every call.
        money_TweenAlpha.ResetToBeginning();
        money_TweenAlpha.PlayForward();
    }

    public void PlayShowAddMoneyUIAnimation()
    {
        // The delta object is activated first so a label that was closed can still play.
        OpenAddMoneyUI();
        addMoney_TweenAlpha.ResetToBeginning();
        addMoney_TweenAlpha.PlayForward();

    }

    public void CloseMoneyUI()
    {
        money_TweenAlpha.gameObject.SetActive(false);
    }
    public void OpenMoneyUI()
    {
        money_TweenAlpha.gameObject.SetActive(true);
    }

    public void CloseAddMoneyUI()
    {
        addMoney_TweenAlpha.gameObject.SetActive(false);
    }
    public void OpenAddMoneyUI()
    {
        addMoney_TweenAlpha.gameObject.SetActive(true);
    }
}
