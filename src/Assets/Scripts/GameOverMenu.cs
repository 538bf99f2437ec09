/*
 * Shows the game-over panel. GameManager passes the reached and best floors through SetUIs, then
 * calls OpenMenu. One second after opening, either the best label or the new-record mark fades in.
 * A poll every second decides whether a rewarded-video button appears and where the rate button
 * sits. Finishing a video grants coins and restarts the poll. CloseMenu stops polling and hides
 * the revealed parts.
 */
using UnityEngine;

public class GameOverMenu : MonoBehaviour {
	[SerializeField] private TweenAlpha tweenAlpha;
	[SerializeField] private UILabel nowFloor_UILabel;
	[SerializeField] private UILabel bestFloor_UILabel;
	[SerializeField] private GameObject newRecord;
	[SerializeField] private TweenAlpha tapToRestart_TweenAlpha;
	[SerializeField] private UIButton restart_UIButton; 
	[SerializeField] private PermanentUI permanentUI;
	[SerializeField] private GameObject watchVideo;
	[SerializeField] private UILabel watchVideo_UILabel;
	[SerializeField] private GameObject rate;

	private AD ad;
	private int nowFloor;
	private int bestFloor;
	/// <summary>
	/// Holds the state of the ad button: 1 and 2 are the two video sources, 0 means none, and -1
	/// means not yet checked. The -1 forces the next poll to apply its layout.
	/// </summary>
	private int adIndex = -1;

	public void OpenMenu () {
		Debug.Log("OpenMenuOpenMenuOpenMenuOpenMenuOpenMenuOpenMenu");
		this.gameObject.SetActive(true);
		// Equal to the best is not a record: floor 9 against best 9 shows "BEST 9", while 12
		// against 9 shows the new-record mark.
		if(nowFloor <= bestFloor) {
			SetBestFloor(bestFloor);
			Invoke("ShowBestFloor_UILabel",1);
		} else {
			Invoke("ShowNewRecord",1);
		}

		// The AD component is looked up by tag on the first open and then cached.
		if(!ad) {
			ad = GameObject.FindWithTag("AD").GetComponent<AD>();
		}

		adIndex = -1;
		CheckADIsReady();//一開始就先確定一次
		// Cancelling first keeps repeated opens from stacking several one-second polls.
		CancelInvoke("CheckADIsReady");
		InvokeRepeating("CheckADIsReady",1, 1);
	}

	public void CloseMenu () {
		Debug.Log("CloseMenuCloseMenuCloseMenuCloseMenuCloseMenu");
		this.gameObject.SetActive(false);
		CancelInvoke("CheckADIsReady");
		ResetMenu();
	}

	/// <summary>
	/// Only runs when active. CloseMenu is added as a one-shot finish handler, so the fade ends by
	/// deactivating the panel. FadeInMenu removes that handler so a fade-in cannot end in a close.
	/// </summary>
	public void FadeOutMenu () {
		if(this.gameObject.activeSelf) {
			EventDelegate.Add(tweenAlpha.onFinished, CloseMenu, true);
			tweenAlpha.from = 1;
			tweenAlpha.to = 0;
			tweenAlpha.ResetToBeginning();
			tweenAlpha.PlayForward();
		}
	}

	public void FadeInMenu () {
		EventDelegate.Remove(tweenAlpha.onFinished, CloseMenu);

		tweenAlpha.from = 0;
		tweenAlpha.to = 1;
		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();
	}

	/// <summary>
	/// Restores full panel alpha, undoing any earlier fade.
	/// </summary>
	public void ShowMenu () {
		GetComponent<UIPanel>().alpha = 1;
	}

	public void ResetMenu () {
		bestFloor_UILabel.gameObject.SetActive(false);
		newRecord.gameObject.SetActive(false);
		tapToRestart_TweenAlpha.gameObject.SetActive(false);
		CloseRestartButton();
	}

	public void SetUIs (int nowFloor, int bestFloor) {
		this.nowFloor = nowFloor;
		this.bestFloor = bestFloor;
		SetNowFloor(nowFloor); 
	}

	public void SetNowFloor (int nowFloor) {
		this.nowFloor_UILabel.text = nowFloor.ToString();
	}

	public void SetBestFloor (int bestFloor) {
		bestFloor_UILabel.text = Localization.Get("BEST")+" "+bestFloor.ToString();
	}

	private void OpenRestartButton () {
		restart_UIButton.gameObject.SetActive(true);
	}

	private void CloseRestartButton () {
		restart_UIButton.gameObject.SetActive(false);
	}

	private void ShowTapToReset () {
		tapToRestart_TweenAlpha.gameObject.SetActive(true);
		tapToRestart_TweenAlpha.ResetToBeginning();
		tapToRestart_TweenAlpha.PlayForward();
	}

	private void ShowBestFloor_UILabel () {
		TweenAlpha tweenAlpha = bestFloor_UILabel.GetComponent<TweenAlpha>();
		tweenAlpha.gameObject.SetActive(true);
		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();
	}

	private void ShowNewRecord () {
		TweenAlpha tweenAlpha = newRecord.GetComponent<TweenAlpha>();
		tweenAlpha.gameObject.SetActive(true);
		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();
	}

	public void Rate () {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			Application.OpenURL("itms-apps://itunes.apple.com/app/idYOUR_APP_STORE_ID");
		} else {
			Application.OpenURL("market://details?id=YOUR_PACKAGE_NAME");
		}
	}

	/// <summary>
	/// Does nothing while adIndex is 0 or -1. The reward callback is chosen by the source currently
	/// shown.
	/// </summary>
	public void WatchVideo () {
		if(adIndex == 1) {
			ad.WatchVideo(adIndex, WatchVideoFinished_UnityAD);
		} else if (adIndex == 2) {
			ad.WatchVideo(adIndex, WatchVideoFinished_GoogleAD);
		}
	}

	/// <summary>
	/// Grants 10 coins and hides the button. It then resets adIndex to -1 and restarts the poll, so
	/// the button comes back once another video is ready.
	/// </summary>
	private void WatchVideoFinished_UnityAD () {
		PlayerInformation.SetMoney(PlayerInformation.GetMoney()+10);
		permanentUI.SetMoney(PlayerInformation.GetMoney(),10);
		watchVideo.SetActive(false);
		CancelInvoke("CheckADIsReady");
		InvokeRepeating("CheckADIsReady",1, 1);
		adIndex = -1;
	}
	
	/// <summary>
	/// Same as the source-1 handler, but it grants 2 coins.
	/// </summary>
	private void WatchVideoFinished_GoogleAD () {
		PlayerInformation.SetMoney(PlayerInformation.GetMoney()+2);
		permanentUI.SetMoney(PlayerInformation.GetMoney(),2);
		watchVideo.SetActive(false);
		CancelInvoke("CheckADIsReady");
		InvokeRepeating("CheckADIsReady",1, 1);
		adIndex = -1;
	}

	/// <summary>
	/// Source 1 is checked first, so it wins when both are ready. Each branch touches the UI only
	/// when adIndex changes. With no ad, the rate button moves into the watch-video slot at x =
	/// -224.
	/// </summary>
	private void CheckADIsReady () {
		
		if(ad.HasUnityAD()) {
			if(adIndex != 1) {
				adIndex = 1;
				watchVideo.SetActive(true);
				watchVideo_UILabel.text="10";
				watchVideo.GetComponent<FlashButton>().ActiveFlashButton();
				watchVideo.transform.localPosition = new Vector3(-224,-438,-42);
				rate.transform.localPosition = new Vector3(0,-438,-42);
			}
		} else if(ad.HasGoogleAD()) {
			if(adIndex != 2) {
				adIndex = 2;
				watchVideo.SetActive(true);
				watchVideo_UILabel.text="2";
				watchVideo.GetComponent<FlashButton>().ActiveFlashButton();
				watchVideo.transform.localPosition = new Vector3(-224,-438,-42);
				rate.transform.localPosition = new Vector3(0,-438,-42);
			}
		} else {
			if(adIndex != 0) {
				adIndex = 0;
				watchVideo.SetActive(false);
				rate.transform.localPosition = new Vector3(-224,-438,-42);
			}
		}
	}
}
