/*
 * Sends form posts to one web endpoint, each carrying the hash and a method name, and reports
 * results back to menus through their methods. Both UpdateAndGetAllRank overloads first get a
 * network ID via GetNewID if none is stored. They then upload the player's name, best height,
 * theme and best stack, and pass the reply to the ranking menu. The second overload also reports
 * to the name-change menu. Errors are logged and the caller's fail method runs.
 */
using UnityEngine;
using System.Collections;

public class GameNetwork : MonoBehaviour {
	[SerializeField]
	private string receiveUpdatePlayerThingsURL = "http://203.0.113.10/squarestack.php";
	private string hash = "hashcode";


	/// <summary>
	/// GetNewID is started by name and awaited. If the ID is still empty afterwards, nothing is
	/// sent and neither GetDataSuccess nor GetDataFail is called.
	/// </summary>
	public System.Collections.IEnumerator UpdateAndGetAllRank(GameRankingMenu gameRankingMenu) {
		bool hadID = false;
		if(PlayerInformation.GetPlayerNetworkID() == string.Empty) {
			yield return StartCoroutine("GetNewID");
			if(PlayerInformation.GetPlayerNetworkID() == string.Empty) {
				hadID = false;
			} else {
				hadID = true;
			}
		} else {
			hadID = true;
		}

		if(hadID) {
			string myBsetSquareStack = PlayerInformation.GetMyBestSquareStack();
			string[] myBsetSquareStackInfos = new string[0];
			int removeLength = 0;
			string height = "0";
			string theme = "0";
			// The stored best stack is '|'-separated, and it needs at least five fields or the
			// indexing throws. Fields 2 and 4 become height and theme. The first five fields plus
			// their five separators are removed: "a|b|12|c|3|rest" gives 1+1+2+1+1+5=11, and
			// Remove(0,11) leaves "rest".
			if(myBsetSquareStack.Length > 0) {
				//這邊要再去掉名稱及高度
				myBsetSquareStackInfos = myBsetSquareStack.Split('|');
				height = myBsetSquareStackInfos[2];
				theme = myBsetSquareStackInfos[4];
				removeLength = myBsetSquareStackInfos[0].Length + myBsetSquareStackInfos[1].Length + myBsetSquareStackInfos[2].Length + myBsetSquareStackInfos[3].Length + myBsetSquareStackInfos[4].Length + 5;
				myBsetSquareStack = myBsetSquareStack.Remove(0, removeLength);
			}

			WWWForm form = new WWWForm();
			form.AddField("hash", hash);
			form.AddField("method", "UpdateAndGetAllRank");
			form.AddField("id", PlayerInformation.GetPlayerNetworkID());
			form.AddField("name",PlayerInformation.GetPlayerName());
			form.AddField("height", height);
			// Theme goes out with a fixed "0|" prefix before the stored theme value.
			form.AddField("theme", "0"+"|"+theme);
			form.AddField("squareStackRank",myBsetSquareStack);
			WWW w = new WWW(receiveUpdatePlayerThingsURL, form);
			// Yielding the WWW resumes once the request ends. A non-null error marks failure;
			// otherwise the text is the ranking data.
			yield return w;
			if (w.error != null) {
				Debug.Log (w.error);
				gameRankingMenu.GetDataFail();
			} else {
				gameRankingMenu.GetDataSuccess(w.text);
			}
		}
		yield return null;
	}

	/// <summary>
	/// Sends the same upload as the single-menu overload. On success the name change is reported,
	/// the old rows are destroyed, and the rows are rebuilt from the reply.
	/// </summary>
	public System.Collections.IEnumerator UpdateAndGetAllRank(GameChangeNameMenu gameChangeNameMenu, GameRankingMenu gameRankingMenu) {
		bool hadID = false;
		if(PlayerInformation.GetPlayerNetworkID() == string.Empty) {
			yield return StartCoroutine("GetNewID");
			if(PlayerInformation.GetPlayerNetworkID() == string.Empty) {
				hadID = false;
			} else {
				hadID = true;
			}
		} else {
			hadID = true;
		}

		if(hadID) {
			string myBsetSquareStack = PlayerInformation.GetMyBestSquareStack();
			string[] myBsetSquareStackInfos = new string[0];
			int removeLength = 0;
			string height = "0";
			string theme = "0";
			if(myBsetSquareStack.Length > 0) {
				//這邊要再去掉名稱及高度
				myBsetSquareStackInfos = myBsetSquareStack.Split('|');
				height = myBsetSquareStackInfos[2];
				theme = myBsetSquareStackInfos[4];
				removeLength = myBsetSquareStackInfos[0].Length + myBsetSquareStackInfos[1].Length + myBsetSquareStackInfos[2].Length + myBsetSquareStackInfos[3].Length + myBsetSquareStackInfos[4].Length + 5;
				myBsetSquareStack = myBsetSquareStack.Remove(0, removeLength);
			}

			WWWForm form = new WWWForm();
			form.AddField("hash", hash);
			form.AddField("method", "UpdateAndGetAllRank");
			form.AddField("id", PlayerInformation.GetPlayerNetworkID());
			form.AddField("name",PlayerInformation.GetPlayerName());
			form.AddField("height", height);
			form.AddField("theme", "0"+"|"+theme);
			form.AddField("squareStackRank",myBsetSquareStack);
			WWW w = new WWW(receiveUpdatePlayerThingsURL, form);
			yield return w;
			if (w.error != null) {
				Debug.Log (w.error);
				gameChangeNameMenu.ChangeNameFail();
			} else {
				gameChangeNameMenu.ChangeNameSuccess();
				gameRankingMenu.CleanCreationInfos();
				gameRankingMenu.GetDataSuccess(w.text);
			}
		}
		yield return null;
	}

	/// <summary>
	/// Does no ID check; id is the ranking entry's own id taken from the list data.
	/// </summary>
	public System.Collections.IEnumerator GetOneCreation(GameRankingMenu gameRankingMenu, string id) {
		WWWForm form = new WWWForm();
		form.AddField("hash", hash);
		form.AddField("method", "GetOneCreation");
		form.AddField("id", id);
		WWW w = new WWW(receiveUpdatePlayerThingsURL, form);
		yield return w;
		if (w.error != null) {
			Debug.Log (w.error);
			gameRankingMenu.GetOneCreationDataFail();
		} else {
			gameRankingMenu.GetOneCreationDataSuccess(w.text);
		}
	}

	/// <summary>
	/// On success the whole response text becomes the stored network ID. On error nothing is
	/// stored, so callers still see an empty ID.
	/// </summary>
	public System.Collections.IEnumerator GetNewID() {
		WWWForm form = new WWWForm();
		form.AddField("hash", hash);
		form.AddField("method", "GetNewID");
		WWW w = new WWW(receiveUpdatePlayerThingsURL, form);
		yield return w;
		if (w.error != null) {
			Debug.Log (w.error);
		} else {
			PlayerInformation.SetPlayerNetworkID(w.text);
		}
	}

	
}
