/*
 * Checks the game's classes below the screens: SquareRecorder's stack text and its reading,
 * GridsManager's search for a place and its floor changes, DataEncryption's checks and IAP's
 * grants through the Billing flag. Most tests build a Play only to get the scene objects, then
 * call those objects directly and set GameManager.nowFloor as needed; the DataEncryption test
 * needs no scene at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on, through the game's own classes in the example's scene.
public class RuleTests {
	/// <summary>
	/// Each int array gives x, z and the two indexes passed to the record's constructor; y is
	/// always 0.
	/// </summary>
	static FloorInfo Floor(params int[][] squares) {
		var floor = new FloorInfo { sqaureRecordInfos = new List<SqaureRecordInfo>() };
		foreach (int[] s in squares) floor.AddSquareRecordInfo(new SqaureRecordInfo(new Vector3(s[0], 0, s[1]), s[2], s[3]));
		return floor;
	}

	/// <summary>
	/// Floors are separated by '/' and squares by ';', so two stacks compare by value as plain
	/// strings.
	/// </summary>
	static string Text(IEnumerable<FloorInfo> floors) {
		return string.Join("/", floors.Select(f => string.Join(";", f.sqaureRecordInfos.Select(s => s.localPosition + " " + s.squareMaterialIndex + " " + s.squarePrefabIndex))));
	}

	[Fact]
	public void SquareRecorder_WritesTheStackAndReadsItBack_WithAndWithoutTheFloorInProgress() {
		using (var play = new Play()) {
			SquareRecorder recorder = Play.Find<SquareRecorder>();
			// Three floors with nowFloor at 2: the finished-only string counts 2 floors and reads
			// back the first two, while the string with the current floor counts 3 and reads back
			// all three.
			recorder.floorInfos = new List<FloorInfo> { Floor(new[] { 1, 2, 1, 0 }, new[] { 3, 4, 2, 5 }), Floor(new[] { 0, 0, 0, 3 }), Floor(new[] { 5, 5, 1, 1 }) };
			GameManager.nowFloor = 2;
			string finished = recorder.DataConversionToString(false);
			string withCurrent = recorder.DataConversionToString(true);
			Assert.Equal("2", finished.Split('|')[2]);
			Assert.Equal("3", withCurrent.Split('|')[2]);
			// '+' never appears in the stack string, so the checkpoint can safely join stack and
			// board with it.
			Assert.DoesNotContain("+", withCurrent);
			Assert.Equal(Text(recorder.floorInfos.Take(2)), Text(recorder.StringConversionToData(finished, true)));
			Assert.Equal(Text(recorder.floorInfos), Text(recorder.StringConversionToData(withCurrent, true)));

			GameManager.nowFloor = 3;
			// With nowFloor at 3 but only three floors recorded, the current floor is written
			// empty and reads back as a fourth floor with no squares.
			List<FloorInfo> read = recorder.StringConversionToData(recorder.DataConversionToString(true), true);
			Assert.Equal(4, read.Count);
			Assert.Empty(read[3].sqaureRecordInfos);
		}
	}

	[Fact]
	public void GridsManager_FindsAPlaceForEachShapeOnlyWhereItFits() {
		using (var play = new Play()) {
			GridsManager gridsManager = Play.Find<GridsManager>();
			foreach (GameObject prefab in play.Builder.share_SquarePrefabs) {
				// Each shape is placed off the board at (20, 0, 20); its footprint moved by (3, 0,
				// 2) falls inside the board.
				Square piece = ((GameObject)UnityEngine.Object.Instantiate(prefab, new Vector3(20, 0, 20), Quaternion.identity)).GetComponent<Square>();
				Vector3[] footprint = piece.GetComponentsInChildren<BoxCollider>().Select(c => c.transform.position - piece.transform.position + new Vector3(3, 0, 2)).ToArray();
				// Only the footprint's cells are free ("00") and all others are abandoned ("01"),
				// so the one possible place is exactly there and must be found.
				gridsManager.GridStringDataConversionToDataAndSetGrid(string.Concat(play.Grids.Select(g => footprint.Contains(g.transform.localPosition) ? "00" : "01")));
				Assert.True(gridsManager.FindVacancyGrid(new[] { piece }), prefab.name);

				// The same gap less one cell, abandoned, and every other cell covered: only smaller gaps remain.
				gridsManager.GridStringDataConversionToDataAndSetGrid(string.Concat(play.Grids.Select(g =>
					g.transform.localPosition == footprint.Last() ? "01" : footprint.Contains(g.transform.localPosition) ? "00" : "10")));
				// With one footprint cell abandoned and every other cell covered, no place of the
				// full shape's size is left.
				Assert.False(gridsManager.FindVacancyGrid(new[] { piece }), prefab.name);
			}
		}
	}

	[Fact]
	public void GridsManager_TheNextFloorAbandonsUncoveredCells_PerfectMakesAllUsable_ItsStringReadsBack() {
		using (var play = new Play()) {
			GridsManager gridsManager = Play.Find<GridsManager>();
			Grid[] grids = play.Grids;
			grids[0].Occupy();
			grids[7].Occupy();
			Assert.False(gridsManager.CheckIsFull());

			gridsManager.ShowGrids();
			// Going to the next floor abandons every cell that was not covered, here all but 0 and
			// 7, and clears the covering.
			Assert.Equal(new[] { 0, 7 }, Enumerable.Range(0, 36).Where(i => !grids[i].abandoned));
			// Abandoned cells also have their colliders turned off.
			Assert.DoesNotContain(grids, g => g.occupy || g.abandoned && g.GetComponent<Collider>().enabled);
			grids[0].Occupy();
			Assert.False(gridsManager.CheckIsFull());
			grids[7].Occupy();
			// Full means every usable cell is covered: after 0 and 7 are covered again the floor
			// is full.
			Assert.True(gridsManager.CheckIsFull());

			string saved = gridsManager.NowGridsDataConversionToString(false);
			gridsManager.Reset();
			gridsManager.GridStringDataConversionToDataAndSetGrid(saved);
			Assert.Equal(saved, gridsManager.NowGridsDataConversionToString(false));
			// After Reset and reading back, cell 7 is covered and cell 8 abandoned, as in the
			// saved string.
			Assert.True(grids[7].occupy && !grids[8].occupy && grids[8].abandoned && !grids[7].abandoned);

			// After a perfect floor the next floor leaves every cell free and usable.
			gridsManager.Perfect();
			gridsManager.ShowGrids();
			Assert.DoesNotContain(grids, g => g.occupy || g.abandoned);
		}
	}

	[Fact]
	public void DataEncryption_ReadsBackOnlyUnderItsOwnKeyAndUnedited() {
		string money = DataEncryption.Encryption(1234, "Money");
		Assert.Equal(1234, DataEncryption.Decode(money, "Money"));
		// Any failed check gives 0 instead of throwing: another key, edited text, or a bare "0".
		Assert.Equal(0, DataEncryption.Decode(money, "Theme02"));
		Assert.Equal(0, DataEncryption.Decode(money.Replace("1234", "9999"), "Money"));
		Assert.Equal(0, DataEncryption.Decode("0", "Money"));
		Assert.Equal(0, DataEncryption.Decode(DataEncryption.Encryption(1, "Theme03"), "Theme02"));
	}

	[Fact]
	public void IAP_UnpaidOwnsNothing_PaidOwnsTheProductsTheme() {
		using (var play = new Play()) {
			play.Do("click Store", "wait 1");
			IAP iap = Play.Find<IAP>();
			// The ten products grant themes 2 to 11 in this order.
			Action[] products = { iap.sunflower, iap.lotus, iap.glacier, iap.deepblue, iap.sahara, iap.himalaya, iap.tenshukaku, iap.minicraft, iap.oil, iap.farmyard };
			foreach (Action buy in products) buy();
			iap.removeads();
			Assert.All(Enumerable.Range(2, 10), theme => Assert.Equal(0, PlayerInformation.IsOwnThisTheme(theme)));
			Assert.Equal(0, PlayerInformation.IsOwnAutoCheckPoint());

			// Once Billing answers paid, buying product i owns themes 2 to i + 2 and no later
			// ones, so each purchase adds exactly its own theme.
			Billing.answerPaidInTests = true;
			for (int i = 0; i < products.Length; i++) {
				products[i]();
				Assert.Equal(Enumerable.Range(2, 10).Select(theme => theme <= i + 2 ? 1 : 0), Enumerable.Range(2, 10).Select(PlayerInformation.IsOwnThisTheme));
			}
			iap.removeads();
			Assert.Equal(1, PlayerInformation.IsOwnAutoCheckPoint());
		}
	}
}
