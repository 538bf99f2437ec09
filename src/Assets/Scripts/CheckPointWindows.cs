/*
 * A checkpoint menu. OpenMenu stores a callback, shows the window with blur and a message in the
 * current language, and picks which save buttons appear. Every way out (Free, Pay, a finished
 * video, No) ends in CloseMenu, which hides the window, removes the blur, refreshes the tips and
 * runs the callback. The save paths build the checkpoint as the square recorder string, then "+",
 * then the grid string. They store it through PlayerInformation and play the perfect animation.
 */
using UnityEngine;

public class CheckPointWindows : MonoBehaviour {
	
	[SerializeField]
	private SquareRecorder squareRecorder = null;
	
	[SerializeField]
	private GridsManager gridsManager = null;
	
	[SerializeField]
	private PermanentUI permanentUI = null;
	
	[SerializeField]
	private GameCamera gameCamera = null;
	
	[SerializeField]
	private UILabel text_UILabel = null;
	[SerializeField]
	private GameObject watchVideo = null;

	[SerializeField]
	private GameObject watchVideo_Free = null;

	[SerializeField]
	private GameObject freeButton = null;
	[SerializeField]
	private GameObject payButton = null;
	[SerializeField]
	private GameObject payButtonUIOffset = null;

	
	[SerializeField]
	private GameAnimationController gameAnimationController = null;
	
	[SerializeField]
	private GamePlayingMenu gamePlayingMenu = null;
	
	private AD ad;
	
	System.Action callBack;
	
	public void OpenMenu(System.Action _callBack){

		callBack = _callBack;

		gameObject.SetActive (true);
		
		gameCamera.OpenBlurEffect ();
		
		
		
		if(Localization.language == "English"){
			text_UILabel.text = "please saved the game";
		}
		else{
			text_UILabel.text = "请保存游戏";
		}
		
		// AD is looked up by the "AD" tag on the first open; WatchVideo depends on this lookup
		// having run.
		if(!ad)
			ad = GameObject.FindWithTag("AD").GetComponent<AD>();

		if(ad.HasUnityAD()){

			watchVideo.SetActive(true);
		}
		else{

			watchVideo.SetActive(false);
		}

		// Later blocks override earlier ones. Owning the auto checkpoint hides the video and pay
		// buttons. On floor 7 or lower, the free video button replaces the normal video button.
		// For example, on floor 5 without ownership, the pay button and the free video button
		// show.
		if(PlayerInformation.IsOwnAutoCheckPoint() == 1){

			freeButton.SetActive(true);
			watchVideo.SetActive(false);
			payButton.SetActive(false);
		}
		else{

			freeButton.SetActive(false);
			payButton.SetActive(true);

			if(Localization.language == "English"){
				// The pay button's x offset depends on the language: -25 for English, 31
				// otherwise.
				payButtonUIOffset.transform.localPosition = new Vector3(-25, -81, 0);
			}
			else{
				payButtonUIOffset.transform.localPosition = new Vector3(31, -81, 0);
			}
		}

		if (GameManager.nowFloor <= 7)
		{
			watchVideo_Free.SetActive(true);
			watchVideo.SetActive(false);
		}
		else{

			watchVideo_Free.SetActive(false);
		}
	}
	
	public void CloseMenu(){
		
		gameObject.SetActive (false);
		
		gameCamera.CloseBlurEffect ();
		
		gamePlayingMenu.SetTips ();
		
		// OpenMenu must set callBack first; a null delegate would throw here.
		callBack ();
	}
	
	public void WatchVideo(){
		
		// Only the Unity path (index 1) is used, so if no Unity video is ready nothing happens and
		// the menu stays open.
		ad.WatchVideo (1, WatchVideoFinished);
	}
	
	public void WatchVideoFinished(){
		
		PlayerInformation.SetSquareStackCheckPoint(squareRecorder.DataConversionToString(false) + "+" + gridsManager.NowGridsDataConversionToString(true));
		
		gameAnimationController.PlayPerfectAnimation (true);

		watchVideo.SetActive (false);

		CloseMenu ();
	}
	
	public void Pay(){
		
		// Saving costs 10 money; with less, nothing happens and the menu stays open.
		if (PlayerInformation.GetMoney () >= 10) {
			
			PlayerInformation.SetSquareStackCheckPoint (squareRecorder.DataConversionToString (false) + "+" + gridsManager.NowGridsDataConversionToString (true));
			
			gameAnimationController.PlayPerfectAnimation (true);
			
			PlayerInformation.SetMoney (PlayerInformation.GetMoney () - 10);
			
			// -10 is passed as the change to display beside the new balance.
			permanentUI.SetMoney (PlayerInformation.GetMoney (), -10);
			
			CloseMenu ();
		}
		
	}
	
	public void No(){
		
		CloseMenu ();
	}

	public void Free(){
		
		PlayerInformation.SetSquareStackCheckPoint(squareRecorder.DataConversionToString(false) + "+" + gridsManager.NowGridsDataConversionToString(true));
		
		gameAnimationController.PlayPerfectAnimation (true);

		CloseMenu ();
	}
	
}
