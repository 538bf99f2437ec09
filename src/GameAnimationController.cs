/*
 * Runs the board's tweened transitions: floor drops after a layer is finished, game over and
 * reset, checkpoint starts, ranking screens and "perfect" layers. Each step starts the next one,
 * either through a 0.5 s Invoke or through a one-shot NGUI onFinished handler, so every step
 * begins when the one before it ends. The static GameManager.nowFloor sets every height and zoom.
 * loadTempData and isForcePerfect carry a choice from a sequence's first call to its later steps,
 * so they must not change while that sequence is running.
 */
using UnityEngine;

public class GameAnimationController : MonoBehaviour {

	[SerializeField]
	private GameManager gameManager;	
	[SerializeField]
	private PlayerControl playerControl;
	[SerializeField]
	private GridsManager gridsManager;
	[SerializeField]
	private SquareBuilder squareBuilder;
	[SerializeField]
	private TweenPosition floorBase;
	[SerializeField]
	private TweenPosition floorBase2;
	[SerializeField]
	private Transform floors;
	[SerializeField]
	private GameCamera gameCamera;
	[SerializeField]
	private TweenPosition movePoint;
	[SerializeField]
	private GameMainMenu gameMainMenu;
	[SerializeField]
	private GamePlayingMenu gamePlayingMenu;
	[SerializeField]
	private GameRankingMenu gameRankingMenu;
	[SerializeField]
	private SquareRecorder squareRecorder;
	[SerializeField]
	private TransparentControl[] fog_transparentControls;
	[SerializeField]
	private GameAudio gameAudio;
	[SerializeField]
	private PerfectAnimation perfectAnimation;
	[SerializeField]
	private CameraRotate cameraRotate;
	[SerializeField]
	private TweenPosition theme01_ParticleSystem_TweenPosition;
	[SerializeField]
	private GameTutorial gameTutorial;

	/// <summary>
	/// Set by PlayStartAtCheckPointAnimation and read later by BuildSquareAndSetGrids and
	/// StartGame; true restores the temporary save instead of the checkpoint.
	/// </summary>
	private bool loadTempData = false;

	/// <summary>
	/// Set by PlayPerfectAnimation and read by the steps it schedules; when true, the floor tween
	/// and the reparenting are skipped.
	/// </summary>
	private bool isForcePerfect = false;

	/// <summary>
	/// Floor-drop chain: CloseAllGridsCollider, then SetFloorParent and Drop, then GridsUp, then
	/// OpenAllGridsColliderAndCheck. Invoke finds its targets by name, so renaming any of them
	/// breaks the chain without an error.
	/// </summary>
	public void PlayFloorDropAnimation()
	{
		Invoke("CloseAllGridsCollider", 0.5f);
	}

	/// <summary>
	/// Colliders close before the grids sink, so the grids cannot be touched while they move.
	/// </summary>
	private void CloseAllGridsCollider()
	{
		gridsManager.CloseAllGridsCollider();
		gameAudio.PlayFloorUpSound();
		gridsManager.AllGridsDown(true);

		Invoke("SetFloorParent", 0.5f);

		Debug.Log("squareBuilder.floor.GetComponent<TweenPosition>().PlayForward();");
		
		squareBuilder.floor.GetComponent<TweenPosition>().PlayForward();
	}

	public void HideAllGrids()
	{
		gridsManager.HideAllGrids();
	}

	public void SetFloorParent()
	{
		Debug.Log("SetFloorPraent");

		// Moving the built floor under floors puts it in the stack that MoveIn destroys on reset.
		squareBuilder.floor.parent = floors.transform;
		Drop();
	}

	private void Drop()
	{
		// Added as one-shot, so GridsUp runs once when this tween ends and is not attached to
		// later uses of floorBase.
		EventDelegate.Add(floorBase.onFinished, GridsUp, true);

		// The base sinks one unit per floor: on floor 3 it goes from y -4 to -5. On floor 0 the
		// clamp keeps from at -2, so from and to are both -2.
		floorBase.from = new Vector3(0, -1 * ((GameManager.nowFloor -1)<0? 0: GameManager.nowFloor-1) - 2, 0);
		floorBase.to = new Vector3(0, -1 * GameManager.nowFloor - 2, 0);
		floorBase.duration = 0.5f;
		floorBase.ResetToBeginning();
		floorBase.PlayForward();
	}

	public void GridsUp()
	{
		// Floor 0 has its own grid material; every higher floor shares the other one.
		if(GameManager.nowFloor == 0)
			gridsManager.SetAllGridsToFloor00Material();
		else
			gridsManager.SetAllGridsToFloorOtherMaterial();

		// Grids sit one unit per floor above the base's start height, for example y 5 on floor 3.
		gridsManager.transform.localPosition = new Vector3(0, 1 * GameManager.nowFloor + 2, 0);
		gridsManager.ShowGrids();

		gameAudio.PlayFloorUpSound();
		gridsManager.AllGridsUp(true);

		Invoke("OpenAllGridsColliderAndCheck", 0.5f);
	}

	public void OpenAllGridsColliderAndCheck()
	{
		gridsManager.OpenAllGridsCollider();
		gameManager.CheckNewFloorHasVacant();

		//====================教學======================
		gameTutorial.ShowTutorial02();
	}

	public void PlayGameOverAnimation()
	{
		gridsManager.AllGridsDown(true);

		// Zoom grows 0.585 per floor from 5.87 and never drops below the reset size 10.37: floor 5
		// gives 8.795, which is raised to 10.37, and floor 10 gives 11.72.
		float cameraZoomTo = 10.37f + GameManager.nowFloor*0.585f -4.5f;
		cameraZoomTo = cameraZoomTo < 10.37f? 10.37f : cameraZoomTo;
		gameCamera.Zoom(cameraZoomTo);

		// Starting from the current height keeps an interrupted tween from jumping.
		floorBase2.from = new Vector3(0, floorBase2.transform.localPosition.y, 0);
		// Lowers the second base 0.77 per floor from 0.4, with -2 as the highest value: floor 3
		// gives -1.91, which is held at -2, and floor 10 gives -7.3.
		float floorBase2PositionTo = -2f + -0.77f * GameManager.nowFloor + 2.4f;
		floorBase2PositionTo = floorBase2PositionTo > -2 ? -2: floorBase2PositionTo;
		floorBase2.to = new Vector3(0, floorBase2PositionTo, 0);
		floorBase2.ResetToBeginning();
		floorBase2.PlayForward();

		StartRotateCamera();

		theme01_ParticleSystem_TweenPosition.PlayForward();
	}

	/// <summary>
	/// Reset chain: the zoom and floorBase2 return at once while MoveOut slides the scene away.
	/// MoveIn then rebuilds the scene and slides it back, and ShowGameMainMenu finishes the reset.
	/// </summary>
	public void PlayGameResetAnimation()
	{
		gameCamera.Reset();

		FloorBaseUp();
		MoveOut();
	}

	private void FloorBaseUp()
	{
		floorBase2.from = new Vector3(0, floorBase2.transform.localPosition.y, 0);
		floorBase2.to = new Vector3(0, -2f, 0);
		floorBase2.ResetToBeginning();
		floorBase2.PlayForward();
	}

	private void MoveOut()
	{
		HideFogTransparent();

		// Colliders stay closed through both slides and reopen in ShowGameMainMenu.
		gridsManager.CloseAllGridsCollider();		
		EventDelegate.Add(movePoint.onFinished, MoveIn, true);

		movePoint.from = new Vector3(0, 0, 0);
		movePoint.to = new Vector3(-30, 0, 30);
		movePoint.ResetToBeginning();
		movePoint.PlayForward();
	}

	public void MoveIn()
	{
		if(GameManager.nowFloor == 0)
			gridsManager.SetAllGridsToFloor00Material();
		else
			gridsManager.SetAllGridsToFloorOtherMaterial();

		// Destroy takes effect at the end of the frame, so looping over the fetched array is
		// unaffected; every object found here is removed, stacked floors included.
		TweenPosition[] floorTweenPositions = floors.GetComponentsInChildren<TweenPosition>();
		for(int i = floorTweenPositions.Length - 1; i >= 0; i--)
		{
			Destroy(floorTweenPositions[i].gameObject);
		}

		gridsManager.transform.localPosition = new Vector3(0, 2f, 0);
		gridsManager.gameObject.SetActive(true);
		gridsManager.Reset();

		EventDelegate.Add(movePoint.onFinished, ShowGameMainMenu, true);

		// The scene comes back from the side opposite to the one MoveOut sent it to.
		movePoint.from = new Vector3(30, 0, -30);
		movePoint.to = new Vector3(0, 0, 0);
		movePoint.ResetToBeginning();
		movePoint.PlayForward();

		ResetRotateCamera();
	}

	public void ShowGameMainMenu()
	{
		ShowFogTransparent();
		
		gridsManager.OpenAllGridsCollider();
		gameMainMenu.OpenMenu();
		gameMainMenu.FadeInMenu();

		theme01_ParticleSystem_TweenPosition.PlayReverse();
	}

	/// <summary>
	/// Uses the same zoom and floorBase2 formulas as PlayGameOverAnimation, driven by the given
	/// floor instead of GameManager.nowFloor.
	/// </summary>
	public void PlayShowRankingCreationAnimation(int _floor)
	{
		float cameraZoomTo = 10.37f + _floor*0.585f -4.5f;
		cameraZoomTo = cameraZoomTo < 10.37f? 10.37f : cameraZoomTo;
		gameCamera.Zoom(cameraZoomTo);

		floorBase2.from = new Vector3(0, floorBase2.transform.localPosition.y, 0);
		float floorBase2PositionTo = -2f + -0.77f * _floor + 2.4f;
		floorBase2PositionTo = floorBase2PositionTo > -2 ? -2: floorBase2PositionTo;
		floorBase2.to = new Vector3(0, floorBase2PositionTo, 0);
		floorBase2.ResetToBeginning();
		floorBase2.PlayForward();

		StartRotateCamera();

		theme01_ParticleSystem_TweenPosition.PlayForward();
	}

	/// <summary>
	/// floorBase2 rises and its one-shot handler opens the ranking menu when it arrives; MoveOut2
	/// slides the scene out with no MoveIn after it.
	/// </summary>
	public void PlayShowCreationMenuToRaningMenuAnimation()
	{
		gameCamera.Reset();

		FloorBaseUp3();
		MoveOut2();

		theme01_ParticleSystem_TweenPosition.PlayReverse();
	}

	private void FloorBaseUp3()
	{
		EventDelegate.Add(floorBase2.onFinished, ShowRankingMainMenu, true);

		floorBase2.from = new Vector3(0, floorBase2.transform.localPosition.y, 0);
		floorBase2.to = new Vector3(0, -2f, 0);
		floorBase2.ResetToBeginning();
		floorBase2.PlayForward();
	}

	private void MoveOut2()
	{
		HideFogTransparent();

		movePoint.from = new Vector3(0, 0, 0);
		movePoint.to = new Vector3(-30, 0, 30);
		movePoint.ResetToBeginning();
		movePoint.PlayForward();

		ResetRotateCamera();
	}

	/// <summary>
	/// Puts the scene back directly, without tweens: squares cleared, grids at y 2, movePoint at
	/// the origin and floorBase lowered to -35, out of view.
	/// </summary>
	public void ShowRankingMainMenu()
	{
		CleanSquare();
	
		gridsManager.transform.localPosition = new Vector3(0, 2f, 0);
		gridsManager.gameObject.SetActive(true);

		movePoint.transform.localPosition = new Vector3(0, 0, 0);
		floorBase.transform.localPosition = new Vector3(0, -35f, 0);

		ShowFogTransparent();
	
		gameRankingMenu.OpenMenu();
		gameRankingMenu.FadeInMenu();
	}

	public void OpenGridsManager()
	{
		gridsManager.gameObject.SetActive(true);
	}

	/// <summary>
	/// Checkpoint chain: FloorBaseDown, then BuildSquareAndSetGrids, then FloorBaseUp2, then
	/// StartGame, each starting when the previous tween ends.
	/// </summary>
	public void PlayStartAtCheckPointAnimation(bool _loadTempData)
	{
		loadTempData = _loadTempData;

		HideFogTransparent();
		FloorBaseDown();
	}

	private void FloorBaseDown()
	{
		EventDelegate.Add(floorBase.onFinished, BuildSquareAndSetGrids, true);
		
		floorBase.from = new Vector3(0, -2, 0);
		floorBase.to = new Vector3(0, -40, 0);
		floorBase.duration = 0.5f;
		floorBase.ResetToBeginning();
		floorBase.PlayForward();
	}

	public void BuildSquareAndSetGrids()
	{
		// The saved string has '+'-separated parts: floor records, grid data and, for temporary
		// saves, placed squares. It needs at least two parts, or three when loadTempData is true.
		string[] squareData;
		if(loadTempData)
		{
			squareData = PlayerInformation.GetTempSquareStack().Split('+');
		}
		else
		{
			squareData = PlayerInformation.GetSquareStackCheckPoint().Split('+');
		}

		int nowFloor = 0;
		// The floor number is the third '|' field of the floor records; with no records, play
		// starts on floor 0.
		if(squareData[0].Length > 0)
		{
			nowFloor = int.Parse(squareData[0].Split('|')[2]);

			//臨時存檔將，nowFloor減1，要回到前一層
			if(loadTempData)
				nowFloor--;
		}
		GameManager.nowFloor = nowFloor;

		squareRecorder.floorInfos = squareRecorder.StringConversionToData(squareData[0], true);
		gridsManager.GridStringDataConversionToDataAndSetGrid(squareData[1]);
		
		squareRecorder.Build(squareRecorder.floorInfos, false, loadTempData);

		if(loadTempData)
			squareBuilder.SquaresStringDataConversionToDataAndSetSquares(squareData[2]);


		// Places the base far below its target: on floor 3 it starts at -48 and FloorBaseUp2 lifts
		// it to -5.
		floorBase.transform.localPosition = new Vector3(0, -2 * nowFloor - 42, 0);
		gridsManager.transform.localPosition = new Vector3(0, 1 * nowFloor + 2, 0);

		ShowFogTransparent();
		FloorBaseUp2();
	}

	private void FloorBaseUp2()
	{
		if(GameManager.nowFloor == 0)
		{
			Debug.Log("GameManager.nowFloor == 0");
			gridsManager.SetAllGridsToFloor00Material();
		}
		else
		{
			Debug.Log("GameManager.nowFloor != 0");
			gridsManager.SetAllGridsToFloorOtherMaterial();
		}

		EventDelegate.Add(floorBase.onFinished, StartGame, true);
		
		floorBase.from = new Vector3(0, floorBase.transform.localPosition.y, 0);
		floorBase.to = new Vector3(0, -1 * GameManager.nowFloor - 2, 0);
		floorBase.duration = 0.5f;
		floorBase.ResetToBeginning();
		floorBase.PlayForward();
	}

	private void StartGame()
	{
		gamePlayingMenu.OpenMenu();
		gamePlayingMenu.SetDiffectLevel(GameManager.nowFloor);
		gamePlayingMenu.SetNowFloor(GameManager.nowFloor);
		gamePlayingMenu.SetTips();

		// With a temporary save, the last recorded floor object goes to squareBuilder before
		// Initialize is called.
		if(loadTempData)
		{
			squareRecorder.SetLastFloorGOToSquareBuilder();
		}

		squareBuilder.Initialize(loadTempData);
		playerControl.OpenPlayerController();
	}

	/// <summary>
	/// Perfect chain: after 0.5 s SetFloorPraent2 runs, then Drop2 and Perfect, then
	/// OpenAllGridsColliderAndCheck2 when the effect ends. With _isForcePerfect the floor is not
	/// tweened or reparented, the base stays still and colliders are not reopened.
	/// </summary>
	public void PlayPerfectAnimation(bool _isForcePerfect=false)
	{
		isForcePerfect = _isForcePerfect;

		gridsManager.AllGridsDown(true);
		gameAudio.PlayFloorUpSound();

		if(!isForcePerfect)
		{
			squareBuilder.floor.GetComponent<TweenPosition>().PlayForward();
		}

		Invoke("SetFloorPraent2", 0.5f);
	}

	public void SetFloorPraent2()
	{
		if(!isForcePerfect)
		{
			squareBuilder.floor.parent = floors.transform;
		}

		Drop2();
	}

	private void Drop2()
	{
		if(isForcePerfect)
		{
			Perfect();
		}
		else
		{
			EventDelegate.Add(floorBase.onFinished, Perfect, true);

			floorBase.from = new Vector3(0, -1 * ((GameManager.nowFloor -1)<0? 0: GameManager.nowFloor-1) - 2, 0);
			floorBase.to = new Vector3(0, -1 * GameManager.nowFloor - 2, 0);
			floorBase.duration = 0.5f;
			floorBase.ResetToBeginning();
			floorBase.PlayForward();
		}
	}

	private void Perfect()
	{
		gridsManager.transform.localPosition = new Vector3(0, 1 * GameManager.nowFloor + 2, 0);
		// Places the effect half a unit below the grid height, 2.5 units in on x and z: floor 3
		// puts it at y 3.5.
		perfectAnimation.transform.localPosition = new Vector3(2.5f, 1 * (GameManager.nowFloor - 1) + 1.5f, 2.5f);
		perfectAnimation.PlayAnimation(OpenAllGridsColliderAndCheck2);
	}

	private void OpenAllGridsColliderAndCheck2()
	{
		gridsManager.Perfect();
		gridsManager.ShowGrids();

		if(!isForcePerfect)
		{
			OpenAllGridsColliderAndCheck();
		}
	}

	/// <summary>
	/// Sinks the base to -35 over 1 s with colliders closed; PlayFloorBaseUpAnimation brings it
	/// back to -2 and reopens them.
	/// </summary>
	public void PlayFloorBaseDownAnimation()
	{
		gridsManager.CloseAllGridsCollider();

		floorBase.from = new Vector3(0, floorBase.transform.localPosition.y, 0);
		floorBase.to = new Vector3(0, -35, 0);
		floorBase.duration = 1f;
		floorBase.ResetToBeginning();
		floorBase.PlayForward();
	}

	public void PlayFloorBaseUpAnimation()
	{
		EventDelegate.Add(floorBase.onFinished, OpenAllGridsCollider, true);

		floorBase.from = new Vector3(0, floorBase.transform.localPosition.y, 0);
		floorBase.to = new Vector3(0, -2f, 0);
		floorBase.duration = 1f;
		floorBase.ResetToBeginning();
		floorBase.PlayForward();
	}

	public void OpenAllGridsCollider()
	{
		gridsManager.OpenAllGridsCollider();
	}

	private void CleanSquare()
	{
		squareRecorder.CleanSquare();
	}

	private void HideFogTransparent()
	{
		foreach(TransparentControl tc in fog_transparentControls)
		{
			tc.to = 0f;
			tc.duration = 0.25f;
			tc.Play();
		}
	}

	private void ShowFogTransparent()
	{
		foreach(TransparentControl tc in fog_transparentControls)
		{
			tc.to = 1f;
			tc.duration = 0.5f;
			tc.Play();
		}
	}

	private void StartRotateCamera()
	{
		cameraRotate.Rotate();
	}

	private void ResetRotateCamera()
	{
		cameraRotate.Reset();
	}
}
