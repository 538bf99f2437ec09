/*
 * Shows each of two tutorial objects for showTime seconds, but only if its PlayerPrefs key is
 * still 0; the key is set to 1 and saved before showing, and a coroutine then hides the object.
 */
using UnityEngine;
using System.Collections;

public class GameTutorial : MonoBehaviour {
	[SerializeField] private GameObject tutorial01;
	[SerializeField] private GameObject tutorial02;
	[SerializeField] private float showTime = 3f;

	public void ShowTutorial01 () {
		ShowOnce("Tutorial01", tutorial01);
	}

	public void ShowTutorial02 () {
		ShowOnce("Tutorial02", tutorial02);
	}

	//每個提示只在第一次顯示
	private void ShowOnce (string key, GameObject tutorial) {
		if(PlayerPrefs.GetInt(key, 0) == 0) {
			PlayerPrefs.SetInt(key, 1);
			PlayerPrefs.Save();
			tutorial.SetActive(true);
			StartCoroutine(Hide(tutorial));
		}
	}

	private IEnumerator Hide (GameObject tutorial) {
		yield return new WaitForSeconds(showTime);
		tutorial.SetActive(false);
	}
}
