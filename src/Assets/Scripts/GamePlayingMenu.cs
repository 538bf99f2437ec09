/*
 * Runs the in-game display: the floor label, the next-checkpoint tip and the temp-save button. The
 * callback overload of SetNowFloor checks the floor against the stored next checkpoint floor. On a
 * match it opens the checkpoint window with the callback and raises difficulty; otherwise it runs
 * the callback at once. Difficulty levels come from a growing floor threshold.
 */
using UnityEngine;

public class GamePlayingMenu : MonoBehaviour {
	[SerializeField] private CheckPointWindows checkPointWindows;
	[SerializeField] private UILabel nowFloor_UILabel;
	private bool nowFloorIsShowing;
	[SerializeField] private UILabel tips_UILabel;
	[SerializeField] private GameObject tempSaveButton;
	private int nextCheckPointFloor;

	/// <summary>
	/// The temp-save button is hidden on open and reappears after 1 s. Cancelling first stops an
	/// earlier pending show from firing too soon.
	/// </summary>
	public void OpenMenu () {
		HideTempSaveButton();
		CancelInvoke("ShowTempSaveButton");
		Invoke("ShowTempSaveButton",1f);
		this.gameObject.SetActive(true);
	}

	public void CloseMenu () {
		this.gameObject.SetActive(false);
		ResetMenu();
	}

	public void ResetMenu () {
		nowFloorIsShowing = false;
		tips_UILabel.gameObject.SetActive(false);
		tips_UILabel.text = string.Empty;
		nowFloor_UILabel.gameObject.SetActive(false);
		nowFloor_UILabel.text = string.Empty;
	}

	/// <summary>
	/// The label fades in only on the first call after ResetMenu; later calls just replace the
	/// text.
	/// </summary>
	public void SetNowFloor (int nowFloor) {
		if(!nowFloorIsShowing) {
			nowFloorIsShowing = true;
			nowFloor_UILabel.gameObject.SetActive(true);
			TweenAlpha tweenAlpha = nowFloor_UILabel.GetComponent<TweenAlpha>();
			tweenAlpha.ResetToBeginning();
			tweenAlpha.Play();
		}
		nowFloor_UILabel.text = nowFloor.ToString();
	}

	/// <summary>
	/// Integer Random.Range excludes its upper bound, so this is nowFloor plus 5, 6 or 7.
	/// </summary>
	public void SetNextCheckPointFloor(int nowFloor) {
		nextCheckPointFloor = nowFloor + UnityEngine.Random.Range(5,8);
	}

	public void SetNowFloor (int nowFloor, System.Action callBack, bool dontShowCheckPointWindows = false) {
		if(!nowFloorIsShowing) {
			nowFloorIsShowing = true;
			nowFloor_UILabel.gameObject.SetActive(true);
			TweenAlpha tweenAlpha = nowFloor_UILabel.GetComponent<TweenAlpha>();
			tweenAlpha.ResetToBeginning();
			tweenAlpha.Play();
		}

		// When dontShowCheckPointWindows is true, neither the window nor the callback runs; only
		// the label is updated.
		if(!dontShowCheckPointWindows) {
			if(nowFloor == PlayerInformation.GetNextCheckPointFloor()) {
				checkPointWindows.OpenMenu(callBack);
				SetDiffectLevel(nowFloor);//難度增加
			} else {
				callBack.Invoke();
			}
			SetTips();
		}
		nowFloor_UILabel.text = nowFloor.ToString();
	}

	public void SetDiffectLevel (int nowFloor) {
		PlayerInformation.SetDifficultyLevel(GetDifficultyLevel(nowFloor, 1));
	}

	/// <summary>
	/// The threshold for level L is 3L + (L²−L)/2, giving 3, 7, 12, 18 for levels 1 to 4. The
	/// result is the first level whose threshold is above nowFloor. For floor 10: 10≥3 gives 2,
	/// 10≥7 gives 3, 10&lt;12 returns 3. Floor 0 returns 1.
	/// </summary>
	private int GetDifficultyLevel (int nowFloor, int nowDifficultyLevel=1) {
		int needFloor = 3*nowDifficultyLevel+(nowDifficultyLevel*nowDifficultyLevel-nowDifficultyLevel)/2;
		if(nowFloor < needFloor) {
			return nowDifficultyLevel;
		} else {
			nowDifficultyLevel++;
			return GetDifficultyLevel(nowFloor, nowDifficultyLevel);
		}
	}

	/// <summary>
	/// Builds the tip from the stored next checkpoint floor between two localized phrases, then
	/// replays its fade-in.
	/// </summary>
	public void SetTips () {
		tips_UILabel.text = Localization.Get("The next checkpoint at") + " " + PlayerInformation.GetNextCheckPointFloor() + " " + Localization.Get("layer");
		tips_UILabel.gameObject.SetActive(true);
		TweenAlpha tween = tips_UILabel.GetComponent<TweenAlpha>();
		tween.ResetToBeginning();
		tween.PlayForward();
	}

	public void ShowTempSaveButton () {
		tempSaveButton.SetActive(true);
	}

	public void HideTempSaveButton () {
		tempSaveButton.SetActive(false);
	}
}
