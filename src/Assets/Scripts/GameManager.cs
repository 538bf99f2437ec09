/*
 * Runs one round of the stacking game through the static gameState. GameReset returns to
 * GameReady. GameStart enters Playing in one of two ways: it replays saved temp or checkpoint data
 * through an animation, or it starts fresh 0.3 s later. NewNextFloor and ForcePerfect count the
 * floor, lock input and hand off to an animation. CheckNewFloorHasVacant then either builds the
 * next floor or calls GameOver. dontSaveTempData is set between those two steps so that
 * OnApplicationPause does not store a half-finished floor. GameOver records the best floor, clears
 * temp data and chooses between the rate window and an ad.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {
	[SerializeField] private GameAnimationController gameAnimationController;
	[SerializeField] private PlayerControl 	playerControl;
	[SerializeField] private SquareBuilder 	squareBuilder;
	[SerializeField] private SquareRecorder squareRecorder;
	[SerializeField] private GridsManager 	gridsManager;
	[SerializeField] private GameCamera 	gameCamera;
	[SerializeField] private GameMainMenu 	gameMainMenu;
	[SerializeField] private GamePlayingMenu gamePlayingMenu;
	[SerializeField] private GameOverMenu 	gameOverMenu;
	[SerializeField] private PermanentUI 	permanentUI;
	[SerializeField] private FloorManager 	floorManager;
	[SerializeField] private GameRateSystem gameRateSystem;
	[SerializeField] private RateWindows 	rateWindows;
	[SerializeField] private GameThemeController gameThemeController;
	[SerializeField] private AD 			ad;
	[SerializeField] private GameTutorial 	gameTutorial;
	[SerializeField] private Camera[] 		gameCameras;
	[SerializeField] private Camera[] 		storeCameras;
	/// <summary>
	/// Static so other scripts can read them without a reference. Both rise by one per finished
	/// floor, and only GameReset sets them back to 0.
	/// </summary>
	public static int nowFloor = 0;
	public static int floorAround = 0;
	/// <summary>
	/// Guards GameReset, GameStart and GameOver so that each transition runs only once per change
	/// of state.
	/// </summary>
	public static GameState gameState = GameState.GameReady;
	public static int tempThemeIndex;
	/// <summary>
	/// True from the moment a floor finishes until CheckNewFloorHasVacant clears it. While it is
	/// true, a pause does not call SaveTempData.
	/// </summary>
	private bool dontSaveTempData = false;

	public bool isApplicationPause;

	void Start () {
		isApplicationPause = false;
	}

	public void CloseGameCmaeras () {
		foreach (Camera gameCamera in gameCameras) {
			gameCamera.enabled = false;
		}
	}

	public void OpenGameCmaeras () {
		foreach (Camera gameCamera in gameCameras) {
			gameCamera.enabled = true;
		}
	}

	public void CloseStoreCmaeras () {
		foreach (Camera storeCamera in storeCameras) {
			storeCamera.enabled = false;
		}
	}
	
	public void OpenStoreCmaeras () {
		foreach (Camera storeCamera in storeCameras) {
			storeCamera.enabled = true;
		}
	}

	/// <summary>
	/// Hides the temp-save button and disables input before counting the floor, so nothing can be
	/// saved or played during the animation. A full grid plays the perfect animation; otherwise the
	/// floor-drop animation plays.
	/// </summary>
	public void NewNextFloor () {
		gamePlayingMenu.HideTempSaveButton();
		playerControl.ClosePlayerController();
		nowFloor++;
		floorAround++;
		dontSaveTempData = true;
		if(gridsManager.CheckIsFull()) {
			gameAnimationController.PlayPerfectAnimation(false);
		} else {
			gameAnimationController.PlayFloorDropAnimation();
		}
	}

	/// <summary>
	/// Same bookkeeping as NewNextFloor, but it always plays the perfect animation, whatever the
	/// grid holds.
	/// </summary>
	public void ForcePerfect () {
		gamePlayingMenu.HideTempSaveButton();
		playerControl.ClosePlayerController();
		nowFloor++;
		floorAround++;
		dontSaveTempData = true;
		gameAnimationController.PlayPerfectAnimation(false);
	}

	/// <summary>
	/// On success it pays 1 coin and passes OpenPlayerController as the callback to SetNowFloor.
	/// Input is therefore re-enabled either at once or after the checkpoint window. The temp-save
	/// button returns in both branches.
	/// </summary>
	public void CheckNewFloorHasVacant () {
		dontSaveTempData = false;
		if(playerControl.CheckGrids()) {
			squareBuilder.NewFloor();
			PlayerInformation.SetMoney(PlayerInformation.GetMoney()+1);
			gamePlayingMenu.SetNowFloor(nowFloor, playerControl.OpenPlayerController);
			permanentUI.SetMoney(PlayerInformation.GetMoney(),1);
		} else {//game over
			GameOver();
		}
		gamePlayingMenu.ShowTempSaveButton();
	}
	
	/// <summary>
	/// The gameState check makes repeat calls do nothing. SetUIs runs before Save, so the menu
	/// still holds the previous best and can tell that a new record was set.
	/// </summary>
	private void GameOver () {
		if(gameState != GameState.GameOver) {
			gameState = GameState.GameOver;
			squareBuilder.gameObject.SetActive(false);
			gameAnimationController.PlayGameOverAnimation();
			gamePlayingMenu.CloseMenu();
			gameOverMenu.SetUIs(nowFloor, PlayerInformation.GetBestFloor());
			gameOverMenu.ShowMenu();
			floorManager.ShowAllFloors();
			// When the rate window is due, the menu opening and the non-skippable ad are passed to
			// it as callbacks. Otherwise both run at once.
			if(gameRateSystem.IsNeedOpenRateWindows(floorAround)) {
				rateWindows.OpenMenu(gameOverMenu.OpenMenu, ShowCantCancelAD);
			} else {
				ShowCantCancelAD();
				gameOverMenu.OpenMenu();
			}
			ad.SetPlayOnce(true);
			// The banner, and both video helpers below, run only when IsOwnAutoCheckPoint returns
			// 0.
			if(PlayerInformation.IsOwnAutoCheckPoint() == 0) {
				ad.CreateAdBanner();
			}
			Save();
			CleanTempData();
			gameThemeController.SetBaseFloorLayer(PlayerInformation.GetUsingTheme(),14);
		}
	}

	/// <summary>
	/// Offers a skippable video only when IsOwnAutoCheckPoint is 0 and the run reached floor 10 or
	/// higher.
	/// </summary>
	private void ShowCanCancelAD () {
		if(PlayerInformation.IsOwnAutoCheckPoint() == 0) {
			if(nowFloor >= 10) {
				ad.WatchVideo_CanCancel();
			}
		}
	}

	private void ShowCantCancelAD () {
		if(PlayerInformation.IsOwnAutoCheckPoint() == 0) {
			if(ad.AutoPlayAD()) {
				ad.WatchVideo();
			}
		}		
	}
	
	/// <summary>
	/// Overwrites the stored best only when it is strictly beaten. For example, floor 12 against a
	/// best of 9 stores 12 together with the recorded stack; floor 9 against 9 stores nothing.
	/// </summary>
	private void Save () {
		if(nowFloor > PlayerInformation.GetBestFloor()) {
			PlayerInformation.SetBestFloor(nowFloor);
			PlayerInformation.SetMyBestSquareStack(squareRecorder.DataConversionToString(false));
		}
	}

	/// <summary>
	/// The three serialized parts are joined with '+' in this order: recorder, grids, current
	/// squares. Whatever reads them back must split in the same order.
	/// </summary>
	public void SaveTempData () {//遊戲中按下返回鍵 save
		PlayerInformation.SetTempSquareStack(squareRecorder.DataConversionToString(true)+"+"+gridsManager.NowGridsDataConversionToString(false)+"+"+squareBuilder.NowSquaresDataConversionToString());
	}

	public void CleanTempData () {//結束本次遊戲時執行 覆蓋暫存檔
		PlayerInformation.SetTempSquareStack(string.Empty);
	}

	public void CleanCheckPointData () {//可能刪存檔時執行 清除本次遊玩紀錄的存檔
		PlayerInformation.SetSquareStackCheckPoint(string.Empty);
	}

	/// <summary>
	/// Zeroes both floor counters, resets builder, recorder and floors, and fades out the game-over
	/// menu; nothing happens if the game is already in GameReady.
	/// </summary>
	public void GameReset () {
		if(gameState != GameState.GameReady) {
			gameState = GameState.GameReady;
			nowFloor = 0;
			floorAround = 0;
			squareBuilder.Reset();
			squareRecorder.Reset();
			floorManager.Reset();
			gameOverMenu.FadeOutMenu();
			gameAnimationController.PlayGameResetAnimation();
			gameThemeController.SetBaseFloorLayer(PlayerInformation.GetUsingTheme(),15);
		}
	}

	/// <summary>
	/// A non-empty temp save always wins, whatever startAtCheckPoint says. A checkpoint save is
	/// used only when startAtCheckPoint is true. Otherwise GameStart3 is invoked by name after 0.3
	/// s, so renaming that method silently breaks a fresh start.
	/// </summary>
	public void GameStart (bool startAtCheckPoint) {
		if(gameState != GameState.Playing) {
			gameState = GameState.Playing;
			gameMainMenu.FadeOutMenu();
			if(PlayerInformation.GetTempSquareStack().Length > 0) {
				GameStart2(true);
			} else {
				if(PlayerInformation.GetSquareStackCheckPoint().Length > 0 && startAtCheckPoint) {
					GameStart2(false);
				} else {
					Invoke("GameStart3",0.3f);
				}
			}
			gameThemeController.SetBaseFloorLayer(PlayerInformation.GetUsingTheme(),15);
		}
	}

	/// <summary>
	/// loadTempData is true for temp data and false for checkpoint data; the animation uses it to
	/// decide what to restore.
	/// </summary>
	private void GameStart2 (bool loadTempData) {
		gamePlayingMenu.OpenMenu();
		gameAnimationController.PlayStartAtCheckPointAnimation(loadTempData);
	}

	/// <summary>
	/// Fresh run: difficulty is computed from floor 0 (level 1) and the floor label shows 0 before
	/// the builder and input start.
	/// </summary>
	private void GameStart3 () {
		gamePlayingMenu.OpenMenu();
		gamePlayingMenu.SetDiffectLevel(0);
		gamePlayingMenu.SetNowFloor(0);
		gamePlayingMenu.SetTips();
		squareBuilder.Initialize(false);
		playerControl.OpenPlayerController();
		gameTutorial.ShowTutorial01();
	}

	/// <summary>
	/// Unity calls this with true on pause. Temp data is saved only while Playing and not between a
	/// finished floor and the next.
	/// </summary>
	private void OnApplicationPause (bool pauseStatus) {
		if(!pauseStatus) {
			isApplicationPause = false;
		} else {
			isApplicationPause = true;
			if(gameState == GameState.Playing && !dontSaveTempData) {
				SaveTempData();
			}
		}
	}
	
}
