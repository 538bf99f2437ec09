// Starts the game: builds the scene, then runs it by the commands typed on standard input.
using System;
using UnityEngine;

namespace Example {
	public static class Program {
		public static void Main(string[] args) {
			Game game = new Game(args.Length > 0 ? args[0] : Scene.defaultServer);
			string line;
			while ((line = Console.ReadLine()) != null) {
				string output = game.Execute(line);
				if (output == null) break;
				if (output.Length > 0) Console.WriteLine(output);
			}
			Host.Quit();
		}
	}
}
