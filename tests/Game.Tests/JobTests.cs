/*
 * Drives the game through Host as a player would: taps on named scene objects, drags of the
 * control buttons and the escape key. Each of these is followed by Host's settle frames before
 * Save.data, component flags and the printed log are checked. Each test opens its own Scene in a
 * using block, and most call EndEvent before acting. A grid cell (x, y) sits at map index (2x+1) +
 * (2y+1)·Wide, so a whole step moves two indices, and the index one step away lies between two
 * cells. StandAt and Restart let a test plant a saved position and start from it.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test for each job of JOBS.md, run through the scene that play builds.</summary>
public class JobTests {
	/// <summary>
	/// A short upward drag of the main button steps forward and a downward one steps back, as Job03
	/// checks.
	/// </summary>
	static void Step() { Host.Drag("Control.MainBtn", 0, 0.3f); }
	static void StepBack() { Host.Drag("Control.MainBtn", 0, -0.3f); }
	/// <summary>
	/// Menu rows are clones that share one name, so n picks a row by creation order through
	/// Host.Find.
	/// </summary>
	internal static void Row(int n) { Host.Tap("MenuListPfab(Clone)", n); }
	internal static void OpenMenu() { Host.Tap("TopStatus.Menu"); }

	/// <summary>
	/// The tower map is 21 wide, as Job07 asserts.
	/// </summary>
	static int Wide { get { return Scene.Get<DungeonMake>().GetMapDataWide(); } }
	/// <summary>
	/// With x 3, y 5 and Wide 21 this gives 7 + 11·21 = 238.
	/// </summary>
	static int Here { get { return Save.data.player_f_x * 2 + 1 + (Save.data.player_f_y * 2 + 1) * Wide; } }
	static readonly int[] turns = { 0, 90, 180, 270 };
	/// <summary>The grid step toward a facing: 0 is +x, 90 is +y, 180 is -x, 270 is -y.</summary>
	static int Toward(int rot) { return new[] { 1, Wide, -1, -Wide }[rot / 90]; }

	/// <summary>Puts a saved game at cell id facing rot and starts it again.</summary>
	static void StandAt(Scene s, int id, int rot) {
		// This inverts Here. For 238 with Wide 21, 238 % 21 = 7 gives x (7-1)/2 = 3, and 238 / 21
		// = 11 gives y 5.
		Save.data.player_f_x = (id % Wide - 1) / 2;
		Save.data.player_f_y = (id / Wide - 1) / 2;
		Save.data.player_f_rot = rot;
		// The planted position only takes effect once the game starts again.
		s.Restart();
		s.EndEvent();
	}

	/// <summary>From the town's start to the first girl, at (1,2) facing 180.</summary>
	static void WalkToGirl() {
		for (int i = 0; i < 4; i++) Step();
		Host.Tap("Control.LeftBtn");
		Step();
		Step();
	}

	internal static void EnterTower(Scene s, int floor = 1) {
		// Menu row 1 opens the tower dialog, and each tap on Tower_startbtnR raises the start
		// floor by one, so floor 2 takes one tap.
		s.EndEvent();
		OpenMenu();
		Row(1);
		for (int i = 1; i < floor; i++) Host.Tap("Menu.Tower_startbtnR");
		Host.Tap("Menu.YesBtn");
	}

	[Fact]
	public void Job01StartLoadsTablesSetsDefaultsAndBeginsTheOpeningEvent() {
		using (Scene s = new Scene()) {
			// Start alone must log the girls' reset, be in town, run event 136, play the town
			// track and write the save files.
			Assert.Contains("reset girls", s.Log);
			Assert.True(Scene.Get<World>().GetFieldMode("Town"));
			Assert.True(Scene.Event.EventNow());
			Assert.Equal(1, Scene.Event.GetEventFrag(136));
			Assert.True(Scene.Get<Bgm>().BgmTown.isPlaying);
			Assert.True(File.Exists(Path.Combine(s.Data, "SystemData1.dat")));
			Assert.True(File.Exists(Path.Combine(s.Data, "EventData" + Save.data.EventDataVer + ".dat")));
		}
	}

	[Fact]
	public void Job02TappingTheMessageBoxStepsAnEventToItsEnd() {
		using (Scene s = new Scene()) {
			Chara2D chara = Scene.Get<Chara2D>();
			Assert.True(chara.Base.enabled);
			// The first tap hides the Chara2D picture and shows UIGirl2's body; two more end the
			// event.
			Host.Tap("Message.Btn");
			Assert.False(chara.Base.enabled);
			Assert.True(Scene.Get<MainSystem>().UIGirl2.GirlBase.transform.FindChild("body").GetComponent<Renderer>().enabled);
			Host.Tap("Message.Btn");
			Host.Tap("Message.Btn");
			Assert.False(Scene.Event.EventNow());
			Assert.False(Scene.Get<Message>().Base.enabled);
			// The map event spot at (5,6): two steps to the right.
			Host.Tap("Control.RightBtn");
			Step();
			Step();
			Assert.Contains("Event171", s.Log);
			Assert.True(Scene.Event.EventNow());
			s.EndEvent();
			// Started again, the town plays the return event in place of the opening one.
			s.Restart();
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(s.Log, "Event136"));
			Assert.Contains("Event1\n", s.Log);
		}
	}

	[Fact]
	public void Job03WalkingStepsTurnsSideStepsStopsAtWallsAndIsSaved() {
		using (Scene s = new Scene()) {
			s.EndEvent();
			Step();
			// From the start at (3,6) a step forward lowers y, and of the two back steps only the
			// first moves.
			Assert.Equal((3, 5), (Save.data.player_f_x, Save.data.player_f_y));
			StepBack();
			StepBack();
			Assert.Equal((3, 6), (Save.data.player_f_x, Save.data.player_f_y));
			// The back step ran into the town wall.
			Host.Tap("Control.RightBtn");
			// A leftward drag of the left button and a rightward drag of the right button each
			// move one cell while the facing stays 0.
			Assert.Equal(0, Save.data.player_f_rot);
			Host.Drag("Control.LeftBtn", -0.3f, 0);
			Assert.Equal((3, 5), (Save.data.player_f_x, Save.data.player_f_y));
			Host.Drag("Control.RightBtn", 0.3f, 0);
			Assert.Equal((3, 6), (Save.data.player_f_x, Save.data.player_f_y));
			// Spoiling the fields and reloading from the folder, given with its closing '/',
			// proves the walk was saved.
			Save.data.player_f_x = Save.data.player_f_rot = -1;
			Save.data.LoadData(s.Data + "/");
			Assert.Equal((3, 6, 0), (Save.data.player_f_x, Save.data.player_f_y, Save.data.player_f_rot));
		}
	}

	[Fact]
	public void Job04PresentsAreBoughtWhenTheMoneyCoversThePrice() {
		using (Scene s = new Scene()) {
			s.EndEvent();
			WalkToGirl();
			Assert.Equal(0, Scene.Get<World>().GetCharaId());
			// A girl whose hair differs from her face wears the head of her hair.
			Girl girl = Scene.Get<MainSystem>().UIGirl;
			// Hair 5 shows head06 while face 2 would show head03, so the hair decides the head.
			Save.data.p_girls_face = 2;
			Save.data.p_girls_hair = 5;
			girl.View(true, false);
			Assert.True(girl.GirlBase.transform.FindChild("head06").GetComponent<Renderer>().enabled);
			Assert.False(girl.GirlBase.transform.FindChild("head03").GetComponent<Renderer>().enabled);
			// 400 money covers the 300 price, which leaves 100, love 1 and a level cap of 11. The
			// next price rises to 335.
			Save.data.money = 400;
			Host.Tap("TopStatus.Love");
			Assert.Equal("300 G", Scene.Get<TopStatus>().LovePrice.text);
			Host.Tap("TopStatus.LoveBuyYes");
			Assert.Equal((100, 1, 11), (Save.data.money, (int)Save.data.girls_data[0], Save.data.player_lvmax));
			Assert.Equal("335 G", Scene.Get<TopStatus>().LovePrice.text);
			// 100 no longer covers 335, so money and love stay as they were.
			Host.Tap("TopStatus.LoveBuyYes");
			Assert.Equal((100, 1), (Save.data.money, (int)Save.data.girls_data[0]));
			// No clears the price and starts Event3.
			Host.Tap("TopStatus.LoveBuyNo");
			Assert.Equal(string.Empty, Scene.Get<TopStatus>().LovePrice.text);
			Assert.Contains("Event3\n", s.Log);
			Assert.True(Scene.Event.EventNow());
		}
	}

	[Fact]
	public void Job05TheBackKeyOpensTheMenuAndItsBaseClosesIt() {
		using (Scene s = new Scene()) {
			s.EndEvent();
			Menu menu = Scene.Get<Menu>();
			// In town the menu's first row is disabled; Job12 checks it is enabled in the tower.
			Host.Key(KeyCode.Escape);
			Assert.True(menu.CheckMenu());
			Assert.False(menu.M_1.enabled);
			Host.Tap("Menu.MenuBase");
			Assert.False(menu.CheckMenu());
		}
	}

	[Fact]
	public void Job06TheTowerDialogPagesRewardsSetsTheStartFloorAndBuildsIt() {
		using (Scene s = new Scene()) {
			s.EndEvent();
			OpenMenu();
			Row(1);
			Menu menu = Scene.Get<Menu>();
			Assert.True(menu.CheckYesNoView());
			// cursorR pages the rewards from floor 1 to floor 5, and cursorL pages back.
			Assert.Equal("1", menu.TowerTresure1.Num.text);
			Host.Tap("Menu.cursorR");
			Assert.Equal("5", menu.TowerTresure1.Num.text);
			Host.Tap("Menu.cursorL");
			Host.Tap("Menu.Tower_startbtnR");
			Host.Tap("Menu.Tower_startbtnR");
			// Two right taps show 3F, and one left tap brings it back to 2F, which becomes layer 2
			// once Yes is tapped.
			Assert.Equal("3F", menu.Tower_start_num.text);
			Host.Tap("Menu.Tower_startbtnL");
			Host.Tap("Menu.YesBtn");
			Assert.True(Scene.Get<World>().GetFieldMode("Dungeon"));
			Assert.Equal(2, Save.data.player_f_layer);
			Assert.Equal(21 * 17, Save.data.tower_data.Count);
			Assert.Contains("Event0\n", s.Log);
			Assert.True(Scene.Event.EventNow());
			Assert.True(File.Exists(Path.Combine(s.Data, "TowerDataMain" + Save.data.TowerDataVer + ".dat")));
		}
	}

	[Fact]
	public void Job07TheFloorIsBuiltFromTheTablesAndOpensAsItIsWalked() {
		using (Scene s = new Scene()) {
			EnterTower(s);
			s.EndEvent();
			Assert.Equal((21, 3), (Wide, Save.data.t_cristal_max));
			Assert.True(Scene.Get<MiniMap>().ZoomR.enabled);
			// Counts the map tiles whose renderer is on; the step must turn on more of them.
			System.Func<int> seen = () => GameObject.all.FindAll(g => g.name == "map" && !g.destroyed && g.GetComponent<Renderer>().enabled).Count;
			int tiles = seen();
			Step();
			// The first step opens one cell and gives one experience point.
			Assert.Equal((1, 1), (Save.data.player_open_num, Save.data.player_exp));
			Assert.True(seen() > tiles);
			Vector3 needle = Scene.Get<Compass>().Pin.localEulerAngles;
			// The compass needle must still be turning two frames after the step.
			Host.Frames(2);
			Assert.NotEqual(needle, Scene.Get<Compass>().Pin.localEulerAngles);
			Assert.Contains(GameObject.all, g => g.name == "center_mark" && !g.destroyed && g.GetComponent<Renderer>().enabled);
		}
	}

	[Fact]
	public void Job08AnEnemyMetIsFoughtWithTheMainButtonAndPaysOnAWin() {
		using (Scene s = new Scene()) {
			EnterTower(s);
			s.EndEvent();
			// A sleeping level-10 enemy of 25 HP waits in an open passage beside the next cell.
			int next = Here + 2 * Toward(Save.data.player_f_rot);
			int spot = -1;
			foreach (int d in new[] { 1, -1, Wide, -Wide }) if ((int)Save.data.tower_data[next + d] == 0 && next + d != Here + Toward(Save.data.player_f_rot)) spot = next + d;
			Save.data.life_data[spot * 6] = -1;
			Save.data.life_data[spot * 6 + 1] = 25;
			Save.data.life_data[spot * 6 + 3] = 0;
			Save.data.life_data[spot * 6 + 5] = 10;
			int money = Save.data.money, exp;
			Step();
			Battle battle = Scene.Get<Battle>();
			Assert.True(battle.CheckBattle());
			Assert.Equal("BATTLE", Scene.Get<TopStatus>().EnemyMesText.text);
			exp = Save.data.player_exp;
			string damage = string.Empty;
			// Up to 200 frames run until the enemy's HP is 0, and the last damage text shown is
			// kept.
			for (int i = 0; i < 200 && Save.data.field_HP != 0; i++) {
				Host.Frame();
				if (Scene.Get<Damage>().Num.text != string.Empty) damage = Scene.Get<Damage>().Num.text;
			}
			Assert.Equal("10", damage);
			Assert.Equal(0, Save.data.field_HP);
			Host.Frames(60);
			Assert.False(battle.CheckBattle());
			// The win must give 17 experience, level 3 and 5 money.
			Assert.Equal(exp + 17, Save.data.player_exp);
			Assert.Equal(3, Save.data.player_lv);
			Assert.Equal(money + 5, Save.data.money);
			Assert.Contains("battle_end", s.Log);
			// Armed encounters place monsters only in the open passages beside the player.
			World world = Scene.Get<World>();
			System.Func<int, int> life = c => world.GetLifeXY(c % Wide, c / Wide);
			int[] before = new int[Save.data.tower_data.Count];
			for (int c = 0; c < before.Length; c++) before[c] = life(c);
			for (int i = 0; i < 8; i++) {
				// Both fields are set through reflection on each of eight calls, so every call of
				// AppearEvent places a monster.
				Scene.Field<World>("encount_rate").SetValue(world, 0);
				Scene.Field<World>("encount_on").SetValue(world, true);
				world.AppearEvent(true);
			}
			int[] placed = Enumerable.Range(0, before.Length).Where(c => life(c) != before[c]).ToArray();
			Assert.NotEmpty(placed);
			// Each changed index must lie one step from Here: ±1 or ±Wide.
			Assert.All(placed, c => Assert.Contains(c - Here, new[] { 1, -1, Wide, -Wide }));
		}
	}

	[Fact]
	public void Job12TheTowerIsLeftFromMenuRowOne() {
		using (Scene s = new Scene()) {
			EnterTower(s);
			s.EndEvent();
			OpenMenu();
			// In the tower the first row is enabled, and row 1 with Yes leads back to town, layer
			// 0.
			Assert.True(Scene.Get<Menu>().M_1.enabled);
			Row(1);
			Host.Tap("Menu.YesBtn");
			Assert.True(Scene.Get<World>().GetFieldMode("Town"));
			Assert.Equal(0, Save.data.player_f_layer);
		}
	}

	[Fact]
	public void Job13AtZeroAPThePenaltySceneSendsThePlayerBackThenToTown() {
		using (Scene s = new Scene()) {
			EnterTower(s);
			s.EndEvent();
			Step();
			// With AP at 0, thirty frames bring up the penalty title, and the main button sets the
			// counter to 2 and AP to 20 and moves the player to the save point.
			Save.data.player_ap = 0;
			Host.Frames(30);
			Assert.True(Scene.Get<MapFront>().Tittle.enabled);
			Host.Tap("Control.MainBtn");
			Assert.Equal((2, 20), (Save.data.restert_counter, Save.data.player_ap));
			Assert.Equal((Save.data.save_f_x, Save.data.save_f_y), (Save.data.player_f_x, Save.data.player_f_y));
			// With the counter back at 0 and AP at 0 again, the same tap sends the player to town.
			Save.data.restert_counter = 0;
			Save.data.player_ap = 0;
			Host.Frames(30);
			Host.Tap("Control.MainBtn");
			Assert.True(Scene.Get<World>().GetFieldMode("Town"));
		}
	}

	[Fact]
	public void Job10ASkillRunsWithEnoughMPAndNotWithout() {
		using (Scene s = new Scene()) {
			EnterTower(s);
			s.EndEvent();
			Step();
			SkillYesNo dialog = Scene.Get<SkillYesNo>();
			Host.Tap("Status.Skill");
			Assert.True(dialog.BaseR.enabled);
			// With the starting MP, Yes leaves the dialog open and nothing changes.
			Host.Tap("SkillYesNo.Yes");
			Assert.True(dialog.BaseR.enabled);
			Host.Tap("SkillYesNo.No");
			Assert.False(dialog.BaseR.enabled);
			// With 5 MP the skill runs: MP drops to 2, AP becomes 20 and the player moves to the
			// save point.
			Save.data.player_mp = 5;
			Save.data.player_ap = 10;
			Host.Tap("Status.Skill");
			Host.Tap("SkillYesNo.Yes");
			Assert.False(dialog.BaseR.enabled);
			Assert.Equal((2, 20), (Save.data.player_mp, Save.data.player_ap));
			Assert.Equal((Save.data.save_f_x, Save.data.save_f_y), (Save.data.player_f_x, Save.data.player_f_y));
		}
	}

	[Fact]
	public void Job09SteppingOntoABoxGivesItsItemAndTheSaveRecordsIt() {
		using (Scene s = new Scene()) {
			EnterTower(s);
			s.EndEvent();
			// A saved game in front of the first box, its door broken.
			int box = (int)Save.data.box_data[0];
			// Picks the facing whose cell before the box holds 100. With Wide 21 and rot 90, the
			// player stands at box - 42, the door is at box - 21, and its life value is cleared.
			int rot = System.Array.Find(turns, r => (int)Save.data.tower_data[box - Toward(r)] == 100);
			Save.data.life_data[(box - Toward(rot)) * 6] = 0;
			StandAt(s, box - 2 * Toward(rot), rot);
			int money = Save.data.money, stones = Save.data.stone_get_num;
			Step();
			Assert.Equal(box, Here);
			Assert.True(Save.data.money > money || Save.data.stone_get_num > stones);
			// get_data records the box's index, with a 1 two entries after it.
			int taken = Save.data.get_data.IndexOf(box);
			Assert.Equal(1, (int)Save.data.get_data[taken + 2]);
			Assert.True(File.Exists(Path.Combine(s.Data, "GetData" + Save.data.GetDataVer + ".dat")));
			Assert.True(Scene.Get<TopStatus>().ItemBaseR.enabled);
		}
	}

	[Fact]
	public void Job11TheUpGateBuildsTheNextFloorAndPassingTheClearFloorPaysInTown() {
		using (Scene s = new Scene()) {
			EnterTower(s);
			s.EndEvent();
			// A saved game on the gate with every crystal taken and the boss beaten.
			int gate = (int)Save.data.boss_data[0];
			Save.data.life_data[(int)Save.data.boss_data[1] * 6] = 0;
			Save.data.tresure_cristal = Save.data.t_cristal_max;
			int rot = System.Array.Find(turns, r => (int)Save.data.tower_data[gate + Toward(r)] >= 100);
			StandAt(s, gate, rot);
			// Standing on the opened gate, the balloon's action must be gate_up.
			Assert.Equal("gate_up", Scene.Get<World>().GetFukidashiAction());
			Host.Tap("Control.MainBtn");
			Assert.Contains("NextLayer", s.Log);
			Assert.Equal(2, Save.data.player_f_layer);
			s.EndEvent();
			// The same on the clear floor, 5.
			gate = (int)Save.data.boss_data[0];
			Save.data.life_data[(int)Save.data.boss_data[1] * 6] = 0;
			Save.data.tresure_cristal = Save.data.t_cristal_max;
			// Layer 5 is set by hand after the gate has been rebuilt for the next floor.
			Save.data.player_f_layer = 5;
			rot = System.Array.Find(turns, r => (int)Save.data.tower_data[gate + Toward(r)] >= 100);
			StandAt(s, gate, rot);
			int stones = Save.data.stone_get_num;
			Host.Tap("Control.MainBtn");
			Assert.True(Scene.Get<World>().GetFieldMode("Town"));
			Assert.Contains("Event2\n", s.Log);
			Assert.False(Cal.data.CheckNewGirl(1));
			// Clearing floor 5 sends the player to town, plays Event2 and adds four stones.
			Assert.Equal(stones + 4, Save.data.stone_get_num);
		}
	}

	[Fact]
	public void Job14TheStoneListScrollsShowsSellsSortsAndCloses() {
		using (Scene s = new Scene()) {
			s.EndEvent();
			// Three saved stones, one over a stock of two, the last two alike but for the second slot's rarity.
			Save.data.item_data.SetRange(0, new[] { 1, 2, 2, 103, 1, 2, 2, 103, 1, 2, 2, 3 });
			Save.data.stone_stock = 2;
			Save.data.stone_over = 1;
			Save.data.ItemDataSave = 1;
			s.Restart();
			s.EndEvent();
			ItemList list = Scene.Get<ItemList>();
			// A stone over the stock opens the list at start.
			Assert.True(list.CheckView());
			Host.Tap("ItemList.Click");
			Assert.True(list.CheckViewMes());
			// The first detail shows 350; after the sort it shows 200 for target 2.
			Assert.Equal("350", list.NumBuy.text);
			Host.Tap("ItemList.Click");
			Host.Tap("ItemList.ClickNarabi");
			Host.Tap("ItemList.Click");
			Assert.Equal(2, list.GetTargetId());
			Assert.Equal("200", list.NumBuy.text);
			Host.Tap("ItemList.ClickBuy");
			Host.Tap("ItemList.ClickBuy");
			// Two ClickBuy taps sell the stone: money 200, two stones and none over.
			Assert.Equal((200, 2, 0), (Save.data.money, Save.data.stone_get_num, Save.data.stone_over));
			Host.Tap("ItemList.Click");
			Assert.True(list.CheckViewMes());
			Host.Tap("ItemList.ClickSide");
			Assert.False(list.CheckView());
			// The event that waited behind the list, then the list again, its detail box gone.
			s.EndEvent();
			Save.data.stone_stock = 60;
			Host.Tap("TopStatus.Item");
			Assert.True(list.CheckView());
			Assert.False(list.CheckViewMes());
			float top = list.ListBase.localPosition.y;
			// Dragging up 1.5 over three frames must scroll the list.
			Host.Drag("ItemList.Click", 0, 1.5f, 3);
			Assert.NotEqual(top, list.ListBase.localPosition.y);
			Host.Key(KeyCode.Escape);
			Assert.False(list.CheckView());
			Save.data.stone_over = 1;
			// Setting one stone over again reopens the list within two frames.
			Host.Frames(2);
			Assert.True(list.CheckView());
			// Forty stones, more than the rows in view, the last the first by kind, in a stock of 100.
			Host.Key(KeyCode.Escape);
			// Only stone 39 has kind 0, so after the sort it comes first and the first click picks
			// it.
			for (int i = 0; i < 40; i++) Save.data.item_data.SetRange(i * 4, new[] { i == 39 ? 0 : 1, 2, 2, 103 });
			Save.data.stone_stock = 100;
			Save.data.stone_over = 0;
			Save.data.ItemDataSave = 1;
			s.Restart();
			s.EndEvent();
			list = Scene.Get<ItemList>();
			Host.Tap("TopStatus.Item");
			Host.Tap("ItemList.ClickNarabi");
			Host.Tap("ItemList.Click");
			Assert.Equal(39, list.GetTargetId());
			// Scrolled to the foot of the stock.
			Host.Drag("ItemList.Click", 0, 20f, 3);
			Host.Frames(100);
			Assert.Equal(12, (int)Scene.Field<ItemList>("list_num").GetValue(list));
		}
	}

	[Fact]
	public void Job15TheGachaDrawsStonesForTodaysPointsAndRefusesShortPoints() {
		using (Scene s = new Scene()) {
			s.EndEvent();
			// WeekTime 0 gives day 6, and 1 gives day 0.
			int day = (Time.data.WeekTime() + 6) % 7;
			Save.data.sell_zokusei[day] = 25;
			Gacya gacha = Scene.Get<Gacya>();
			OpenMenu();
			Row(2);
			Assert.Equal("25", gacha.Counter.text);
			Host.Tap("Gacya.R");
			Host.Tap("Gacya.R");
			// Two R taps ask for two stones and leave 5 of the 25 points, so a stone costs 10.
			Assert.Equal(("2", "5"), (gacha.Num.text, gacha.Counter_after.text));
			Host.Tap("Gacya.Yes");
			Assert.False(gacha.Active());
			Assert.Equal((2, 5), (Save.data.stone_get_num, (int)Save.data.sell_zokusei[day]));
			OpenMenu();
			Row(2);
			// With 5 points Yes changes nothing and the draw stays open until No.
			Assert.True(gacha.Minus.enabled);
			Host.Tap("Gacya.Yes");
			Assert.True(gacha.Active());
			Assert.Equal(2, Save.data.stone_get_num);
			Host.Tap("Gacya.No");
			Assert.False(gacha.Active());
		}
	}

	[Fact]
	public void Job16TheGalleryShowsFoundPicturesAndHintsForTheRest() {
		using (Scene s = new Scene()) {
			s.EndEvent();
			Save.data.get_picture[2] = 1;
			OpenMenu();
			Row(3);
			Picture gallery = Scene.Get<Picture>();
			Assert.True(gallery.CheckActive());
			// The found picture's text reads RUK and 1F, while the second text stays empty.
			Assert.Equal(("RUK", "1F"), (Host.Find("text", 0).GetComponent<TextMesh>().text, Host.Find("text2", 0).GetComponent<TextMesh>().text));
			Assert.Equal(string.Empty, Host.Find("text", 1).GetComponent<TextMesh>().text);
			Host.Tap("Picture.BackBtn");
			Assert.False(gallery.CheckActive());
		}
	}

	[Fact]
	public void Job17AnEpisodeSeenIsReplayedFromTheList() {
		using (Scene s = new Scene()) {
			s.EndEvent();
			OpenMenu();
			Row(4);
			// Row 2 of the episode list starts nothing, and row 1 replays event 136.
			Row(2);
			Assert.False(Scene.Event.EventNow());
			Row(1);
			Assert.True(Scene.Event.EventNow());
			Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(s.Log, "Event136").Count);
		}
	}

	[Fact]
	public void Job18SoundTurnsOffAndOnAndIsSaved() {
		using (Scene s = new Scene()) {
			s.EndEvent();
			Bgm bgm = Scene.Get<Bgm>();
			OpenMenu();
			// Row 5 turns the sound off and saves it; reloading keeps 0, and tapping row 5 again
			// turns it back on.
			Row(5);
			Assert.Equal(0, Save.data.sound_on);
			Assert.False(bgm.BgmTown.isPlaying);
			Save.data.LoadData(s.Data + "/");
			Assert.Equal(0, Save.data.sound_on);
			Row(5);
			Host.Frames(10);
			Assert.Equal(1, Save.data.sound_on);
			Assert.True(bgm.BgmTown.isPlaying);
		}
	}

	[Fact]
	public void Job19OtherTitlesOpenTheirStorePages() {
		using (Scene s = new Scene()) {
			s.EndEvent();
			OpenMenu();
			// The seventh row's list, then its second row, must print OpenURL.
			Row(7);
			Row(2);
			Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.Company.lorvitec.game002", s.Log);
		}
	}

	[Fact]
	public void Job20ResetDeletesTheSavesAndStartsAfresh() {
		using (Scene s = new Scene()) {
			s.EndEvent();
			Save.data.money = 500;
			// QuickDataSave makes the next frames write the quick save, which the reset must
			// delete.
			Save.data.QuickDataSave = 1;
			Host.Frames(2);
			OpenMenu();
			Row(6);
			Host.Tap("Menu.YesBtn");
			// After the reset, money is back to 0, event 136 plays a second time and the quick
			// save file is gone.
			Assert.Equal(0, Save.data.money);
			Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(s.Log, "Event136").Count);
			Assert.True(Scene.Event.EventNow());
			Assert.False(File.Exists(Path.Combine(s.Data, "QuickData1.dat")));
		}
	}

	[Fact]
	public void Job21QuitEndsTheProgram() {
		using (Scene s = new Scene()) {
			s.EndEvent();
			OpenMenu();
			Row(8);
			Assert.False(Host.Quit);
			Host.Tap("Menu.YesBtn");
			// Host.Quit reads the flag that Application.Quit sets.
			Assert.True(Host.Quit);
		}
	}

	[Fact]
	public void Job22StartingAgainInTheTowerRestoresTheFloor() {
		using (Scene s = new Scene()) {
			// A girl of job 1, which turns the floor's monster look.
			s.EndEvent();
			Save.data.p_girls_job = 1;
			EnterTower(s, 2);
			s.EndEvent();
			int look = Scene.Get<DungeonMake>().GetMonsterVisual();
			Step();
			Host.Tap("Control.RightBtn");
			Assert.NotEqual(-1, Save.data.enemy_f_x);
			// Floor, position, facing, enemy position, map, item records and monster look are
			// taken before the restart and must come back unchanged.
			object[] before = { Save.data.player_f_layer, Save.data.player_f_x, Save.data.player_f_y, Save.data.player_f_rot, Save.data.enemy_f_x, Save.data.enemy_f_y };
			System.Collections.ArrayList map = (System.Collections.ArrayList)Save.data.tower_data.Clone(), items = (System.Collections.ArrayList)Save.data.get_data.Clone();
			s.Restart();
			Assert.True(Scene.Get<World>().GetFieldMode("Dungeon"));
			Assert.Equal(before, new object[] { Save.data.player_f_layer, Save.data.player_f_x, Save.data.player_f_y, Save.data.player_f_rot, Save.data.enemy_f_x, Save.data.enemy_f_y });
			Assert.Equal(map.ToArray(), Save.data.tower_data.ToArray());
			Assert.Equal(items.ToArray(), Save.data.get_data.ToArray());
			Assert.Equal(look, Scene.Get<DungeonMake>().GetMonsterVisual());
		}
	}

	[Fact]
	public void Job23TenIdleMinutesPlayTheIdleEventThenTheBonus() {
		using (Scene s = new Scene()) {
			// The stamps count minutes of today's date and the finer clock agrees with them.
			long minute = Time.data.DateTimeMinute();
			// A day holds 1440 minutes, and one minute is 6000 units of DateTime.
			Assert.InRange(minute - Time.data.DayTime() * 1440L, 0, 1439);
			Assert.InRange(Time.data.DateTime() / 6000 - minute, 0, 1);
			s.EndEvent();
			int day = (Time.data.WeekTime() + 6) % 7;
			// Fifteen minutes idle in town plays Event151 and gives today one point.
			Save.data.time_stamp -= 15;
			Host.Frames(2);
			Assert.Contains("Event151\n", s.Log);
			s.EndEvent();
			Assert.Equal(1, (int)Save.data.sell_zokusei[day]);
			EnterTower(s);
			s.EndEvent();
			int open = Save.data.player_open_num;
			// Twenty-five minutes idle in the tower plays Event152 and opens two more cells.
			Save.data.time_stamp -= 25;
			Host.Frames(2);
			Assert.Contains("Event152\n", s.Log);
			s.EndEvent();
			Assert.Equal(open + 2, Save.data.player_open_num);
		}
	}

	[Fact]
	public void Job24MusicSwitchesEventsDuckItAndSoundOffSilencesAll() {
		using (Scene s = new Scene()) {
			s.EndEvent();
			Bgm bgm = Scene.Get<Bgm>();
			SE se = Scene.Get<SE>();
			Assert.True(bgm.BgmTown.isPlaying);
			Host.Tap("Control.RightBtn");
			Step();
			Assert.True(se.SEwalk.isPlaying);
			// The event spot's pick-up ducks the town track.
			Step();
			// Stepping onto the event spot must bring the town track below half volume.
			Assert.True(bgm.BgmTown.volume < 0.5f);
			s.EndEvent();
			Save.data.money = 1000;
			Host.Tap("Control.LeftBtn");
			Host.Tap("Control.LeftBtn");
			Step();
			Step();
			Host.Tap("Control.RightBtn");
			WalkToGirl();
			Host.Tap("TopStatus.Love");
			Host.Tap("TopStatus.LoveBuyYes");
			Host.Tap("TopStatus.LoveBuyNo");
			Host.Frames(40);
			// Buying a present and saying No starts the event track in place of the town's.
			Assert.True(bgm.BgmEvent.isPlaying);
			Assert.False(bgm.BgmTown.isPlaying);
			s.EndEvent();
			EnterTower(s, 2);
			s.EndEvent();
			Host.Frames(40);
			Assert.True(bgm.BgmDungeon1.isPlaying);
			Assert.False(bgm.BgmEvent.isPlaying);
			// The demon close behind switches to its track.
			Save.data.enemy_f_x = Save.data.enemy_f_to_x = Save.data.player_f_x;
			Save.data.enemy_f_y = Save.data.enemy_f_to_y = Save.data.player_f_y;
			Step();
			Host.Frames(40);
			Assert.True(bgm.BgmDemon.isPlaying);
			OpenMenu();
			Row(5);
			Host.Tap("Menu.MenuBase");
			// isPlaying stays true until Stop, so the walk sound is stopped here; the next step
			// then shows whether it plays again.
			se.SEwalk.Stop();
			Step();
			Assert.False(se.SEwalk.isPlaying);
			Assert.False(bgm.BgmDungeon1.isPlaying);
		}
	}

	[Fact]
	public void Job25DebugOverlayShowsTheThreeTextsLastSet() {
		using (new Scene()) {
			// The debug text must hold three lines, the middle one "stock 10/over 0".
			string[] lines = Scene.Get<DebugMenu>().Debug.text.Split('\n');
			Assert.Equal(3, lines.Length);
			Assert.Equal("stock 10/over 0", lines[1]);
			Assert.NotEqual(string.Empty, lines[0]);
			Assert.NotEqual(string.Empty, lines[2]);
		}
	}

	[Fact]
	public void Job26TestTurnTurnsNinetyDegreesInStepsOfFiveAndRests() {
		using (new Scene(run: false)) {
			Transform t = Host.Find("TestTurn").transform;
			// After the first 101 frames, nine frames at five degrees give 45, nine more give 90,
			// and the turn then rests.
			Host.Frames(101 + 9);
			Assert.Equal(45f, t.localEulerAngles.y);
			Host.Frames(9);
			Assert.Equal(90f, t.localEulerAngles.y);
			Host.Frames(100);
			Assert.Equal(90f, t.localEulerAngles.y);
		}
	}
}
