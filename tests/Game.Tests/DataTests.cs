/*
 * Checks the game's tables as its own TextLoad reads them in a scene that is built but not run.
 * Then it builds floors one to three for each of ten girl types from fixed seeds and checks each
 * map's size, a few of its cells, and the crystal and enemy values that the build sets.
 */
using System.Collections;
using System.IO;
using Xunit;

/// <summary>The nine tables, read by the game's own TextLoad from the built output.</summary>
public class DataTests {
	[Fact]
	public void EveryTableLoadsAsWideAsItsReaderReads() {
		using (new Scene(run: false)) {
			TextLoad load = Scene.Get<MainSystem>().GetComponent<TextLoad>();
			// Each entry is a table's name, its width and its row count; a count of 0 skips the
			// row check.
			var tables = new[] { ("GirlData", 7, 40), ("TownData", 15, 15), ("TextData", 14, 0), ("MapEventData", 3, 0), ("MapData", 12, 100), ("TypeData", 14, 10), ("TresureData", 22, 0), ("TutorialData", 10, 1), ("PictureData", 2, 80) };
			foreach (var (name, wide, rows) in tables) {
				ArrayList data = load.Load(name);
				Assert.Equal(wide, load.LoadWide());
				Assert.Equal(0, data.Count % wide);
				if (rows > 0) Assert.Equal(rows, data.Count / wide);
				foreach (object cell in data) Assert.IsType<int>(cell);
			}
			// Event ids run from 0 with no gap; reward floors run from 1.
			ArrayList text = load.Load("TextData");
			// Starting at 14 skips the first row, and each later row's first cell must equal or be
			// one above the one before. Because last starts at 0, row two must hold 0 or 1.
			for (int i = 14, last = 0; i < text.Count; i += 14) {
				Assert.InRange((int)text[i] - last, 0, 1);
				last = (int)text[i];
			}
			ArrayList tresure = load.Load("TresureData");
			// Row r begins at i = 22r, so i 22 is the second row, which must hold 2.
			for (int i = 0; i < tresure.Count; i += 22) Assert.Equal(i / 22 + 1, (int)tresure[i]);
			// An empty cell, between commas or at the end, loads as an empty word.
			string file = Path.Combine(System.AppContext.BaseDirectory, "Resources", "Text", "EmptyCell.txt");
			File.WriteAllText(file, "1,,2,\n");
			ArrayList row = load.Load("EmptyCell");
			File.Delete(file);
			Assert.Equal(new object[] { 1, string.Empty, 2, string.Empty }, row.ToArray());
		}
	}

	[Fact]
	public void FloorsOneToThreeAreBuiltForEveryGirlType() {
		using (new Scene(run: false)) {
			Host.Frames(1);
			DungeonMake make = Scene.Get<DungeonMake>();
			for (int type = 0; type < 10; type++) {
				for (int floor = 1; floor <= 3; floor++) {
					// Type 3 on floor 2 seeds 32, so every type and floor pair gets its own seed.
					UnityEngine.Random.InitState(type * 10 + floor);
					Save.data.p_girls_type = type;
					Save.data.player_f_layer = floor;
					ArrayList map = make.Make(floor - 1, type);
					Assert.Equal(21 * 17, map.Count);
					// With x 1 and y 2 the index is 3 + 5·21 = 108, the player's cell, which must
					// hold 96.
					Assert.Equal(96, (int)map[Save.data.player_f_x * 2 + 1 + (Save.data.player_f_y * 2 + 1) * 21]);
					Assert.True(map.Contains(93));
					Assert.Equal(3, Save.data.t_cristal_max);
					Assert.Equal(floor == 1, Save.data.enemy_f_x == -1);
				}
				Assert.Equal(5 * 10, make.SetClearTresure(5, type).Count);
			}
		}
	}
}
