// The host's input: typed commands that run the game's frames, deliver touches and clicks, and print the screen.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Example {
	public class Game {
		/// <summary>
		/// Returned for an unknown command, and also for a missing word or an unparsable number,
		/// through the catch in Execute.
		/// </summary>
		const string usage = "commands: wait S | click NAME [N] | type NAME TEXT | drag X1 Y1 X2 Y2 | pause | show | quit";
		/// <summary>
		/// Starts false, so the first `pause` pauses. Each later one flips it back and passes the
		/// new value to Host.Pause.
		/// </summary>
		bool paused;

		/// <summary>
		/// The server address only reaches Scene.Build, which stores it on the GameNetwork object.
		/// </summary>
		public Game(string serverUrl) {
			Scene.Build(serverUrl);
			Host.Load();
		}

		// Runs one command line; returns what it prints (the usage for a missing or mistyped argument), or null at `quit`.
		public string Execute(string line) {
			// RemoveEmptyEntries makes repeated spaces harmless, so "click  Rate" still gives two
			// words.
			string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return string.Empty;
			try {
				switch (words[0]) {
					case "wait":
						Wait(Number(words[1]));
						return string.Empty;
					case "click":
						// N counts matching buttons from 1, so "click Rate 2" presses the second
						// active button named Rate.
						return Click(words[1], words.Length > 2 ? int.Parse(words[2]) : 1) ? string.Empty : "no active button " + words[1];
					case "type":
						// FindObjectsOfType only returns active objects, so an input inside a
						// closed menu is not found.
						UIInput input = UnityEngine.Object.FindObjectsOfType<UIInput>().FirstOrDefault(i => i.name == words[1]);
						if (input == null) return "no active input " + words[1];
						// The text is the remaining words joined by single spaces, so runs of
						// spaces collapse. "type NameInput" with no text sets an empty string.
						input.value = string.Join(" ", words.Skip(2));
						return string.Empty;
					case "drag":
						Drag(Number(words[1]), Number(words[2]), Number(words[3]), Number(words[4]));
						return string.Empty;
					case "pause":
						paused = !paused;
						Host.Pause(paused);
						return string.Empty;
					case "show":
						return Show();
					case "quit":
						return null;
					default:
						return usage;
				}
			} catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException) {
				return usage;
			}
		}

		/// <summary>
		/// The invariant culture makes "0.5" parse the same way whatever the machine's locale is.
		/// </summary>
		static float Number(string word) {
			return float.Parse(word, CultureInfo.InvariantCulture);
		}

		public void Wait(float seconds) {
			// The frame count is seconds divided by the frame step, rounded. So a wait shorter
			// than half a step, or a negative one, runs no frame.
			for (int frame = Mathf.RoundToInt(seconds / Time.frameStep); frame > 0; frame--) Host.Step();
		}

		public bool Click(string name, int n = 1) {
			// Skip(n - 1) picks the nth match. An n past the number of matches gives null, so the
			// click reports failure.
			UIButton button = UnityEngine.Object.FindObjectsOfType<UIButton>().Where(b => b.name == name).Skip(n - 1).FirstOrDefault();
			if (button == null) return false;
			// The button's onClick delegates run directly, so no collider or touch is needed to
			// press it.
			EventDelegate.Execute(button.onClick);
			return true;
		}

		// One finger goes down, moves to the end point, stays there a few frames, and lifts.
		public void Drag(float x1, float y1, float x2, float y2) {
			// Each Touch steps one frame, so a drag lasts six frames: one Began, four Moved at the
			// end point, and one Ended.
			Touch(TouchPhase.Began, x1, y1);
			for (int frame = 0; frame < 4; frame++) Touch(TouchPhase.Moved, x2, y2);
			Touch(TouchPhase.Ended, x2, y2);
		}

		static void Touch(TouchPhase phase, float x, float y) {
			Host.SetTouches(new Touch { fingerId = 0, phase = phase, position = new Vector2(x, y) });
			Host.Step();
		}

		public string Show() {
			var screen = new StringBuilder();
			foreach (UIWidget w in UnityEngine.Object.FindObjectsOfType<UIWidget>()) {
				// Labels show their text and sprites their sprite name. Any other widget, or an
				// empty value, prints nothing.
				string text = w is UILabel label ? label.text : w is UISprite sprite ? sprite.spriteName : null;
				if (!string.IsNullOrEmpty(text)) screen.AppendLine(w.name + ": " + text);
			}
			screen.AppendLine("buttons: " + string.Join(" ", UnityEngine.Object.FindObjectsOfType<UIButton>().Select(b => b.name)));
			// This expects one Grid at each whole x and z from 0 to 5, as Scene.Build makes them;
			// otherwise First throws. Rows print from z 5 down to 0. Abandoned shows as 'x' even
			// when the cell is also occupied.
			Grid[] grids = Host.Components(false).OfType<Grid>().ToArray();
			for (int z = 5; z >= 0; z--) {
				screen.AppendLine(new string(Enumerable.Range(0, 6).Select(x => {
					Grid grid = grids.First(g => Mathf.RoundToInt(g.transform.localPosition.x) == x && Mathf.RoundToInt(g.transform.localPosition.z) == z);
					return grid.abandoned ? 'x' : grid.occupy ? '#' : '.';
				}).ToArray()));
			}
			// Pieces are listed only while playing. Each line gives the world x,z of every cell
			// collider, with up to two decimals, for example " 3,-4 1.25,-4".
			GameObject builder = GameObject.FindWithTag("SquareBuilder");
			if (builder != null && GameManager.gameState == GameState.Playing) {
				SquareBuilder squareBuilder = builder.GetComponent<SquareBuilder>();
				Square[] pieces = { squareBuilder.square1, squareBuilder.square2, squareBuilder.square3 };
				for (int k = 0; k < 3; k++) {
					screen.AppendLine("piece " + (k + 1) + ":" + string.Concat(pieces[k].GetComponentsInChildren<BoxCollider>()
						.Select(c => string.Format(CultureInfo.InvariantCulture, " {0:0.##},{1:0.##}", c.transform.position.x, c.transform.position.z))));
				}
			}
			// TrimEnd drops the final line break, so Program prints no blank line after it.
			return screen.ToString().TrimEnd();
		}
	}
}
