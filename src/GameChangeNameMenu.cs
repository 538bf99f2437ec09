/*
 * Fades the rename dialog in and out and saves a new player name, refreshing the rankings over the
 * network only when the name changed.
 */
using UnityEngine;

public class GameChangeNameMenu : MonoBehaviour {

	[SerializeField]
	private TweenAlpha tweenAlpha;
	[SerializeField]
	private GameRankingMenu gameRankingMenu;
	[SerializeField]
	private UIInput uiInput;

	private string[] creationData;

	public void OpenMenu()
	{
		gameObject.SetActive(true);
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
		tweenAlpha.delay = 0f;
		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();
	}
	
	public void FadeInMenu()
	{
		// Removes a pending one-shot CloseMenu left by an earlier fade-out, so it cannot hide the
		// menu after this fade-in.
		EventDelegate.Remove(tweenAlpha.onFinished, CloseMenu);
		gameObject.SetActive(true);

		tweenAlpha.from = 0f;
		tweenAlpha.to = 1f;
		tweenAlpha.delay = 0.3f;
		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();
	}


	public void ChangeName()
	{
		string newName = uiInput.value;

		// An unchanged name closes the dialog without a network call; ChangeNameSuccess does the
		// same fade-out and fade-in.
		if(newName != PlayerInformation.GetPlayerName())
		{
			gameRankingMenu.CleanCreationInfos();
			PlayerInformation.SetPlayerName(newName);
			GameNetwork gn = GameObject.FindWithTag("GameNetwork").GetComponent<GameNetwork>();
			// The coroutine runs on this component, so it stops if CloseMenu deactivates this
			// object first.
			StartCoroutine(gn.UpdateAndGetAllRank(this, gameRankingMenu));
		}
		else
		{
			FadeOutMenu();
			gameRankingMenu.FadeInMenu();
		}
	}

	public void ChangeNameFail()
	{
	}

	public void ChangeNameSuccess()
	{
		FadeOutMenu();
		gameRankingMenu.FadeInMenu();
	}
}
