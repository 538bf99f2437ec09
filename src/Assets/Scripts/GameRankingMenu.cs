/*
 * Shows the online ranking list. GetDataFromNetwork shows a waiting mark and starts the
 * upload-and-fetch coroutine. On success, one row is built per '+'-separated record, and the
 * player's own row is flagged by network ID. Callbacks are ignored while isMenuOpening is false,
 * so replies that arrive after closing change nothing. Picking a row fetches that creation,
 * rebuilds it through squareRecorder, shows it in the creation menu and applies its theme.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameRankingMenu : MonoBehaviour {
	[SerializeField] private GameObject uiCullContentGO;
	[SerializeField] private TweenAlpha tweenAlpha;
	[SerializeField] private GameObject creationInfoPrefab;
	[SerializeField] private GameObject waittingForData;
	[SerializeField] private GameObject getDataFail;
	[SerializeField] private GameObject finished;
	[SerializeField] private SquareRecorder squareRecorder;
	[SerializeField] private GameShowCreationMenu gameShowCreationMenu;
	[SerializeField] private CreationInfo myCreationInfo;
	[SerializeField] private UICullContent uiCullContent;
	private bool isMenuOpening = false;
	private List<GameObject> creationInfos = new List<GameObject>();
	/// <summary>
	/// Kept after the rows are built so that GetOneCreationData can find an entry's id by row
	/// index.
	/// </summary>
	private string[] creationData;//讀檔 + 上線要用人名
	public void OpenMenu () {
		isMenuOpening = true;
		this.gameObject.SetActive(true);
	}
	
	public void CloseMenu () {
		isMenuOpening = false;
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// The one-shot CloseMenu handler deactivates the panel when the fade ends.
	/// </summary>
	public void FadeOutMenu () {
		EventDelegate.Add(tweenAlpha.onFinished, CloseMenu, true);
		tweenAlpha.from = 1;
		tweenAlpha.to = 0;
		tweenAlpha.delay = 0;
		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();
	}

	/// <summary>
	/// Removes that handler first, so a fade-in started during a fade-out does not end by closing
	/// the menu.
	/// </summary>
	public void FadeInMenu () {
		EventDelegate.Remove(tweenAlpha.onFinished, CloseMenu);
		OpenMenu();
		tweenAlpha.from = 0;
		tweenAlpha.to = 1;
		tweenAlpha.delay = 0.3f;
		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();
	}

	public void ShowMenu () {
		GetComponent<UIPanel>().alpha = 1;
	}

	public void GetDataFromNetwork () {
		waittingForData.SetActive(true);
		getDataFail.SetActive(false);
		finished.SetActive(false);
		GameNetwork gameNetwork = GameObject.FindWithTag("GameNetwork").GetComponent<GameNetwork>();
		StartCoroutine(gameNetwork.UpdateAndGetAllRank(this));
	}

	public void GetDataSuccess (string _creationDataString) {
		if(isMenuOpening) {
			waittingForData.SetActive(false);
			finished.SetActive(true);
			InstantiateCreationInfos(_creationDataString);
		}
	}

	public void GetDataFail () {
		if(isMenuOpening) {
			waittingForData.SetActive(false);
			getDataFail.SetActive(true);
		}
	}

	private void InstantiateCreationInfos (string _creationDataString) {

		CleanCreationInfos();
		int youIndex = 0;
		bool hadMyCreationInfo = false;
		if(_creationDataString.Length > 0) {
			//這邊決定創作物的位置和id
			creationData = _creationDataString.Split(new char[]{'+'});
			// Stops one short of the end, so the piece after the final '+' never becomes a row.
			// "1|A|12|3+2|B|9|0+" yields two rows.
			for(int i=0 ; i<creationData.Length-1 ; i++) {
				//這邊傳入 id, 名稱, 分數, 主題
				string[] creationDataPerGuy = creationData[i].Split(new char[]{'|'});

				GameObject tempCreationInfo = Instantiate(creationInfoPrefab) as GameObject;
				string name = creationDataPerGuy[1];
				// An empty name becomes a placeholder: English text when the language is English,
				// Chinese text otherwise.
				if(name == string.Empty) {
					if(Localization.language == "English") {
						name = "untitiled";
					} else {
						name = "未命名";
					}
				}
				tempCreationInfo.transform.parent = uiCullContentGO.transform;
				tempCreationInfo.transform.localScale = Vector3.one;
				// Row i sits at y = -79·i, so row 3 is at -237.
				tempCreationInfo.transform.localPosition = new Vector3(0, i*-79, 0);

				// A matching ID flags the row and records its index. If none matches, youIndex
				// stays 0 and hadMyCreationInfo stays false.
				if(creationDataPerGuy[0] == PlayerInformation.GetPlayerNetworkID()) {
					tempCreationInfo.GetComponent<CreationInfo>().Initialize(i, name, creationDataPerGuy[2], creationDataPerGuy[3], true);
					youIndex = i;
					hadMyCreationInfo = true;
				} else {
					tempCreationInfo.GetComponent<CreationInfo>().Initialize(i, name, creationDataPerGuy[2], creationDataPerGuy[3], false);
				}
				creationInfos.Add(tempCreationInfo);
			}
		}
		uiCullContent.Initialize();
		
		myCreationInfo.Initialize_You(youIndex, PlayerInformation.GetBestFloor().ToString(), "0", hadMyCreationInfo);//若不在排行榜中就不顯示
	}

	/// <summary>
	/// Uses '|' fields of the fetched data: fields 1 and 2 go to the show menu, and field 4 is
	/// parsed as the theme index. int.Parse throws if that field is not a number.
	/// </summary>
	private void Create (string nowCreationData) {
		//還原創作物
		squareRecorder.newFloorInfos = squareRecorder.StringConversionToData(nowCreationData,false);
		squareRecorder.Build(squareRecorder.newFloorInfos,true,false);//這邊是 set creation 所以 squareRecordIsWorking = false;
		CloseMenu();

		string[] creationInfos = nowCreationData.Split(new char[]{'|'});
		gameShowCreationMenu.SetData(creationInfos[1], creationInfos[2]);
		gameShowCreationMenu.FadeInMenu();
		GameManager.tempThemeIndex = int.Parse(creationInfos[4]);
		GameObject.FindWithTag("GameThemeController").GetComponent<GameThemeController>().SetTheme(int.Parse(creationInfos[4]));
	}

	/// <summary>
	/// index is the row index into creationData; only that record's id field is sent.
	/// </summary>
	public void GetOneCreationData (int index) {//按下開始遊戲觸發
		string[] creationDataPerGuy = creationData[index].Split(new char[]{'|'});
		GameNetwork gameNetwork = GameObject.FindWithTag("GameNetwork").GetComponent<GameNetwork>();
		StartCoroutine(gameNetwork.GetOneCreation(this, creationDataPerGuy[0]));
	}

	public void GetOneCreationDataFail () {
		if(isMenuOpening) {

		}
	}

	public void GetOneCreationDataSuccess (string onwCreationData) {
		if(isMenuOpening) {
			Create(onwCreationData);
		}
	}

	/// <summary>
	/// Walks backwards so that RemoveAt never shifts an entry that has not been destroyed yet.
	/// </summary>
	public void CleanCreationInfos () {
		for(int i=creationInfos.Count-1 ; i>=0 ; i--) {//delete
			Destroy(creationInfos[i]);
			creationInfos.RemoveAt(i);
		}
		uiCullContent.Reset();
	}
}
