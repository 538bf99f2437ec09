/*
 * Rating prompt that either opens the platform's store page or is declined, then runs the caller's
 * callbacks.
 */
using UnityEngine;
using System;

public class RateWindows : MonoBehaviour {

    Action callBack;
    Action callBack2;

    public void OpenMenu(Action _callBack, Action _callBack2)
    {
        callBack = _callBack;
        callBack2 = _callBack2;
        gameObject.SetActive(true);
    }

    public void CloseMenu()
    {
        gameObject.SetActive(false);
        // callBack runs on every close, whichever button was used.
        callBack();
    }

    public void Rate()
    {
        // iPhone builds open an App Store link, and every other platform opens a market link.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL("itms-apps://itunes.apple.com/app/idYOUR_APP_ID");
        }
        else
        {
            Application.OpenURL("market://details?id=YOUR_PACKAGE_ID");
        }
        CloseMenu();
    }

    public void No()
    {
        // Declining runs callBack2 first and then callBack through CloseMenu.
        callBack2();
        CloseMenu();
    }
}
