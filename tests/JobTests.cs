/*
 * Drives the game through Play, either with typed commands (click, wait, drag, type, show, pause)
 * whose last output is the screen text, or with direct calls on game objects and the static
 * PlayerInformation and GameManager state, and asserts on what results. Each test owns a Play in a
 * using block, so Dispose deletes its PlayerPrefs file and fails the test if the host logged any
 * error. Play.Restart quits and rebuilds the engine and the game's statics but keeps the same
 * prefs file, which is how saving across launches is checked. Some tests set static values
 * directly, such as the money, the floor or the best floor, to reach a case in a few steps.
 * Process-wide changes such as Console.SetOut and CurrentUICulture rely on the assembly attribute
 * in Play.cs that turns off parallel test runs.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Each job of the game from the example's start, by typed commands.
public class JobTests {
	/// <summary>
	/// Keeps only lines that are exactly six characters of '.', '#' and 'x', taken as the rows of
	/// the 6x6 board in the show output; an empty board gives six "......" rows. Any other line
	/// that happens to match is kept too.
	/// </summary>
	static string[] Grid(string screen) {
		return screen.Split('\n').Where(l => l.Length == 6 && l.All(c => ".#x".Contains(c))).ToArray();
	}

	static string Cells(Play play, Func<Grid, bool> which) {
		return string.Join(" ", play.Grids.Where(which).Select(g => g.transform.localPosition.ToString()));
	}

	[Fact]
	public void Launch_ShowsTheMainMenuWithTheCoinsAndStart() {
		using (var play = new Play()) {
			string screen = play.Do("show");
			Assert.Contains("Coins: 0", screen);
			Assert.Contains("buttons: Start ClearCheckPoint Sound Rate Store Ranking", screen);
			// A command with a missing or non-numeric argument returns the command list instead of
			// throwing.
			Assert.StartsWith("commands:", play.Do("wait"));
			Assert.StartsWith("commands:", play.Do("drag 1 x 2 3"));
		}
	}

	[Fact]
	public void NewGame_OpensFloor0WithTheTipThreePiecesAndTheFirstHintOnce() {
		using (var play = new Play()) {
			string screen = play.Do("click Start", "wait 1", "show");
			Assert.Contains("NowFloor: 0", screen);
			Assert.Contains("Tips: The next checkpoint at 3 layer", screen);
			Assert.Contains("Tutorial01: Tutorial01", screen);
			// Each dealt piece is printed as a line starting "piece " with a comma in its
			// position, so exactly three such lines means three pieces were dealt.
			Assert.Equal(3, screen.Split('\n').Count(l => l.StartsWith("piece ") && l.Contains(",")));

			// The restart keeps the prefs file, so the fact that the first hint was shown survives
			// and it is not shown a second time.
			play.Restart();
			Assert.DoesNotContain("Tutorial01", play.Do("click Start", "wait 1", "show"));
		}
	}

	[Fact]
	public void PlaceAPiece_CoversItsCellsAndDealsANewOne_OffTheGridItGoesBack() {
		using (var play = new Play()) {
			play.Do("click Start", "wait 1");
			Square piece = play.Builder.square1;
			Vector3 origin = piece.transform.position;
			// Offsets of the piece's cells from its centre, reused below to predict which grid
			// cells it covers.
			Vector3[] cells = piece.GetComponentsInChildren<BoxCollider>().Select(c => c.transform.position - origin).ToArray();

			// (20, 20) lies off the board, so the piece goes back and must end within 0.2 units of
			// where it was dealt.
			play.game.Drag(origin.x, origin.z, 20, 20);
			play.game.Wait(1);
			Assert.True((piece.transform.position - origin).magnitude < 0.2f);
			Assert.DoesNotContain(play.Grids, g => g.occupy);

			play.game.Drag(origin.x, origin.z, 0, 0);
			play.game.Wait(0.5f);
			// Dropping the centre at (0, 0) covers each cell offset shifted by (2, 0, 2), the same
			// shift that Play.PlaceAPiece undoes by subtracting 2 from the target. Both lists are
			// sorted because they are built in different orders.
			Assert.Equal(string.Join(" ", cells.Select(c => (c + new Vector3(2, 0, 2)).ToString()).OrderBy(s => s)), string.Join(" ", Cells(play, g => g.occupy).Split(' ').OrderBy(s => s)));
			// Slot 1 holds a new piece, dealt at the position of the one placed.
			Assert.NotEqual(piece, play.Builder.square1);
			Assert.Equal(origin, play.Builder.square1.transform.position);
		}
	}

	[Fact]
	public void FinishAFloor_OnlyTheCoveredCellsStayUsable_AndAFullFloorIsPerfect() {
		using (var play = new Play()) {
			play.Do("click Start", "wait 1");
			string covered = null;
			// covered is read after each placement, so when the floor changes it holds the cells
			// covered by the last pieces of floor 0.
			while (GameManager.nowFloor == 0) {
				Assert.True(play.PlaceAPiece());
				covered = Cells(play, g => g.occupy);
			}
			play.game.Wait(3);
			Assert.Contains("NowFloor: 1", play.Do("show"));
			// One coin per finished floor: floor 0 done gives 1.
			Assert.Equal(1, PlayerInformation.GetMoney());
			// Moving up a floor leaves usable only the cells that were covered below.
			Assert.Equal(covered, Cells(play, g => !g.abandoned));
			Assert.Contains(play.Grids, g => g.abandoned);

			// Usable cells left only under the first dealt piece: covering them fills the floor.
			Square piece = play.Builder.square1;
			Vector3[] cells = piece.GetComponentsInChildren<BoxCollider>().Select(c => c.transform.position - piece.transform.position).ToArray();
			// In the grid string each cell takes two characters, "00" free, "01" abandoned and
			// "10" covered (as RuleTests also uses them), so here only the cells under the first
			// piece dropped at the board's corner stay free.
			Play.Find<GridsManager>().GridStringDataConversionToDataAndSetGrid(string.Concat(play.Grids.Select(g => cells.Any(c => new Vector3(c.x, 0, c.z) == g.transform.localPosition) ? "00" : "01")));
			Assert.True(play.PlaceAPiece());
			play.game.Wait(1.5f);
			Assert.True(Play.Find<PerfectAnimation>().gameObject.activeSelf);
			play.game.Wait(2);
			Assert.False(Play.Find<PerfectFrame>().gameObject.activeSelf);
			Assert.Contains("NowFloor: 2", play.Do("show"));
			// A perfect floor pays the same one coin (1 to 2), and afterwards no cell is abandoned
			// or covered.
			Assert.Equal(2, PlayerInformation.GetMoney());
			Assert.DoesNotContain(play.Grids, g => g.abandoned || g.occupy);
		}
	}

	[Fact]
	public void Checkpoint_PaySavesFor10Coins_FreeAndVideoSave_NoSavesNothing() {
		using (var play = new Play()) {
			play.Do("click Start", "wait 1");
			play.PlayTo(3);
			// Three floors at one coin each leave 3 coins, fewer than the 10 that Pay costs.
			Assert.Contains("Pay", play.Do("show"));

			play.Do("click Pay");
			// With 3 coins Pay saves nothing and takes nothing.
			Assert.Equal("", PlayerInformation.GetSquareStackCheckPoint());
			Assert.Equal(3, PlayerInformation.GetMoney());

			PlayerInformation.SetMoney(12);
			string screen = play.Do("click Pay", "wait 3", "show");
			// Field 2 of the checkpoint string is the floor, and 12 less the 10 paid leaves 2.
			Assert.Equal("3", PlayerInformation.GetSquareStackCheckPoint().Split('|')[2]);
			Assert.Equal(2, PlayerInformation.GetMoney());
			Assert.Contains("Tips: The next checkpoint at 7 layer", screen);
			Assert.DoesNotContain("Pay", screen);

			CheckPointWindows window = Play.Find<CheckPointWindows>();
			// Each pass clears the saved checkpoint and reopens the window, so each button is
			// judged on its own; the floor and the auto-checkpoint flag are set just before the
			// button they precede. The ads stub is ready once initialized and reports Finished, so
			// the video buttons complete.
			foreach (string button in new[] { "WatchVideoFree", "No", "WatchVideo", "Free" }) {
				Play.Find<GameManager>().CleanCheckPointData();
				if (button == "WatchVideo") GameManager.nowFloor = 8;
				if (button == "Free") PlayerInformation.SetAutoCheckPoint(1);
				window.OpenMenu(() => {});
				play.Do("click " + button, "wait 3");
				// Every button but No must leave a saved checkpoint.
				Assert.Equal(button != "No", PlayerInformation.GetSquareStackCheckPoint().Length > 0);
			}
		}
	}

	[Fact]
	public void GameOver_ShowsTheFloorAndANewRecord_SavesTheBestAndClearsTheTemporarySave() {
		// Seed 2 fixes the pieces dealt, so this run reliably ends in game over.
		using (var play = new Play(2)) {
			play.Do("click Start", "wait 2", "click TempSave");
			Assert.NotEqual("", PlayerInformation.GetTempSquareStack());
			play.PlayTo(100);
			string screen = play.Do("show");
			Assert.Equal(GameState.GameOver, GameManager.gameState);
			Assert.Contains("nowFloor_UILabel: " + GameManager.nowFloor, screen);
			Assert.Contains("NewRecord: NewRecord", screen);
			// A new record stores the reached floor both as the best floor and as field 2 of the
			// best stack string.
			Assert.Equal(GameManager.nowFloor, PlayerInformation.GetBestFloor());
			Assert.Equal(GameManager.nowFloor.ToString(), PlayerInformation.GetMyBestSquareStack().Split('|')[2]);
			// The temporary save made by TempSave is cleared when the game ends.
			Assert.Equal("", PlayerInformation.GetTempSquareStack());
		}
	}

	[Fact]
	public void Restart_AfterGameOverWithTheBestShown_BringsBackTheMainMenuAndAnEmptyGrid() {
		using (var play = new Play(2)) {
			PlayerInformation.SetBestFloor(99);
			play.Do("click Start", "wait 1");
			play.PlayTo(100);
			// The best of 99 is set beforehand and the run ends lower, so the game-over screen
			// shows the old best rather than a new record.
			Assert.Contains("BestFloor: BEST 99", play.Do("show"));

			string screen = play.Do("click Restart", "wait 4", "show");
			Assert.Contains("buttons: Start", screen);
			Assert.Equal(Enumerable.Repeat("......", 6), Grid(screen));
			Assert.Equal(0, GameManager.nowFloor);
			// Restart also empties the recorded floors, not just the board and the floor count.
			Assert.Empty(Play.Find<SquareRecorder>().floorInfos);
		}
	}

	[Fact]
	public void StartAtCheckpoint_RebuildsTheStackAndGrid_ClearCheckPointStartsAtFloor0() {
		using (var play = new Play()) {
			play.Do("click Start", "wait 1");
			play.PlayTo(3);
			PlayerInformation.SetMoney(10);
			play.Do("click Pay", "wait 3");
			// The checkpoint string joins the stack and the board with '+'; each square in the
			// stack part ends with ';', so counting ';' gives the number of saved squares.
			string[] saved = PlayerInformation.GetSquareStackCheckPoint().Split('+');
			int squares = saved[0].Count(c => c == ';');

			play.Restart();
			play.Do("click Start", "wait 4");
			Assert.Contains("NowFloor: 3", play.Do("show"));
			Assert.Equal(saved[1], Play.Find<GridsManager>().NowGridsDataConversionToString(false));
			// Rebuilt squares sit two levels below the object named Floors, and their count must
			// match the saved stack.
			Assert.Equal(squares, Host.Components(false).OfType<Square>().Count(s => s.transform.parent != null && s.transform.parent.parent != null && s.transform.parent.parent.name == "Floors"));

			play.Restart();
			// ClearCheckPoint before Start drops the save, so the game opens at floor 0 with an
			// empty board.
			string screen = play.Do("click ClearCheckPoint", "click Start", "wait 2", "show");
			Assert.Contains("NowFloor: 0", screen);
			Assert.Equal(Enumerable.Repeat("......", 6), Grid(screen));
		}
	}

	[Fact]
	public void Resume_AfterPauseAndQuit_StartContinuesTheSameFloorGridAndPieces() {
		using (var play = new Play()) {
			play.Do("click Start", "wait 1");
			play.PlayTo(1);
			play.PlaceAPiece();
			play.PlaceAPiece();
			string[] grid = Grid(play.Do("show"));
			string pieces = play.Builder.NowSquaresDataConversionToString();
			// Pausing is what saves the floor, board and dealt pieces that the next Start resumes.
			play.Do("pause");

			play.Restart();
			string screen = play.Do("click Start", "wait 4", "show");
			Assert.Contains("NowFloor: 1", screen);
			Assert.Equal(grid, Grid(screen));
			Assert.Equal(pieces, play.Builder.NowSquaresDataConversionToString());
		}
	}

	[Fact]
	public void Sound_SwitchesOffAndOn_AndTheChoiceOutlivesARestart() {
		using (var play = new Play()) {
			// Turning the sound off sets the music volume to 0; the restart then checks that the
			// choice was kept in the prefs file.
			Assert.Contains("Sound: SoundOff", play.Do("click Sound", "show"));
			Assert.Equal(0, GameOptions.BGM);
			play.Restart();
			Assert.Contains("Sound: SoundOff", play.Do("show"));
			Assert.Contains("Sound: SoundOn", play.Do("click Sound", "show"));
			// Turning it on again sets the sound effects back to 1.
			Assert.Equal(1, GameOptions.SoundEffect);
		}
	}

	[Fact]
	public void Rate_OpensTheStoresAddress() {
		using (var play = new Play()) {
			TextWriter console = Console.Out;
			var printed = new StringWriter();
			// The host prints OpenURL calls to the console, so the output is captured to count
			// them; the finally block restores it for other tests.
			Console.SetOut(printed);
			try {
				play.Do("click Rate");
				// The second Rate click is made from the rate window opened here, so both the main
				// menu button and the window's button must open the store address.
				Play.Find<RateWindows>().OpenMenu(() => {}, () => {});
				play.Do("click Rate");
			} finally {
				Console.SetOut(console);
			}
			Assert.Equal(2, printed.ToString().Split('\n').Count(l => l.StartsWith("OpenURL: market://details?id=")));
		}
	}

	[Fact]
	public void Store_BrowseBuyWithCoinsNotWithCashUseAndWatchAVideo() {
		using (var play = new Play()) {
			// Each "drag 2 0 -2 0" turns one page forward; one turn from the first page reaches
			// the Sunflower theme.
			play.Do("click Store", "wait 2", "drag 2 0 -2 0", "wait 1");
			Assert.Contains("themeName_UILabel: Sunflower", play.Do("show"));
			play.Do("click BuyByCoins");
			Assert.Equal(0, PlayerInformation.IsOwnThisTheme(2));

			PlayerInformation.SetMoney(200);
			Assert.Contains("Use", play.Do("click BuyByCoins", "show"));
			Assert.Equal(1, PlayerInformation.IsOwnThisTheme(2));
			// The theme costs 120 coins: 200 less 120 leaves 80.
			Assert.Equal(80, PlayerInformation.GetMoney());

			play.Do("drag 2 0 -2 0", "wait 1", "click BuyByCash");
			// Without a paid answer from Billing, buying with cash grants nothing.
			Assert.Equal(0, PlayerInformation.IsOwnThisTheme(3));
			// Nine more turns pass the remaining themes and land on the auto-checkpoint page that
			// follows the last theme.
			for (int i = 2; i < 11; i++) play.Do("drag 2 0 -2 0", "wait 1");
			Assert.Contains("themeName_UILabel: Auto Checkpoint", play.Do("click BuyRemoveAD", "show"));
			Assert.Equal(0, PlayerInformation.IsOwnAutoCheckPoint());

			play.Do("click WatchVideo");
			// A watched video pays 10 coins: 80 to 90.
			Assert.Equal(90, PlayerInformation.GetMoney());

			// Ten turns back return to the Sunflower page, whose theme is owned, so Use applies it
			// and goes back to the main menu.
			for (int i = 11; i > 1; i--) play.Do("drag -2 0 2 0", "wait 1");
			string screen = play.Do("click Use", "wait 3", "show");
			Assert.Equal(2, PlayerInformation.GetUsingTheme());
			Assert.Contains("buttons: Start", screen);
		}
	}

	static void Touches(params Touch[] touches) {
		// Each call is one frame: the touches are set and the host steps once.
		Host.SetTouches(touches);
		Host.Step();
	}

	static Touch Finger(int id, TouchPhase phase, float x) {
		return new Touch { fingerId = id, phase = phase, position = new Vector2(x, 0) };
	}

	[Fact]
	public void Store_AfterADragLiftedOffThePlaneAnotherFingerDrags_AnotherFingerLiftingLeavesTheDragOn() {
		using (var play = new Play()) {
			// The first drag moves far to the right before finger 1 swipes back one page.
			play.Do("click Store", "wait 2", "drag 2 0 600 0", "wait 1");
			Touches(Finger(1, TouchPhase.Began, 2));
			for (int frame = 0; frame < 4; frame++) Touches(Finger(1, TouchPhase.Moved, -2));
			Touches(Finger(1, TouchPhase.Ended, -2));
			Assert.Contains("themeName_UILabel: Sunflower", play.Do("wait 1", "show"));

			Transform pages = Play.Find<UITexture>().transform.parent;
			float page = pages.localPosition.x;
			Touches(Finger(0, TouchPhase.Began, 2));
			for (int frame = 0; frame < 10; frame++) Touches(Finger(0, TouchPhase.Moved, -2 - frame));
			// While finger 0 holds its drag, finger 1 touches down and lifts far away; that must
			// not end finger 0's drag, so the pages keep following it.
			Touches(Finger(0, TouchPhase.Stationary, -10), Finger(1, TouchPhase.Began, 100));
			Touches(Finger(0, TouchPhase.Stationary, -10), Finger(1, TouchPhase.Ended, 100));
			for (int frame = 0; frame < 10; frame++) Touches(Finger(0, TouchPhase.Stationary, -10));
			Assert.True(pages.localPosition.x < page - 4);
		}
	}

	[Fact]
	public void Language_OnAChineseMachineTheFirstStartShowsChinese() {
		CultureInfo machine = CultureInfo.CurrentUICulture;
		// The UI culture is read at first start, so it is set before the Play is built and
		// restored afterwards because it is process-wide.
		CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");
		try {
			using (var play = new Play()) {
				Assert.Contains("Tips: 下一个存档点在 3 层", play.Do("click Start", "wait 1", "show"));
			}
		} finally {
			CultureInfo.CurrentUICulture = machine;
		}
	}

	[Fact]
	public void SceneOnlyComponents_AndTheOneShotSoundHelpers_Run() {
		using (var play = new Play()) {
			Assert.Equal(60, Application.targetFrameRate);
			Assert.Equal(1280, Screen.height);
			Transform star = Play.Find<RotateControl>().transform;
			// The constructor already waited 3 seconds, enough for the rotating star to pass 20
			// degrees on x.
			Assert.True(star.localEulerAngles.x > 20);
			SizeControl halo = Play.Find<SizeControl>();
			Assert.Equal(halo.camera.orthographicSize, halo.myTransform.localScale.x, 3);

			Collider start = Play.Find<ButtonTriggerControl>().collider;
			play.Do("click Start");
			// Clicking Start disables its collider, which comes back within 1.1 seconds.
			Assert.False(start.enabled);
			play.Do("wait 1.1");
			Assert.True(start.enabled);

			var clip = new AudioClip { length = 0.5f };
			AudioSource loop = AudioManager.PlayAudioClip_LoopAsChild(clip, star, 1, 1);
			AudioSource once = AudioManager.PlayAudioClip_OneShotAsChild(clip, star, 1, 1);
			AudioManager.PlayAudioClip_OneShot(clip, Vector3.zero, 1, 1);
			play.Do("wait 1");
			// After 1 second a looping source with a 0.5-second clip still plays, while the
			// one-shot child has been destroyed, which Unity's bool conversion reads as false.
			Assert.True(loop && loop.isPlaying);
			Assert.False(once);
		}
	}
}
