using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A run of the game through the example's scene, with its own PlayerPrefs file and a seeded Random.
public class Play : IDisposable {
	public readonly string prefs = Path.GetTempFileName();
	public Game game;
	readonly int seed;
	readonly string server;

	/// <summary>
	/// The default server is a local address, so tests that do not start a ranking server never
	/// reach outside the machine.
	/// </summary>
	public Play(int seed = 1, string server = "http://127.0.0.1:9/squarestack.php") {
		this.seed = seed;
		this.server = server;
		// The game reads and writes PlayerPrefs in the file this variable names.
		Environment.SetEnvironmentVariable("SQUARESTACK_PREFS", prefs);
		Start();
		game.Wait(3);
	}

	// A new start of the program: the engine and the game's statics as in a new process; PlayerPrefs from the file.
	public void Start() {
		// Every writable static of the game is set back to its default, then its static
		// constructor runs again, as in a new process. Compiler-made types, consts and readonly
		// fields are skipped.
		Host.Clear();
		foreach (Type type in typeof(GameManager).Assembly.GetTypes().Where(t => !t.Name.StartsWith("<"))) {
			FieldInfo[] statics = type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly).ToArray();
			foreach (FieldInfo f in statics) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			if (statics.Length > 0 && type.TypeInitializer != null) type.TypeInitializer.Invoke(null, null);
		}
		// Seeded after the reset and before the game is built, so a seed always deals the same
		// pieces.
		UnityEngine.Random.InitState(seed);
		game = new Game(server);
	}

	public void Restart() {
		Host.Quit();
		Start();
		game.Wait(3);
	}

	/// <summary>
	/// Only the last command's output is returned.
	/// </summary>
	public string Do(params string[] commands) {
		string output = null;
		foreach (string command in commands) output = game.Execute(command);
		return output;
	}

	public static T Find<T>() where T : Component {
		// Throws if no such component exists.
		return Host.Components(false).OfType<T>().First();
	}

	public SquareBuilder Builder { get { return Find<SquareBuilder>(); } }

	public Grid[] Grids { get { return Host.Components(false).OfType<Grid>().ToArray(); } }

	// Where a dealt piece fits (the first free place scanning the grid), dragged there; false if none fits.
	public bool PlaceAPiece() {
		// Tries the slots in order, and for each the grids in order. A place fits when every cell
		// lands on a grid that is neither taken nor abandoned.
		foreach (Square piece in new[] { Builder.square1, Builder.square2, Builder.square3 }) {
			Vector3[] cells = piece.GetComponentsInChildren<BoxCollider>().Select(c => c.transform.position - piece.transform.position).ToArray();
			foreach (Grid origin in Grids) {
				if (cells.All(c => Grids.Any(g => g.transform.localPosition == origin.transform.localPosition + new Vector3(c.x, 0, c.z) && !g.occupy && !g.abandoned))) {
					Vector3 from = piece.transform.position + cells[0], to = origin.transform.localPosition;
					// The minus 2 undoes the (2, 0, 2) shift between a drop point and the grid it
					// covers.
					game.Drag(from.x, from.z, to.x - 2, to.z - 2);
					game.Wait(0.2f);
					return true;
				}
			}
		}
		return false;
	}

	// Places pieces until the game reaches the floor (answering No at a checkpoint) or ends.
	public void PlayTo(int floor) {
		// The cap of 1000 ends a run that never reaches the floor. When no piece fits, waiting
		// lets the game notice the loss.
		for (int tries = 0; GameManager.nowFloor < floor && GameManager.gameState == GameState.Playing && tries < 1000; tries++) {
			if (Find<CheckPointWindows>().gameObject.activeSelf) game.Click("No");
			else if (!PlaceAPiece()) game.Wait(0.5f);
		}
		game.Wait(3);
	}

	public void Dispose() {
		File.Delete(prefs);
		// Any error the engine logged during the test fails it here.
		Assert.Empty(Host.Errors);
	}
}
