/*
 * Runs the ranking jobs against a RankServer on a free loopback port; xUnit builds a new instance
 * for each test, so each test gets its own server, stopped in Dispose. PlayAGame plays a seeded
 * game to its end, back to the main menu, and then posts a second player, Bob, straight to the
 * server over HTTP with the same stack text, so the list has two rows and Bob's creation can be
 * rebuilt. Rows reads the ranking rows on screen as text for the asserts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// The ranking jobs against the ranking server stand-in, started here on this machine.
public class RankingTests : IDisposable {
	readonly int port;
	readonly RankServer server;
	readonly string url;

	public RankingTests() {
		// Binding to port 0 lets the system pick a free port, which is read and released so that
		// RankServer can bind it.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server = new RankServer(port);
		server.Start();
		url = "http://127.0.0.1:" + port + "/squarestack.php";
	}

	public void Dispose() {
		server.Stop();
	}

	// Another player, Bob, with a stack of 9 floors in theme 3.
	string AddBob(string stack) {
		using (var client = new HttpClient()) {
			// Each post blocks on Result and sends a form-urlencoded body; the hash field must be
			// "hashcode" or the server answers 403.
			Func<Dictionary<string, string>, string> post = form => client.PostAsync(url, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
			string id = post(new Dictionary<string, string> { { "hash", "hashcode" }, { "method", "GetNewID" } });
			// The theme "0|3" is split on '|' by the server, which gives a theme index of 3 for
			// Bob; the view test relies on this.
			post(new Dictionary<string, string> { { "hash", "hashcode" }, { "method", "UpdateAndGetAllRank" }, { "id", id }, { "name", "Bob" }, { "height", "9" }, { "theme", "0|3" }, { "squareStackRank", stack } });
			return id;
		}
	}

	// A game played to its end, whose best stack becomes Bob's too; then back at the main menu.
	Play PlayAGame() {
		var play = new Play(2, url);
		play.Do("click Start", "wait 1");
		play.PlayTo(100);
		play.Do("click Restart", "wait 4");
		string best = PlayerInformation.GetMyBestSquareStack();
		// The first five '|' fields of the best-stack string are dropped and the rest is uploaded
		// as Bob's stack.
		AddBob(string.Join("|", best.Split('|').Skip(5)));
		return play;
	}

	static string[] Rows() {
		// Only rows named "CreationInfo(Clone)" are created for entries, which leaves out the
		// template row; each row becomes its non-empty label texts joined by spaces.
		return UnityEngine.Object.FindObjectsOfType<CreationInfo>().Where(c => c.name == "CreationInfo(Clone)")
			.Select(c => string.Join(" ", c.GetComponentsInChildren<UILabel>().Select(l => l.text).Where(t => t.Length > 0))).ToArray();
	}

	[Fact]
	public void Ranking_GetsAnIdUploadsTheBestAndListsEveryoneHighestFirst_WithoutTheServerItFails() {
		using (Play play = PlayAGame()) {
			int best = PlayerInformation.GetBestFloor();
			play.Do("click Ranking", "wait 2");
			Assert.NotEqual("", PlayerInformation.GetPlayerNetworkID());
			// The server sorts by height, highest first, keeping the stored order on ties, and Bob
			// is stored before the player uploads, so Bob heads the list whenever the seeded
			// game's best is at most 9.
			Assert.Equal(new[] { "1 Bob 9", "2 untitiled " + best }, Rows());
			CreationInfo mine = UnityEngine.Object.FindObjectsOfType<CreationInfo>().First(c => c.name == "CreationInfo(Clone)" && c.index == 1);
			// The row at index 1 is the player's own, and it is tinted other than white.
			Assert.NotEqual(Color.white.ToString(), mine.GetComponentsInChildren<UISprite>().First().color.ToString());
			Assert.Contains("Finished: Finished", play.Do("show"));

			// With the server stopped the restarted game cannot load the list; the later Stop in
			// Dispose returns at once because the listener is already gone.
			server.Stop();
			play.Restart();
			string screen = play.Do("click Ranking", "wait 2", "show");
			Assert.Contains("GetDataFail: GetDataFail", screen);
			Assert.Empty(Rows());
		}
	}

	[Fact]
	public void ViewACreation_RebuildsItInItsTheme_BackRestoresTheOwnTheme() {
		using (Play play = PlayAGame()) {
			// The first row is Bob's, so the rebuilt creation is his.
			play.Do("click Ranking", "wait 2", "click CreationInfo(Clone)", "wait 3");
			string screen = play.Do("show");
			Assert.Contains("creationName_UILabel: Bob", screen);
			Assert.Contains("floor_UILabel: 9", screen);
			Square[] built = Host.Components(false).OfType<Square>().Where(s => s.transform.parent != null && s.transform.parent.name.StartsWith("Floor")).ToArray();
			// Bob's stack is the player's best stack text, so its square count equals the ';'
			// count of that string.
			Assert.Equal(PlayerInformation.GetMyBestSquareStack().Count(c => c == ';'), built.Length);
			Assert.All(built, s => Assert.StartsWith("Theme03Square", s.GetComponentInChildren<MeshRenderer>().sharedMaterial.name));

			screen = play.Do("click Back", "wait 4", "show");
			Assert.Contains("Bob", screen);
			Assert.DoesNotContain(Host.Components(false).OfType<Square>(), s => s.transform.parent != null && s.transform.parent.name.StartsWith("Floor"));
			// Back restores the player's own first theme background.
			Assert.Equal("theme01BackgroundMaterial", Host.Components(false).OfType<MeshRenderer>().First(r => r.name == "background").sharedMaterial.name);
		}
	}

	[Fact]
	public void ChangeName_UploadsTheNewName_TheSameNameJustReturns() {
		using (Play play = PlayAGame()) {
			play.Do("click Ranking", "wait 2", "click ChangeName", "wait 1", "type NameInput Amy", "click OK", "wait 2");
			Assert.Equal("Amy", PlayerInformation.GetPlayerName());
			Assert.Contains(Rows(), r => r.Contains("Amy"));
			Assert.True(Play.Find<GameRankingMenu>().gameObject.activeSelf);

			// Entering the same name again closes the name menu without changing the list.
			play.Do("click ChangeName", "wait 1", "type NameInput Amy", "click OK", "wait 2");
			Assert.False(Play.Find<GameChangeNameMenu>().gameObject.activeSelf);
			Assert.True(Play.Find<GameRankingMenu>().gameObject.activeSelf);
			Assert.Contains(Rows(), r => r.Contains("Amy"));
		}
	}
}
