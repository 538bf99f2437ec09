/*
 * Runs the store screen, a strip of theme pages dragged sideways. Update polls the LDrag page
 * index and, when it changes, turns the light and rebuilds the buttons and labels for that page
 * through UpdateMenuInfo. The second-to-last page sells the auto checkpoint item, and the last
 * page shows only the restore button. Themes are bought with in-game money through
 * PlayerInformation or with cash through IAP, and the Succeed methods record ownership and redraw
 * the page. While the store is open, a check repeated each second offers a rewarded video whose
 * payout depends on which ad source is ready.
 */
using UnityEngine;

public class GameStoreMenu : MonoBehaviour {
	[SerializeField]
	private TweenAlpha tweenAlpha;
	private bool isMenuOpening = false;
	[SerializeField]
	private UISprite testTextureSizeBG;
	[SerializeField]
	private UITexture[] themeTexture_UITextures;
	[SerializeField]
	private GameObject[] themeMiddleBGGOs;
	[SerializeField]
	private GameObject[] themeBackBGGOs;
	[SerializeField]
	private GameObject[] themeBackBGBGTextureGOs;
	[SerializeField]
	private ThemeInfo[] themeInfos;
	[SerializeField]
	private UISprite autoCheckPointBlackBG;
	[SerializeField]
	private GameObject autoCheckPointText;
	[SerializeField]
	private GameObject buyThemeByCash_AutoCheckPointButton;
	[SerializeField]
	private GameObject buyThemeByMoney_Button;
	[SerializeField]
	private GameObject buyThemeByMoney_Button_Center;
	[SerializeField]
	private GameObject buyThemeByCash_Button;
	[SerializeField]
	private GameObject useTheme_Button;
	[SerializeField]
	private GameObject restore;
	[SerializeField]
	private LDrag lDrag;
	[SerializeField]
	private UILabel themeName_UILabel;
	[SerializeField]
	private UILabel money_UILabel;
	[SerializeField]
	private UILabel moneyInfo_UILabel;
	[SerializeField]
	private UILabel moneyInfo2_UILabel;
	[SerializeField]
	private UILabel cash_UILabel;
	[SerializeField]
	private UILabel cashInfo_UILabel;
	[SerializeField]
	private UILabel autoCheckpointCash_UILabel;
	[SerializeField]
	private UILabel autoCheckpointCashInfo_UILabel;
	[SerializeField]
	private Animation dragAnimation;
	[SerializeField]
	private GameObject watchVideo;
	[SerializeField]
	private UILabel watchVideo_UILabel;
	[SerializeField]
	private PermanentUI permanentUI;
	[SerializeField]
	private IAP iap;
	[SerializeField]
	private GameObject themeTextureRoot;
	[SerializeField]
	private LightDirectionControl lightDirectionControl;
	[SerializeField]
	private GameManager gameManager;
	[SerializeField]
	private GameMainMenu gameMainMenu;
	/// <summary>
	/// Page index last applied to the UI. Update compares it with lDrag.nowIndex, and every
	/// purchase method reads the theme at this index.
	/// </summary>
	private int oldIndex;
	private AD ad;
	/// <summary>
	/// -1 means not yet checked, 0 means no ad is ready, and 1 and 2 are the two video sources.
	/// CheckADIsReady touches the button only when this value changes.
	/// </summary>
	private int adIndex = -1;

	/// <summary>
	/// Each Invoke is cancelled before it is scheduled again, so reopening quickly does not stack
	/// drag animations or ad polls. The cameras swap 0.25 s after opening.
	/// </summary>
	public void OpenMenu(){
		isMenuOpening = true;
		gameObject.SetActive (true);
		StartCoroutine (lDrag.PlayDragTipsAnimation (0.9f));
		CancelInvoke ("PlayDragAnimation");
		Invoke ("PlayDragAnimation", 0.7f);
		Invoke ("CloseGameCamera", 0.25f);
		Invoke ("OpenStoreCamera", 0.25f);
		SetAD ();
		CancelInvoke ("CheckADIsReady");
		InvokeRepeating ("CheckADIsReady", 1, 1);
	}

	public void CloseMenu(){
		isMenuOpening = false;
		gameObject.SetActive (false);
		CancelInvoke ("CheckADIsReady");
	}
	
	public void FadeOutMenu(){
		EventDelegate.Add(tweenAlpha.onFinished, CloseMenu, true);
		tweenAlpha.from = 1f;
		tweenAlpha.to = 0f;
		tweenAlpha.delay=0f;
		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();
	}
	
	public void FadeInMenu(){
		EventDelegate.Remove(tweenAlpha.onFinished, CloseMenu);
		// OpenMenu runs first so the object is active before the fade-in tween plays.
		OpenMenu();
		tweenAlpha.from = 0f;
		tweenAlpha.to = 1f;
		tweenAlpha.delay=0.3f;
		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();
	}
	
	public void ShowMenu(){
		GetComponent<UIPanel>().alpha = 1f;
	}
	
	public void CloseGameCamera(){
		gameManager.CloseGameCmaeras ();
	}
	
	public void OpenStoreCamera(){
		gameManager.OpenStoreCmaeras ();
	}

	/// <summary>
	/// Lays out the pages and shows the current page's info at once, because Update refreshes only
	/// when the index changes.
	/// </summary>
	public void InitializeMenu(){
		SetThemeTextures ();
		lightDirectionControl.SetDirection (oldIndex);
		UpdateMenuInfo (oldIndex);
	}

	private void SetThemeTextures(){
		int i = 0;
		foreach (UITexture t in themeTexture_UITextures) {
			t.width = testTextureSizeBG.width;
			t.height = testTextureSizeBG.height;
			// Pages sit side by side, one background width plus 8 apart; with a width of 720, page
			// i sits at x = 728·i.
			t.transform.localPosition = new Vector3 (i*(testTextureSizeBG.width+8),-1,1000);
			// themeMiddleBGGOs and themeBackBGGOs are indexed by i, so each needs at least as many
			// entries as themeTexture_UITextures.
			themeMiddleBGGOs[i].transform.localPosition = new Vector3 (i*45000,0,1000);
			themeBackBGGOs[i].transform.localPosition = new Vector3 (i*(testTextureSizeBG.width+8),0,2000);
			i++;

		}

		foreach (GameObject t in themeBackBGBGTextureGOs) {
			t.transform.localScale = new Vector3 (testTextureSizeBG.width,1284,0);
		}

		autoCheckPointBlackBG.width = testTextureSizeBG.width;
		lDrag.separationDistance = testTextureSizeBG.width+8;
		// min is the leftmost scroll offset: with a spacing of 728 and indexMax 3, min is -2184.
		lDrag.min = -(lDrag.separationDistance * lDrag.indexMax);
	}

	private void UpdateMenuInfo(int index){
		themeName_UILabel.text = Localization.Get(themeInfos [index].themeName);
		// Second-to-last page: the auto checkpoint item, sold only for cash and hidden once owned.
		if (index == themeInfos.Length - 2) {
			restore.SetActive(false);
			autoCheckPointText.SetActive(true);
			buyThemeByMoney_Button.SetActive(false);
			buyThemeByCash_Button.SetActive(false);
			useTheme_Button.SetActive(false);
			if(PlayerInformation.IsOwnAutoCheckPoint() == 1){
				buyThemeByCash_AutoCheckPointButton.SetActive(false);
			}else{
				buyThemeByCash_AutoCheckPointButton.SetActive(true);
				autoCheckpointCash_UILabel.text = themeInfos[index].cash.ToString()+"$";
				// English text puts spaces between the price and the localized words; other
				// languages join them directly.
				if(Localization.language == "English"){
					autoCheckpointCashInfo_UILabel.text = themeInfos[index].cash.ToString()+"$ "+Localization.Get("buy")+" "+Localization.Get("Remove AD");
				}else{
					autoCheckpointCashInfo_UILabel.text = themeInfos[index].cash.ToString()+"$"+Localization.Get("buy")+Localization.Get("Remove AD");
				}
			}
		} else if (index == themeInfos.Length - 1) {
			// Last page: only the restore button is shown.
			restore.SetActive(true);
			autoCheckPointText.SetActive(false);
			buyThemeByMoney_Button.SetActive(false);
			buyThemeByCash_Button.SetActive(false);
			buyThemeByCash_AutoCheckPointButton.SetActive(false);
			useTheme_Button.SetActive(false);
		} else {
			// Regular theme page. An owned theme shows Use unless it is already in use. An unowned
			// one shows the cash button, plus a money button when its money price is not zero.
			restore.SetActive(false);
			autoCheckPointText.SetActive(false);
			buyThemeByCash_AutoCheckPointButton.SetActive(false);
			if(PlayerInformation.IsOwnThisTheme(themeInfos[index].themeIndex)==1){
				buyThemeByMoney_Button.SetActive(false);
				buyThemeByCash_Button.SetActive(false);
				if(PlayerInformation.GetUsingTheme() == themeInfos[index].themeIndex){
					useTheme_Button.SetActive(false);
				}else{
					useTheme_Button.SetActive(true);
				}
			}else{
				useTheme_Button.SetActive(false);
				if(themeInfos[index].money != 0){
					buyThemeByMoney_Button.SetActive(true);
					money_UILabel.text = themeInfos[index].money.ToString();
					if(Localization.language == "English"){
						moneyInfo_UILabel.text = themeInfos[index].money.ToString();
						moneyInfo2_UILabel.text = Localization.Get("to buy")+" "+Localization.Get("theme");
						buyThemeByMoney_Button_Center.transform.localPosition = new Vector3(0,0,0);
					}else{
						moneyInfo_UILabel.text = themeInfos[index].money.ToString();
						moneyInfo2_UILabel.text = Localization.Get("to buy")+Localization.Get("theme");
						buyThemeByMoney_Button_Center.transform.localPosition = new Vector3(34.5f,0f,0);
					}
					// With a money button present the cash button shifts to x 191 beside it;
					// otherwise it is centred at x 0.
					buyThemeByCash_Button.transform.localPosition = new Vector3(191,-1280,0);
				}else{
					buyThemeByCash_Button.transform.localPosition = new Vector3(0,-1280,0);
					buyThemeByMoney_Button.SetActive(false);
				}
				buyThemeByCash_Button.SetActive(true);
				cash_UILabel.text = themeInfos[index].cash.ToString()+"$";
				if(Localization.language == "English"){
					cashInfo_UILabel.text = themeInfos[index].cash.ToString()+"$ "+Localization.Get("to buy")+" "+Localization.Get("theme");
				}else{
					cashInfo_UILabel.text = themeInfos[index].cash.ToString()+"$"+Localization.Get("to buy")+Localization.Get("theme");
				}
			}
		}
	}

	public void BuyAutoCheckPointByCash(){
		iap.removeads();
	}

	public void BuyAutoCheckPointSucceed(){
		// Records the auto checkpoint as owned, destroys the banner, and redraws the page so the
		// buy button hides.
		PlayerInformation.SetAutoCheckPoint (1);
		ad.DestroyBanner ();
		UpdateMenuInfo (oldIndex);
	}

	public void BuyAutoCheckPointFailed(){
	}

	public void BuyThemeByMoney(){
		// Money is deducted only if the balance covers the price. permanentUI receives the new
		// total and the negative change.
		if (PlayerInformation.GetMoney () >= themeInfos [oldIndex].money) {
			PlayerInformation.SetMoney(PlayerInformation.GetMoney()-themeInfos[oldIndex].money);
			permanentUI.SetMoney(PlayerInformation.GetMoney(),-themeInfos[oldIndex].money);
			BuyThemeSucceed(themeInfos[oldIndex].themeIndex);
		} else {
			BuyThemeFailed();
		}
	}

	public void BuyThemeByCash(){
		// Maps the page's themeIndex to its IAP product call; any index outside 2 to 11 does
		// nothing.
		switch (themeInfos[oldIndex].themeIndex) {
		case 2:
			iap.sunflower();
			break;
		case 3:
			iap.lotus();
			break;
		case 4:
			iap.glacier();
			break;
		case 5:
			iap.deepblue();
			break;
		case 6:
			iap.sahara();
			break;
		case 7:
			iap.himalaya();
			break;
		case 8:
			iap.tenshukaku();
			break;
		case 9:
			iap.minicraft();
			break;
		case 10:
			iap.oil();
			break;
		case 11:
			iap.farmyard();
			break;
		}
	}

	public void BuyThemeSucceed(int themeIndex){
		// Marks the theme as owned and redraws the page, which then shows Use instead of the buy
		// buttons.
		PlayerInformation.SetTheme (themeIndex, 1);
		UpdateMenuInfo (oldIndex);
	}

	public void BuyThemeFailed(){
		
	}

	public void UseTheme(){
		// Saves the choice, applies it through the tagged GameThemeController, redraws, and then
		// cross-fades to the main menu.
		PlayerInformation.SetUsingTheme(themeInfos [oldIndex].themeIndex);
		GameObject.FindWithTag("GameThemeController").GetComponent<GameThemeController>().SetTheme (PlayerInformation.GetUsingTheme());
		UpdateMenuInfo (oldIndex);
		CloseAndOpenMainMenu ();
	}

	private void SetAD(){
		// The tagged AD component is looked up once and cached; Unity's bool check also repeats
		// the lookup if it was destroyed.
		if (!ad) {
			ad = GameObject.FindWithTag("AD").GetComponent<AD>();
		}
		// Resetting to -1 makes the next check redraw the button even when the source has not
		// changed.
		adIndex = -1;
		CheckADIsReady ();
	}

	public void WatchVideo(){
		// Passes the callback for whichever source was ready; with adIndex 0 or -1 nothing
		// happens.
		if (adIndex == 1) {
			ad.WatchVideo(adIndex, WatchVideoFinished_UnityAD);
		} else if (adIndex == 2) {
			ad.WatchVideo(adIndex, WatchVideoFinished_GoogleAD);
		}
	}

	private void WatchVideoFinished_UnityAD(){
		// Pays 10 money and hides the button. Polling restarts after 1 s, and the reset adIndex
		// lets the next ready source show the button again.
		PlayerInformation.SetMoney (PlayerInformation.GetMoney () + 10);
		permanentUI.SetMoney (PlayerInformation.GetMoney (),10);
		watchVideo.SetActive (false);
		CancelInvoke ("CheckADIsReady");
		InvokeRepeating ("CheckADIsReady", 1, 1);
		adIndex = -1;
	}

	private void WatchVideoFinished_GoogleAD(){
		// Same as the Unity callback, but pays 2 money.
		PlayerInformation.SetMoney (PlayerInformation.GetMoney () + 2);
		permanentUI.SetMoney (PlayerInformation.GetMoney (),2);
		watchVideo.SetActive (false);
		CancelInvoke ("CheckADIsReady");
		InvokeRepeating ("CheckADIsReady", 1, 1);
		adIndex = -1;
	}

	private void CheckADIsReady(){
		// The Unity source wins over the Google one. Each branch acts only when the source
		// changes, so the poll each second does not restart the flash.
		if (ad.HasUnityAD ()) {
			if(adIndex != 1){
				adIndex = 1;
				watchVideo.SetActive (true);
				watchVideo_UILabel.text = "10";
				watchVideo.GetComponent<FlashButton> ().ActiveFlashButton ();
			}
		} else if (ad.HasGoogleAD ()) {
			if(adIndex != 2){
				adIndex = 2;
				watchVideo.SetActive (true);
				watchVideo_UILabel.text = "2";
				watchVideo.GetComponent<FlashButton> ().ActiveFlashButton ();
			}
		} else {
			if(adIndex != 0){
				adIndex = 0;
				watchVideo.SetActive (false);
			}
		}
	}

	public void Restore(){

	}
	
	private void Update () {
		// Runs every frame but does work only when the dragged page has changed.
		if (oldIndex != lDrag.nowIndex) {
			oldIndex = lDrag.nowIndex;
			lightDirectionControl.SetDirection(oldIndex);
			UpdateMenuInfo (oldIndex);
		}
	}

	private void PlayDragAnimation(){
		dragAnimation.gameObject.SetActive (true);
		// The drag hint stays visible for 1.8 s; cancelling first leaves only one close pending.
		dragAnimation.Play ("DragAnimation");
		CancelInvoke ("CloseDragAnimation");
		Invoke ("CloseDragAnimation", 1.8f);
	}

	private void CloseDragAnimation(){
		dragAnimation.gameObject.SetActive (false);
	}

	private void CloseAndOpenMainMenu(){
		// The store fades out while the main menu fades in.
		FadeOutMenu ();
		gameMainMenu.FadeInMenu ();
	}
}
