using System.IO;
using UnityEngine;
using Xunit;

/// <summary>One test for each job of JOBS.md, run through the scene that play builds.</summary>
public class JobTests {
	static void Step() { Host.Drag("Control.MainBtn", 0, 0.3f); }
	static void StepBack() { Host.Drag("Control.MainBtn", 0, -0.3f); }
	static void Row(int n) { Host.Tap("MenuListPfab(Clone)", n); }
	static void OpenMenu() { Host.Tap("TopStatus.Menu"); }

	static int Wide { get { return Save.data.tower_data_wide; } }
	static int Here { get { return Save.data.player_f_x * 2 + 1 + (Save.data.player_f_y * 2 + 1) * Wide; } }
	static readonly int[] turns = { 0, 90, 180, 270 };
	/// <summary>The grid step toward a facing: 0 is +x, 90 is +y, 180 is -x, 270 is -y.</summary>
	static int Toward(int rot) { return new[] { 1, Wide, -1, -Wide }[rot / 90]; }

	/// <summary>Puts a saved game at cell id facing rot and starts it again.</summary>
	static void StandAt(Scene s, int id, int rot) {
		Save.data.player_f_x = (id % Wide - 1) / 2;
		Save.data.player_f_y = (id / Wide - 1) / 2;
		Save.data.player_f_rot = rot;
		s.Restart();
	}

	static void EnterTower(Scene s) {
		s.EndEvent();
		OpenMenu();
		Row(1);
		Host.Tap("Menu.YesBtn");
	}

	[Fact]
	public void Job01StartLoadsTablesSetsDefaultsAndBeginsTheOpeningEvent() {
		using (Scene s = new Scene()) {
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
			Assert.Equal((3, 5), (Save.data.player_f_x, Save.data.player_f_y));
			StepBack();
			StepBack();
			Assert.Equal((3, 6), (Save.data.player_f_x, Save.data.player_f_y));
			// The back step ran into the town wall.
			Host.Tap("Control.RightBtn");
			Assert.Equal(0, Save.data.player_f_rot);
			Host.Drag("Control.LeftBtn", -0.3f, 0);
			Assert.Equal((3, 5), (Save.data.player_f_x, Save.data.player_f_y));
			Host.Drag("Control.RightBtn", 0.3f, 0);
			Assert.Equal((3, 6), (Save.data.player_f_x, Save.data.player_f_y));
			Save.data.player_f_x = Save.data.player_f_rot = -1;
			Save.data.LoadData(s.Data + "/");
			Assert.Equal((3, 6, 0), (Save.data.player_f_x, Save.data.player_f_y, Save.data.player_f_rot));
		}
	}

	[Fact]
	public void Job04PresentsAreBoughtWhenTheMoneyCoversThePrice() {
		using (Scene s = new Scene()) {
			s.EndEvent();
			for (int i = 0; i < 4; i++) Step();
			Host.Tap("Control.LeftBtn");
			Step();
			Step();
			Assert.Equal(0, Scene.Get<World>().GetCharaId());
			Save.data.money = 400;
			Host.Tap("TopStatus.Love");
			Assert.Equal("300 G", Scene.Get<TopStatus>().LovePrice.text);
			Host.Tap("TopStatus.LoveBuyYes");
			Assert.Equal((100, 1, 11), (Save.data.money, (int)Save.data.girls_data[0], Save.data.player_lvmax));
			Assert.Equal("335 G", Scene.Get<TopStatus>().LovePrice.text);
			Host.Tap("TopStatus.LoveBuyYes");
			Assert.Equal((100, 1), (Save.data.money, (int)Save.data.girls_data[0]));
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
			Assert.Equal("1", menu.TowerTresure1.Num.text);
			Host.Tap("Menu.cursorR");
			Assert.Equal("5", menu.TowerTresure1.Num.text);
			Host.Tap("Menu.cursorL");
			Host.Tap("Menu.Tower_startbtnR");
			Host.Tap("Menu.Tower_startbtnR");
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
			System.Func<int> seen = () => GameObject.all.FindAll(g => g.name == "map" && !g.destroyed && g.GetComponent<Renderer>().enabled).Count;
			int tiles = seen();
			Step();
			Assert.Equal((1, 1), (Save.data.player_open_num, Save.data.player_exp));
			Assert.True(seen() > tiles);
			Vector3 needle = Scene.Get<Compass>().Pin.localEulerAngles;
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
			for (int i = 0; i < 200 && Save.data.field_HP != 0; i++) {
				Host.Frame();
				if (Scene.Get<Damage>().Num.text != string.Empty) damage = Scene.Get<Damage>().Num.text;
			}
			Assert.Equal("10", damage);
			Assert.Equal(0, Save.data.field_HP);
			Host.Frames(60);
			Assert.False(battle.CheckBattle());
			Assert.Equal(exp + 17, Save.data.player_exp);
			Assert.Equal(3, Save.data.player_lv);
			Assert.Equal(money + 5, Save.data.money);
			Assert.Contains("battle_end", s.Log);
		}
	}

	[Fact]
	public void Job12TheTowerIsLeftFromMenuRowOne() {
		using (Scene s = new Scene()) {
			EnterTower(s);
			s.EndEvent();
			OpenMenu();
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
			Save.data.player_ap = 0;
			Host.Frames(30);
			Assert.True(Scene.Get<MapFront>().Tittle.enabled);
			Host.Tap("Control.MainBtn");
			Assert.Equal((2, 20), (Save.data.restert_counter, Save.data.player_ap));
			Assert.Equal((Save.data.save_f_x, Save.data.save_f_y), (Save.data.player_f_x, Save.data.player_f_y));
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
			Host.Tap("SkillYesNo.Yes");
			Assert.True(dialog.BaseR.enabled);
			Host.Tap("SkillYesNo.No");
			Assert.False(dialog.BaseR.enabled);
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
	public void Job25DebugOverlayShowsTheThreeTextsLastSet() {
		using (new Scene()) {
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
			Host.Frames(101 + 9);
			Assert.Equal(45f, t.localEulerAngles.y);
			Host.Frames(9);
			Assert.Equal(90f, t.localEulerAngles.y);
			Host.Frames(100);
			Assert.Equal(90f, t.localEulerAngles.y);
		}
	}
}
