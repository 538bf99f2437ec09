/*
 * Shows a panel with a creation name and a floor label and fades it with a TweenAlpha. Fading out
 * deactivates the object when the tween finishes, and fading in reactivates it just before the
 * delayed tween starts. Leaving the panel stops and resets the SquareRecorder and plays the
 * transition to the ranking menu. One second later it restores the base floor layer and the
 * player's theme.
 */
using UnityEngine;

public class GameShowCreationMenu : MonoBehaviour {
	[SerializeField]
	private TweenAlpha tweenAlpha;	
	[SerializeField]
	private UILabel creationName_UILabel;
	[SerializeField]
	private UILabel floor_UILabel;
	[SerializeField]
	private SquareRecorder squareRecorder;
	[SerializeField]
	private GameAnimationController gameAnimationController;

	public void OpenMenu(){
		gameObject.SetActive (true);
	}

	public void CloseMenu(){
		gameObject.SetActive (false);
	}

	public void FadeOutMenu(){
		// The listener is one-shot (true), so it deactivates the object only at the end of this
		// fade.
		EventDelegate.Add(tweenAlpha.onFinished, CloseMenu, true);
		tweenAlpha.from = 1f;
		tweenAlpha.to = 0f;
		tweenAlpha.delay=0f;
		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();
	}
	
	public void FadeInMenu(){
		// Dropping a pending close stops an interrupted fade-out from deactivating the menu after
		// it fades back in.
		EventDelegate.Remove(tweenAlpha.onFinished, CloseMenu);
		// Activation at 0.9 s comes just before the tween's 1 s delay ends.
		Invoke("OpenMenu",0.9f);
		tweenAlpha.from = 0f;
		tweenAlpha.to = 1f;
		tweenAlpha.delay=1f;
		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();
	}
	
	public void ShowMenu(){
		GetComponent<UIPanel>().alpha = 1f;
	}

	public void SetData(string creationName,string floor){
		creationName_UILabel.text = creationName;
		floor_UILabel.text = floor;
	}
	
	public void ResetSquareRecorderAndPlayAnimation(){
		squareRecorder.StopBuild ();
		squareRecorder.Reset ();
		gameAnimationController.PlayShowCreationMenuToRaningMenuAnimation ();
		Invoke ("ResetTheme", 1);
	}
	
	private void ResetTheme(){
		GameThemeController gameThemeController = GameObject.FindWithTag ("GameThemeController").GetComponent<GameThemeController> ();
		gameThemeController.SetBaseFloorLayer (GameManager.tempThemeIndex, 15);
		gameThemeController.SetTheme (PlayerInformation.GetUsingTheme ());
	}
}
