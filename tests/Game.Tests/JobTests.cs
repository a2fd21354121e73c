using System.IO;
using UnityEngine;
using Xunit;

/// <summary>One test for each job of JOBS.md, run through the scene that play builds.</summary>
public class JobTests {
	static void Step() { Host.Drag("Control.MainBtn", 0, 0.3f); }
	static void StepBack() { Host.Drag("Control.MainBtn", 0, -0.3f); }
	static void Row(int n) { Host.Tap("MenuListPfab(Clone)", n); }
	static void OpenMenu() { Host.Tap("TopStatus.Menu"); }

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
