/*
 * Runs the main menu: fades it in and out, switches to the game cameras, turns sound and music on
 * or off together, starts a game from the checkpoint and opens the store page for rating.
 */
using UnityEngine;

public class GameMainMenu : MonoBehaviour {

	[SerializeField]
	private TweenAlpha tweenAlpha;
	[SerializeField]
	private UISprite soundEffect_UISprite;
	[SerializeField]
	private GameAudio gameAudio;
	[SerializeField]
	private GameManager gameManager;
	[SerializeField]
	private GameBGM gameBGM;
	[SerializeField]
	private GameCamera gameCamera;
	[SerializeField]
	private CameraRotate cameraRotate;

	private void Start()
	{
		if(GameOptions.SoundEffect == 1)
		{
			soundEffect_UISprite.spriteName = "SoundOn";
		}
		else
		{
			soundEffect_UISprite.spriteName = "SoundOff";
		}
	}

	/// <summary>
	/// The game cameras open at once and the store cameras close 0.25 s later; zoom and rotation
	/// are reset on every open.
	/// </summary>
	public void OpenMenu()
	{
		gameObject.SetActive(true);

		OpenGameCamera();
		Invoke("CloseStoreCamera", 0.25f);

		gameCamera.Reset();
		cameraRotate.Reset();
	}

	public void CloseMenu()
	{
		gameObject.SetActive(false);
	}

	public void FadeOutMenu()
	{
		EventDelegate.Add(tweenAlpha.onFinished, CloseMenu, true);

		tweenAlpha.from = 1f;
		tweenAlpha.to = 0f;
		tweenAlpha.duration = 0.25f;
		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();
	}

	public void FadeInMenu()
	{
		// Removes a pending one-shot CloseMenu, so a fade-out still running cannot hide the menu
		// after this 2 s fade-in.
		EventDelegate.Remove(tweenAlpha.onFinished, CloseMenu);
		OpenMenu();

		tweenAlpha.from = 0f;
		tweenAlpha.to = 1f;
		tweenAlpha.duration = 2f;
		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();
	}

	public void OpenGameCamera()
	{
		gameManager.OpenGameCmaeras();
	}

	public void CloseStoreCamera()
	{
		gameManager.CloseStoreCmaeras();
	}

	public void SoundEffectButton()
	{
		if(GameOptions.SoundEffect == 0)
		{
			OpenSoundEffect();
		}
		else
		{
			CloseSoundEffect();
		}
	}

	/// <summary>
	/// The flag is set before the put-down sound, so that sound passes its own SoundEffect check
	/// and confirms the change.
	/// </summary>
	public void OpenSoundEffect()
	{
		GameOptions.SoundEffect = 1;
		GameOptions.BGM = 1;

		soundEffect_UISprite.spriteName = "SoundOn";
		gameAudio.PlayPutDownSquareSound();

		// All four button sprites are set so the button shows the current state when hovered,
		// pressed or disabled as well.
		UIButton go = soundEffect_UISprite.GetComponent<UIButton>();

		go.normalSprite = "SoundOn";
		go.hoverSprite = "SoundOn";
		go.pressedSprite = "SoundOn";
		go.disabledSprite = "SoundOn";
	}

	public void CloseSoundEffect()
	{
		GameOptions.SoundEffect = 0;
		GameOptions.BGM = 0;

		soundEffect_UISprite.spriteName = "SoundOff";
		
		UIButton go = soundEffect_UISprite.GetComponent<UIButton>();

		go.normalSprite = "SoundOff";
		go.hoverSprite = "SoundOff";
		go.pressedSprite = "SoundOff";
		go.disabledSprite = "SoundOff";
		
		// Music stops at once rather than fading out.
		gameBGM.Stop();
	}

	public void GameStart_StartAtCheckPoint()
	{
		gameManager.GameStart(true);
		gameBGM.PlayBGM(gameAudio.bgm, 1f, true);
	}

	public void Rate()
	{
		// iPhone builds open the iOS store link; every other platform, the editor included, opens
		// the Android one.
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			Application.OpenURL("itms-apps://itunes.apple.com/app/idYOUR_APP_STORE_ID"); //iOS
		}
		else {
			Application.OpenURL("market://details?id=YOUR_ANDROID_PACKAGE_ID"); //Android
		}
	}
}
