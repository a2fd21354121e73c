/*
 * Pins game rules with xUnit facts. Each fact runs in a fresh Scene, which starts the game on a
 * new save folder and seed and usually runs frames until it settles. The tests set fields on the
 * shared Save.data and Cal.data objects, then either call a rule or drive taps, drags and frames
 * through Host. Disposing the Scene asserts that no errors were logged. Because the state is
 * shared, each field must be set before the call that reads it.
 */
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on: Cal's numbers, save records, talk events, the start floor,
/// the drag zones, the experience bar and the town's view.</summary>
public class RuleTests {
	[Fact]
	public void CalLevelAttackAndPriceRules() {
		using (new Scene()) {
			Assert.Equal((27, 1, 2), (Cal.data.GetEXP(3), Cal.data.GetClearExp(1), Cal.data.GetClearExp(3)));
			// Attack steps up every 5 levels.
			Assert.Equal((20, 75, 250), (Cal.data.GetATK(4), Cal.data.GetATK(5), Cal.data.GetATK(10)));
			// The values do not rise by a flat 35 per level: 300 + 10 × 35 would give 650, not
			// 740.
			Assert.Equal((300, 335, 740), (Cal.data.GetValue(0), Cal.data.GetValue(1), Cal.data.GetValue(10)));
			Save.data.t_cristal_max = 3;
			Save.data.tresure_cristal = 0;
			// With none of the three crystals found, an attack of 100 stays at 100. With all three
			// found, the next call gives 400, four times as much.
			Assert.Equal(100, Cal.data.GetAtkCristal(100));
			Save.data.tresure_cristal = 3;
			Assert.Equal(400, Cal.data.GetAtkCristal(100));
			// The level cap is 10 plus the love of the girl in view.
			Save.data.girls_data[Scene.Get<World>().GetGirlsType(true) * 2] = 4;
			Assert.Equal(14, Cal.data.GetLVMax());
		}
	}

	[Fact]
	public void StonesGoToTheFirstFreeSlotSellForBothSlotsAndShiftOnSale() {
		using (new Scene()) {
			// Each result has four entries. At base 0 the last two are -1, and at base 16 they
			// hold 5 and 2.
			Assert.Equal(new object[] { 4, 0, -1, -1 }, Cal.data.GetStoneData(2, 0).ToArray());
			Assert.Equal(new object[] { 4, 1, 5, 2 }, Cal.data.GetStoneData(2, 16).ToArray());
			// A base past the table's last, 19, takes the last.
			Assert.Equal(new object[] { 4, 4, 5, 2 }, Cal.data.GetStoneData(2, 20).ToArray());
			// Clearing index 4 frees a slot for the stones placed next.
			Save.data.item_data[4] = 0;
			Cal.data.SetStoneItemOne(1, 0, 2, 0, 2, 0, 3, 1, false);
			Cal.data.SetStoneItemOne(1, 0, 2, 0, 4, 2, -1, -1, true);
			Assert.Equal(new object[] { 1, 2, 2, 103 }, Save.data.item_data.GetRange(0, 4).ToArray());
			Assert.Equal(new object[] { 1, 2, 204, -101 }, Save.data.item_data.GetRange(8, 4).ToArray());
			// Slot 0 sells for 350 and slot 2 for 500.
			Assert.Equal((350, 500), (Cal.data.GetSellStoneGold(0), Cal.data.GetSellStoneGold(2)));
			// Money ends at 350, exactly slot 0's price. Slot 0's record becomes 0, -1, -1, -1,
			// and the record from indexes 8 to 11 moves down to 4 to 7.
			Cal.data.DelStoneItemOne(0);
			Assert.Equal((350, 0), (Save.data.money, Save.data.stone_over));
			Assert.Equal(new object[] { 0, -1, -1, -1, 1, 2, 204, -101 }, Save.data.item_data.GetRange(0, 8).ToArray());
			// The sale is counted at index 2 of sell_zokusei.
			Assert.Equal(1, (int)Save.data.sell_zokusei[2]);
		}
	}

	[Fact]
	public void RecordVersionsAlternateAndAMissingOneFallsBackToTheOther() {
		using (Scene s = new Scene()) {
			Save.data.QuickDataVer = 0;
			Save.data.money = 7;
			// Starting from version 0, two saves end on version 2, so both version files exist.
			Save.data.SaveQuickData();
			Save.data.money = 8;
			Save.data.SaveQuickData();
			Assert.Equal(2, Save.data.QuickDataVer);
			Save.data.SaveSystemData();
			Save.data.money = 0;
			Save.data.LoadData(s.Data + "/");
			Assert.Equal(8, Save.data.money);
			// With the newer file gone, loading falls back to version 1 and its money of 7.
			File.Delete(Path.Combine(s.Data, "QuickData2.dat"));
			Save.data.LoadData(s.Data + "/");
			Assert.Equal((7, 1), (Save.data.money, Save.data.QuickDataVer));
		}
	}

	[Fact]
	public void AFullActLogKeepsNoMoreActsUntilTheLifeDataSaveEmptiesIt() {
		using (Scene s = new Scene()) {
			Save.data.ActDataId = 9;
			ArrayList last = (ArrayList)Save.data.act_data_pack[9];
			// Twenty entries fill log 9, so neither of the two acts that follow is added.
			for (int i = 0; i < 20; i++) last.Add(0);
			// One encounter placing two monsters records two acts in one frame.
			Cal.data.SaveAct("Enemy", -1, -1, 30, 1);
			Cal.data.SaveAct("Enemy", -1, -1, 32, 1);
			Assert.Equal(20, last.Count);
			// After one frame the log id wraps to 0, and the life-data save shows in the output.
			Host.Frames(1);
			Assert.Equal(0, Save.data.ActDataId);
			Assert.Contains("save act_life", s.Log);
		}
	}

	[Fact]
	public void EventRowsGroupByIdAndTheLastMapEventRowOnTheSpotWins() {
		using (new Scene()) {
			TalkEvent events = new GameObject("events").AddComponent<TalkEvent>();
			// The list is read as rows of 2, id then value. Id 0 collects 1 and 2, id 1 collects
			// 3, and id 2 collects 4 and 5.
			events.SetList(new ArrayList { 0, 1, 0, 2, 1, 3, 2, 4, 2, 5 }, 2);
			ArrayList groups = (ArrayList)Scene.Field<TalkEvent>("EventList").GetValue(events);
			Assert.Equal(new[] { "1,2", "3", "4,5" }, groups.ToArray().Select(g => string.Join(",", ((ArrayList)g).ToArray())));
			// The rows are of 3: (1,1,5), (2,1,6) and (1,1,7). At (1,1) the later row gives 7. If
			// y came first, the 2,1 row would match at (1,2) and give 6; the result is 0, so x
			// comes first.
			Scene.Event.SetMapEvent(new ArrayList { 1, 1, 5, 2, 1, 6, 1, 1, 7 }, 3);
			Save.data.player_f_x = Save.data.player_f_y = 1;
			Assert.Equal(7, Scene.Event.GetMapEventId());
			Save.data.player_f_y = 2;
			Assert.Equal(0, Scene.Event.GetMapEventId());
		}
	}

	[Fact]
	public void TheStartFloorStepsStopBeforeAClearFloorNotYetTaken() {
		using (Scene s = new Scene()) {
			s.EndEvent();
			JobTests.OpenMenu();
			JobTests.Row(1);
			// Five taps stop at floor 4, one below the clear floor 5.
			for (int i = 0; i < 5; i++) Host.Tap("Menu.Tower_startbtnR");
			Assert.Equal((5, 4), (Save.data.clear_layer, Save.data.jump_floar));
			// The clear floor's reward counts for the girl whose floors are shown, not the one met last.
			Save.data.e_girls_type = 9;
			Save.data.tresure_data[4 * 10 + Save.data.p_girls_type] = 1;
			Host.Tap("Menu.Tower_startbtnR");
			Assert.Equal(5, Save.data.jump_floar);
			// Five left taps stop at floor 1.
			for (int i = 0; i < 5; i++) Host.Tap("Menu.Tower_startbtnL");
			Assert.Equal(1, Save.data.jump_floar);
		}
	}

	[Fact]
	public void DragZonesAroundTheRestPosition() {
		using (new Scene(run: false)) {
			GameObject g = new GameObject("button");
			g.transform.localPosition = new Vector3(0, -3.99f, 0);
			ClickCheck b = g.AddComponent<ClickCheck>();
			b.DrugBtn = true;
			b.Call("Start");
			Physics.target = g;
			// Pointer coordinates are the world position scaled by 100.
			Input.mousePosition = g.transform.position * 100;
			Input.down = true;
			b.BtnOn(0);
			Input.down = false;
			System.Func<float, string> at = dy => {
				Input.mousePosition = (new Vector3(0, -3.99f + dy, 0)) * 100;
				// The drag range is 0.25 either side of the rest position. An offset of 0.05
				// counts as centre, 0.11 counts as nothing, and 0.13 or more counts as upper or
				// under.
				b.SetDragPosY(-4.24f, -3.74f);
				return (b.CheckCenter() ? "centre" : "") + (b.CheckUpper() ? "upper" : "") + (b.CheckUnder() ? "under" : "");
			};
			Assert.Equal("centre", at(0.05f));
			Assert.Equal(string.Empty, at(0.11f));
			Assert.Equal("upper", at(0.13f));
			Assert.Equal("upper", at(0.5f));
			// A drag of 0.5 leaves the button at the top of its range, -3.74.
			Assert.Equal(-3.74f, g.transform.localPosition.y, 4);
			Assert.Equal("centre", at(-0.05f));
			Assert.Equal("under", at(-0.13f));
		}
	}

	[Fact]
	public void TheExperienceBarIsFullAtTheLevelCap() {
		using (Scene s = new Scene()) {
			JobTests.EnterTower(s);
			s.EndEvent();
			Save.data.player_lvmax = Save.data.player_lv + 1;
			// The experience is exactly the amount needed for the cap, so 60 frames level up to it
			// and fill the bar.
			Save.data.player_exp = Cal.data.GetEXP(Save.data.player_lvmax);
			Host.Frames(60);
			Assert.Equal(Save.data.player_lvmax, Save.data.player_lv);
			Assert.Equal(1f, Scene.Get<Status>().Bar.localScale.x);
		}
	}

	[Fact]
	public void FacingWestTheTownViewFindsTheGirlAhead() {
		using (Scene s = new Scene()) {
			s.EndEvent();
			for (int i = 0; i < 4; i++) Host.Drag("Control.MainBtn", 0, 0.3f);
			// The asserted rotation of 180 is the west facing.
			Host.Tap("Control.LeftBtn");
			Assert.Equal(180, Save.data.player_f_rot);
			// Only the first girl has joined; she stands two cells ahead, at (1,2).
			Assert.Equal((0, 1, 2), (Save.data.e_girls_type, Save.data.enemy_f_x, Save.data.enemy_f_y));
		}
	}
}
