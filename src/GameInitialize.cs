/*
 * Starts the scene. It loads saved options and player data first, because the money display, theme
 * and ad check read them. After short delays it activates the root, fades in the main menu, plays
 * the entry sound and, when IsOwnAutoCheckPoint returns 0, creates an ad banner.
 */
using UnityEngine;
using System.Collections;

public class GameInitialize : MonoBehaviour {

	[SerializeField]
	private PermanentUI permanentUI;
	[SerializeField]
	private GameObject ixvatixLogo;
	[SerializeField]
	private GameBGM gameBGM;
	[SerializeField]
	private GameAudio gameAudio;
	[SerializeField]
	private GameMainMenu gameMainMenu;
	[SerializeField]
	private GameObject[] cameras;
	[SerializeField]
	private AD ad;

	[SerializeField]
	private GameObject root;

	private void Awake()
	{
		GameOptions.LoadData();
		PlayerInformation.LoadData();

		permanentUI.SetMoney(PlayerInformation.GetMoney(), 0);

		GameObject.FindWithTag("GameThemeController").GetComponent<GameThemeController>().SetTheme(PlayerInformation.GetUsingTheme());

		StartCoroutine(ActiveRoot(0.5f));

		Invoke("OpenMainMenu", 0.5f);
		Invoke("PlayEnterMainMeunSound", 0.5f);

		if(PlayerInformation.IsOwnAutoCheckPoint() == 0)
			Invoke("CreateAdBanner", 1f);
	}

	private IEnumerator ActiveRoot(float waitSeconds)
	{
		yield return new WaitForSeconds(waitSeconds);
		root.SetActive(true);
	}

	private void PlayEnterMainMeunSound()
	{
		gameBGM.PlayBGM(gameAudio.enterMainMenuSound, 1f, false);
	}

	private void OpenMainMenu()
	{
		gameMainMenu.FadeInMenu();
	}

	private void CreateAdBanner()
	{
		// The value is checked again when the delayed call runs, not only when it was scheduled.
		if(PlayerInformation.IsOwnAutoCheckPoint() == 0)
			ad.CreateAdBanner();
	}
}
