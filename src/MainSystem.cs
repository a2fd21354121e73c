/*
 * Runs the game's top-level loop. Start loads the save and the text tables, builds the world and
 * the UI, and then puts the player in the town or in a dungeon floor based on the saved floor
 * number. Update works as a priority chain: the first true condition each frame decides which mode
 * handles input and animation, and the BGM loop then runs in every case. SetLocation sends control
 * to ChangeTown or ChangeDungeon, which reset Save.data fields, load a map into World and set up
 * the three girl models again. They also raise the town_layer or next_layer flag, and the
 * following Update for that location uses the flag once.
 */
using UnityEngine;
using System.Collections;

public class MainSystem : MonoBehaviour {
	public World World;
	public UI UI;
	public Girl UIGirl;
	public Girl UIGirl2;
	public Girl EnemyGirl;
	public Battle Battle;
	public TalkEvent Event;
	public DungeonMake DungeonMake;
	public ItemList ItemList;
	
	/// <summary>
	/// Persistent data folder with a trailing slash; DataMake passes it to Save.data.LoadData.
	/// </summary>
	string path;
	/// <summary>
	/// Triples of x, y and rotation, one per p_girls_type (ten triples), which ChangeTown reads by
	/// index type*3, type*3+1 and type*3+2.
	/// </summary>
	int[] girls_posset = { 2, 2, 180, 2, 2, 90, 6, 2, 90, 1, 2, 180, 2, 2, 270, 1, 2, 180, 1, 2, 180, 1, 2, 180, 6, 2, 270, 4, 2, 270 };
	/// <summary>
	/// Each table comes from TextLoad and is paired with the row width read right after it;
	/// DungeonData holds whichever map is current and is replaced on every location change.
	/// </summary>
	ArrayList GirlData = new ArrayList ();
	ArrayList DungeonData = new ArrayList ();
	int GirlDataWide;
	int DungeonDataWide;
	ArrayList TownData = new ArrayList ();
	int TownDataWide;
	string bundleVersion;
	/// <summary>
	/// Set by ChangeDungeon; the dungeon branch of Update clears it and starts the floor intro
	/// event instead of calling WaitSystem that frame.
	/// </summary>
	bool next_layer = false;
	/// <summary>
	/// Set by ChangeTown; the town branch handles it once to reconcile treasure flags, start the
	/// arrival event and grant rewards, and it only sets town BGM while this is false.
	/// </summary>
	bool town_layer = false;
	/// <summary>
	/// Switches WaitSystem between starting its wait event and granting the idle reward on a later
	/// call.
	/// </summary>
	bool wait_demo_end = false;

	void Start () {
		path = Application.persistentDataPath + "/";
		
		Application.targetFrameRate = 40;
		
		bundleVersion = Application.version;
		UI.SetVer (bundleVersion);
		
		// Must run before anything else, since SetLocation and the girl models read Save.data and
		// the GirlData and TownData tables it fills.
		DataMake ();
		
		// The world grid must exist before SetLocation calls World.ChangeMode and World.SetData.
		World.Make (7, 7);
		
		SE.data.SetData ();
		Bgm.data.SetData ();
		

		// The loading screen stays up for the whole setup and is turned off as the last step of
		// Start.
		UI.SetLoadingBlackStart (true);

		// A saved floor of 0 means the town, because ChangeTown writes 0 there; load mode true
		// makes a dungeon restore the saved tower_data instead of generating a new floor.
		if (Save.data.player_f_layer == 0) {
			SetLocation ("Town", true);
		} else {
			SetLocation ("Dungeon", true);
		}	

		World.View (false);
		
		UI.SetHpBar (false, 0, 0, 0);
		
		UI.MiniMapMake (21, 21);
		
		UI.MenuMake (9);
		
		UI.MesView (false);
		
		UI.MapBackView (false);
		
		UI.BattleView (false, 0);
		
		UI.TowerDataViewOff ();
		
		UI.SkillYesNoView (false);
		
		UI.ForceSetMoneyView ();
		
		ItemList.Make (5, 10);
		
		Battle.SetLayer ();
		
		Cal.data.CheckStoneAll ();
		
		UI.SetLoadingBlackStart (false);
	}
	
	// Update is called once per frame
	void Update () {

		// Branch order sets priority: when CheckSave returns true, every other branch is skipped
		// that frame and only the BGM loop runs.
		if (Save.data.CheckSave ()) {
		} else if (UI.CheckPictureMode ()) {
			string picture_result = UI.CheckPicture ();

			int picture_page = 0;
			if (picture_result == "close") {
				UI.PictureView (false, picture_page);
			} else if (picture_result != "none") {
				// Any result other than "close" or "none" is parsed as a picture id, so a
				// non-numeric string would throw here. The flag index is id*get_picture_wide +
				// page*20, and the page is 0 here, so with a width of 10 id 3 marks slot 30.
				int picture_id = int.Parse(picture_result);
				Save.data.get_picture [picture_id * Save.data.get_picture_wide + picture_page * 20] = 1;
				UI.PictureView (true, picture_page);
			}

		} else if (UI.CheckGacyaMode ()) {
			string gacyaPType = UI.CheckGacyaBtn ();
			if (gacyaPType == "right") {
				UI.SetPage (1);

			} else if (gacyaPType == "left") {
				UI.SetPage (-1);
			} else if (gacyaPType == "yes") {
				// Views close only when StartGacya returns true; the town characters and stone
				// check are then refreshed to show the result.
				if (UI.StartGacya ()) {
					UI.GacyaView (false);
					UI.MenuView (false);
					UI.MoneyView (false);
					ItemList.MesView (false);
					ItemList.View (false);
					World.SetTownChara ();
					Cal.data.CheckStoneAll ();
				}
			} else if (gacyaPType == "no") {
				UI.GacyaView (false);
			}
		} else if (Save.data.player_ap <= 0) {
			/////////////////////お仕置きタイム
			World.CameraTurnAnime ();
			// With no AP left, the map, compass and enemy keep animating, and once Battle.GameOver
			// is true the time is saved and the player goes back to town.
			World.SetCameraY (UIGirl.GetBodyRate ());
			World.MapAnime (UI.CheckDamageAnime () || Battle.GetAttackOn (), Cal.data.GetCritical (), Battle.GetTresureAnime ());
			UI.ViewAnime ();
			World.SetTresurePos ();
			UI.SetCompass (World.GetCompassDir (), World.GetCompassRenge (), World.GetCompassNext (), 0);
			if (Battle.CheckAction ("Dungeon")) {

				EnemyGirl.SetGirlDataNow (false, true);
				EnemyGirl.ModelAnime (false);
			}
			
			// BGM is picked from World.GetLongPos on the enemy's target cell.
			Event.SetDungeonBgm (World.GetLongPos (Save.data.enemy_f_to_x, Save.data.enemy_f_to_y));
			
			UIGirl.SetGirlDataNow (false, true);
			UIGirl.ModelAnime (false);
			UIGirl2.View (false, false);
			if (Battle.GameOver ()) {
				Cal.data.SaveTime (0);
				SetLocation ("Town", false);
			}
		} else if (UI.SkillYesNoActive ()) {

			// The && short-circuits, so Battle.Skill runs only after a "yes" and a passing
			// CheckSkill, and Cal.data.UseSkill runs only when Battle.Skill returned true.
			if (UI.CheckAction () == "yes" && Cal.data.CheckSkill () && Battle.Skill ()) {
				Cal.data.UseSkill ();
				
				UI.SkillYesNoView (false);
					
				Save.data.QuickDataSave = 1;
			}
		} else if (UI.CheckMenuMode ()) {
			UI.CheckActionMenuMode ();
			UI.CheckMenuId ();
			UI.ViewAnime ();
			
			// Menu data 2 is the episode list: id 0 goes back to the main menu, and any higher id
			// replays the episode GetEpisodeId returns unless that is -1.
			if (UI.GetMenuIdData () == 2) {
				if (UI.GetMenuId () == 0) {
					UI.SetMenu (0);
					UI.MenuView (true);
				}
				if (UI.GetMenuId () >= 1) {
					int e_id = UI.GetEpisodeId ();
					if (e_id != -1) {
						UI.SetMenu (0);
						UI.MenuView (false);
						UI.MoneyView (false);
						ItemList.MesView (false);
						ItemList.View (false);
						
						// ModeReset and ReplayMode come before the flag reset, so SetStart runs
						// the episode as a replay even if it was seen before.
						Event.ModeReset ();
						Event.ReplayMode ();
						Event.ResetEventFrag (e_id);
						Event.SetStart (e_id);
					}
				}
			} else if (UI.GetMenuIdData () == 3) {
				// Menu data 3 opens store pages for ids 2 to 6 by appending a package name to this
				// base; id 0 returns to the main menu.
				string BaseUrl = "https://play.google.com/store/apps/details?id=";
				if (UI.GetMenuId () == 0) {
					UI.SetMenu (0);
					UI.MenuView (true);
				}
				if (UI.GetMenuId () == 1) {
				}
				if (UI.GetMenuId () == 2) {
					Application.OpenURL (BaseUrl + "com.Company.lorvitec.game002");
				}
				if (UI.GetMenuId () == 3) {
					Application.OpenURL (BaseUrl + "com.Company.lorvitec.game003");
				}
				if (UI.GetMenuId () == 4) {
					Application.OpenURL (BaseUrl + "com.Company.lorvitec.game004");
				}
				if (UI.GetMenuId () == 5) {
					Application.OpenURL (BaseUrl + "com.Company.lorvitec.game005");
				}
				if (UI.GetMenuId () == 6) {
					Application.OpenURL (BaseUrl + "com.Company.lorvitec.game006");
				}
				if (UI.GetMenuId () == 7) {
				}
			} else if (UI.GetMenuId () == 0) {
				UI.MenuView (false);
				UI.MoneyView (false);
				World.SetTownChara ();
			} else if (UI.GetMenuId () == 1) {
				// Tower entry is held back in town when e_girls_type equals stop_type, or when the
				// speech-bubble action is "return_world".
				if (World.GetFieldMode ("Town") && Save.data.e_girls_type == Save.data.stop_type) {
					
				} else if (World.GetFukidashiAction () == "return_world") {
					
				} else {
					UI.SetTowerIn ();
				}
			} else if (UI.GetMenuId () == 8) {
				UI.YesNoViewOn (2);
			} else if (UI.GetMenuId () == 2) {
				UI.GacyaView (true);
			} else if (UI.GetMenuId () == 3) {
				UI.PictureView (true, 0);
			} else if (UI.GetMenuId () == 5) {
				// Flips sound between 0 and 1 and saves it at once; BGM is stopped, and the Bgm
				// loop at the end of Update runs again the next frame.
				Save.data.sound_on = Save.data.sound_on == 0 ? 1 : 0;
				Save.data.SaveSystemData ();
				UI.MenuView (true);
				Bgm.data.Stop ();
			} else if (UI.GetMenuId () == 4) {
				UI.SetMenu (20);
			} else if (UI.GetMenuId () == 7) {
				UI.SetMenu (30);
			} else if (UI.GetMenuId () == 6) {
				UI.YesNoViewOn (6);
			} else {
				UI.BackBtnCheck ();
			}
			
			// Ids 101, 102, 106 and 201 are tested after the chain above, so they act in the same
			// frame whichever branch set them.
			if (UI.GetMenuId () == 101) {
				UI.MenuView (false);
				UI.MoneyView (false);
				UI.YesNoViewOff ();
				// Id 101 swaps location: from town it starts a new run at jump_floar; from a
				// dungeon it saves time, ends battle and clears clear_chara_add before going back
				// to town.
				if (World.GetFieldMode ("Town")) {
					ItemList.MesView (false);
					ItemList.View (false);
					Battle.ResetNowLayerChange ();

					Save.data.AddPDataSave = 1;
					SetLocation ("Dungeon", false);
				} else if (World.GetFieldMode ("Dungeon")) {
					ItemList.MesView (false);
					ItemList.View (false);
					Cal.data.SaveTime (0);
					Battle.BattleEnd ();

					Save.data.clear_chara_add = 0;
					SetLocation ("Town", false);
					
				}
			}
			if (UI.GetMenuId () == 102) {
				Application.Quit ();
			}
			
			if (UI.GetMenuId () == 106) {
				// Wipes the save and reloads the "Game" scene, so every object starts over from
				// Start.
				Save.data.ResetData ();
				Application.LoadLevel ("Game");
			}
			if (UI.GetMenuId () == 201) {
				UI.TowerDataViewOff ();
			}
		} else if (ItemList.CheckView ()) {
			if (UI.CheckActionListMode ()) {
				// A confirmed list action removes one stone item from the target, then the list is
				// redrawn and the target cleared.
				Cal.data.DelStoneItemOne (UI.GetTargetItemList ());
				UI.ItemListReview ();
				UI.ResetTargetItemList ();
			}
			UI.CheckMenuId ();
			UI.ViewAnime ();
			ItemList.CheckDrag ();
			ItemList.CheckDrag2 ();
			if (ItemList.CheckSideBtn ()) {
				ItemList.MesView (false);
				ItemList.View (false);
			} else if (UI.BackBtnCheck ()) {
				// The back button first closes an open item message and only closes the list on a
				// second press.
				if (ItemList.CheckViewMes ()) {
					ItemList.MesView (false);
				} else {
					ItemList.View (false);
				}
			}

		} else if (Event.EventNow ()) {
			Event.Loop ();
			
			// Event.Loop can end the event, so this check stops a finished event from being
			// animated for one more frame.
			if (Event.EventNow ()) {
				
				UI.ViewAnime ();
				UI.TalkAnime ();
				UIGirl.SetGirlDataNow (false, false);
				UIGirl.ModelAnime (false);
				UIGirl2.SetGirlDataNow (false, false);
				UIGirl2.ModelAnime (false);
				
				if (World.GetFieldMode ("Town")) {

					EnemyGirl.SetGirlDataNow (false, true);
					EnemyGirl.ModelAnime (true);
				}
				// Compass mode is 1 while the event shows the map and 2 when it does not; plain
				// play uses 0.
				if (UI.CheckMapUse ()) {
					World.SetTresurePos ();
					World.CameraTurnAnime ();
					World.SetCameraY (UIGirl.GetBodyRate ());
					
					World.MapAnime (UI.CheckDamageAnime () || Battle.GetAttackOn (), Cal.data.GetCritical (), Battle.GetTresureAnime ());
					
					UI.SetCompass (World.GetCompassDir (), World.GetCompassRenge (), World.GetCompassNext (), 1);
				} else {
					UI.SetCompass (World.GetCompassDir (), World.GetCompassRenge (), World.GetCompassNext (), 2);
				}
				UI.SetPosAnime ();
				
			}
		} else if (World.GetFieldMode ("Town")) {
			string action_now = string.Empty;
			World.CameraTurnAnime ();
			World.SetCameraY (UIGirl.GetBodyRate ());
			
			World.MapAnime (UI.CheckDamageAnime () || Battle.GetAttackOn (), Cal.data.GetCritical (), Battle.GetTresureAnime ());
			
			action_now = UI.CheckAction ();
			
			UI.ViewAnime ();
			World.SetTresurePos ();
			
			UI.SetCompass (World.GetCompassDir (), World.GetCompassRenge (), World.GetCompassNext (), 0);
			
			
			// The town enemy always faces the player through EnemyTurnAnime before its model
			// updates.
			if (Battle.CheckAction ("Town")) {
				World.EnemyTurnAnime (World.EnemyGirl);

				EnemyGirl.SetGirlDataNow (false, true);
				EnemyGirl.ModelAnime (true);
			}
			
			if (!town_layer) {
				Event.SetTownBgm (0.0f);
			}
			
			UIGirl.SetGirlDataNow (false, false);
			UIGirl.ModelAnime (false);
			UIGirl2.View (false, false);
			
			if (action_now == "LoveUp") {
				World.SetFieldModePre ("LoveUp");
				// Float division then floor: e_girls_type 2 and love 25 give 2*13 + 2 + 3 = 31.
				int par = Save.data.e_girls_type * 13 + Mathf.FloorToInt (Cal.data.GetLoveNum () / 10f) + 3;
				Event.ResetEventFrag (par);
				Event.SetStart (par);
			}
			if (action_now == "LoveEpisode1") {
				World.SetFieldModePre ("LoveEpisode");
				// The two episodes of a girl are consecutive ids: type 1 gives 139 for episode 1
				// and 140 for episode 2.
				int lEpisodeEvent = Save.data.e_girls_type * 2 + 137;
				Event.ResetEventFrag (lEpisodeEvent);
				Event.SetStart (lEpisodeEvent);
			}
			if (action_now == "LoveEpisode2") {
				World.SetFieldModePre ("LoveEpisode");
				int lEpisodeEvent = Save.data.e_girls_type * 2 + 138;
				Event.ResetEventFrag (lEpisodeEvent);
				Event.SetStart (lEpisodeEvent);
			}
			if (town_layer) {
				// Cleared at once so the reconciliation below runs only once per town arrival.
				town_layer = false;
				int clear_girl = 0;
				int clear_event_id = -1;
				int c_floar = 0;
				bool repare = false;
				bool last_repare = false;
				// Each of the 10 columns is checked against its clear floor. repare is set when
				// that cell is 0 but CheckNewGirl is false or the clear event flag is 1, or when
				// the cell is nonzero but CheckNewGirl is true or the flag is 0. Column 2 is also
				// forced when CheckNewGirl(5) is false.
				for (int k = 0; k < 10; k++) {

					clear_girl = DungeonMake.GetClearGirlChara(k);
					clear_event_id = DungeonMake.GetClearEventChara(k);
					
					c_floar = DungeonMake.GetClearFloar(k);
				
					if (((int)Save.data.tresure_data[c_floar * Save.data.tresure_data_wide + k]) == 0) {
						if (!Cal.data.CheckNewGirl(clear_girl)) {
							repare = true;
						}
						if (Event.GetEventFrag(clear_event_id) == 1) {
							repare = true;
						}
					} else {
						if (Cal.data.CheckNewGirl(clear_girl)) {
							repare = true;
						}
						if (Event.GetEventFrag(clear_event_id) == 0) {
							repare = true;
						}
					}
					
					if (k == 2 && !Cal.data.CheckNewGirl(5)) {
						repare = true;
						UnityEngine.Debug.Log ("extra" + k);
					} 

					// Each unset cell below the clear floor becomes 1 and gives one stone: clear
					// floor 3 with floors 0 and 2 unset adds 2 stones. The clear floor cell is
					// then set with no stone, the girl is added, and an unseen clear event starts.
					if (repare) {
						repare = false;
						UnityEngine.Debug.Log ("repare" + k + "," + c_floar + "," + clear_girl);
						for (int i = 0; i < c_floar; i++) {
							if (((int)Save.data.tresure_data [i * Save.data.tresure_data_wide + k]) == 0) {
								Save.data.stone_stock++;
								Save.data.tresure_data [i * Save.data.tresure_data_wide + k] = 1;
								Save.data.TresureDataSave = 1;
								Save.data.PlayerDataSave = 1;
							}
						}
						Save.data.tresure_data [c_floar * Save.data.tresure_data_wide + k] = 1;
						Save.data.TresureDataSave = 1;
						
						Cal.data.SetGirlAdd (clear_girl);
						if (Event.GetEventFrag (clear_event_id) == 0) {
							last_repare = true;
							Event.ModeReset ();
							Event.ResetEventFrag (clear_event_id);
					
							Event.SetStart (clear_event_id);
						}
					}

				}

				// If a repair event started, the normal arrival event is skipped this time.
				if (last_repare) {
					last_repare = false;
				} else {
					if (Battle.CheckNowLayer () != 0) {
						// After a real floor, the clear event runs if CheckNewGirl holds for
						// clear_chara_add, or if that value is -1 and the flag is 0; otherwise
						// event 136 runs while its flag is 0, and after that p_girls_type*13+1
						// runs (type 4 gives 53).
						if (Cal.data.CheckNewGirl (Save.data.clear_chara_add) || (Save.data.clear_chara_add == -1 && Event.GetEventFrag (clear_event_id) == 0)) {
							World.SetFieldModePre ("Clear");
							Event.ModeReset ();
							int clearevent = Save.data.clear_event;
							Event.ResetEventFrag (clearevent);
							
							Event.SetStart (clearevent);
					
						} else {
							if (Event.GetEventFrag (136) == 0) {

								Event.SetStart (136);
					
							} else {
								Event.ModeReset ();
								int stevent = Save.data.p_girls_type * 13 + 1;
								Event.ResetEventFrag (stevent);
								Event.SetStart (stevent);
					
					
							}
						}
					} else {
						if (Event.GetEventFrag (136) == 0) {
					
							Event.SetStart (136);
					
						} else {
							Event.ModeReset ();
							int event_id = Save.data.p_girls_type * 13 + 1;
							Event.ResetEventFrag (event_id);
							Event.SetStart (event_id);
					
					
						}
					}
				}
				
				

				// tresuredata holds pairs of item id and floor, scanned from pair jump_floar-1.
				// With jump_floar 1, pairs (3,2) and (6,4) and layer 3, the first gives a stone
				// and the second is skipped because floor 4 is above 3.
				if (Battle.CheckNowLayer () > 0) {

					ArrayList tresuredata = UI.GetTresureDataNowChara ();
					int itemget = 0;
					int itemgetfloar = 0;
					UnityEngine.Debug.Log ("Clear " + Save.data.p_girls_type + "/layer " + Battle.CheckNowLayer () + "/tre" + tresuredata.Count / 2);
					for (int l = Save.data.jump_floar - 1; l < tresuredata.Count / 2; l++) {
						itemget = (int)tresuredata [l * 2];
						itemgetfloar = (int)tresuredata [l * 2 + 1];
						UnityEngine.Debug.Log ("+item id" + itemget + "/check" + itemgetfloar + "/last" + Battle.CheckNowLayer());
						
						// Item 1 adds the clear girl only on the exact floor reached, not on lower
						// floors.
						if (Cal.data.CheckNewGirl(Save.data.clear_chara_add) && itemgetfloar == Battle.CheckNowLayer() && itemget == 1) {
					
							Cal.data.SetGirlAdd(Save.data.clear_chara_add);
							UnityEngine.Debug.Log ("+chara "+Save.data.clear_chara_add + "/" + itemgetfloar);
						} 
						if (Battle.CheckNowLayer() >= itemgetfloar) {
							if (itemget == 3) {
								// Each stone also lowers stone_over while it is positive and marks
								// row l of this girl's treasure column, so the town reconciliation
								// above sees it as collected.
								Save.data.stone_stock++;
								if(Save.data.stone_over>0){
									Save.data.stone_over--;
								}
								Save.data.tresure_data [l * Save.data.tresure_data_wide + Save.data.p_girls_type] = 1;
								Save.data.TresureDataSave = 1;
								Save.data.PlayerDataSave = 1;
								UnityEngine.Debug.Log ("stoneUpper " + itemgetfloar+"/"+Save.data.stone_stock);
							}
							if (itemget == 4) {
						
							}
							if (itemget >= 5 && itemget <= 10) {
						
								Cal.data.AddStoneShuffle (itemgetfloar, Save.data.clearT_data);
							}
						}
					}
					Battle.ResetNowLayerChange ();
				}
				
			} else {
				// WaitSystem runs only on town frames that did no arrival processing.
				WaitSystem ();
			}
			
			
		} else {
			World.CameraTurnAnime ();
			World.SetCameraY (UIGirl.GetBodyRate ());
			
			World.MapAnime (UI.CheckDamageAnime () || Battle.GetAttackOn (), Cal.data.GetCritical (), Battle.GetTresureAnime ());
			
			UI.CheckAction ();
			
			UI.ViewAnime ();
			World.SetTresurePos ();
			
			UI.SetCompass (World.GetCompassDir (), World.GetCompassRenge (), World.GetCompassNext (), 0);
			
			
			
			if (Battle.CheckAction ("Dungeon")) {
				// The enemy moves only on frames where Battle.CheckAction reports a dungeon
				// action.
				World.CheckEnemyMove (World.FieldEnemy, World.EnemyGirl);

			
				EnemyGirl.SetGirlDataNow (false, true);
				EnemyGirl.ModelAnime (false);
				
			}
			
			Event.SetDungeonBgm (World.GetLongPos (Save.data.enemy_f_to_x, Save.data.enemy_f_to_y));
			
			Battle.LVUp ();
			
			UIGirl.SetGirlDataNow (false, true);
			UIGirl.ModelAnime (false);
			UIGirl2.View (false, false);
			// A nonzero CheckLayer requests a floor change: past clear_layer the run ends in town
			// with bgm_event_id 7, otherwise ChangeDungeon builds that floor and sets next_layer.
			if (Battle.CheckLayer () != 0) {
				if (Battle.CheckLayer () > Save.data.clear_layer) {
					Save.data.bgm_event_id = 7;
					SetLocation ("Town", false);
					UnityEngine.Debug.Log ("end");
				} else {
					UnityEngine.Debug.Log ("NextLayer");
					ChangeDungeon (Battle.CheckLayer (), false);
				}
			}
			
			if (next_layer) {
				next_layer = false;
				Event.ModeReset ();
				// Floor intro event is p_girls_type*13, for example 26 for type 2.
				int event_id = Save.data.p_girls_type * 13;
				Event.ResetEventFrag (event_id);
				Event.SetStart (event_id);
			} else {
				WaitSystem ();
			}
		
		}
		// Runs after every branch, including the save-pending one.
		Bgm.data.Loop ();



		DebugMenu.data.SetDebugText2 ("stock " + Save.data.stone_stock + "/over " + Save.data.stone_over);
	}
	
	/// <summary>
	/// Shows the loading screen and switches World's mode before the location setup; any string
	/// other than "Town" or "Dungeon" does only those two steps.
	/// </summary>
	void SetLocation (string location, bool load_mode) {
		UI.SetLoadingBlack (true);
		World.ChangeMode (location);
		
		if (location == "Town") {
			ChangeTown ();
		} else if (location == "Dungeon") {
			if (load_mode) {
				UnityEngine.Debug.Log ("Load layer " + Save.data.player_f_layer);
				// Load mode resumes the saved floor; a new run starts at jump_floar.
				ChangeDungeon (Save.data.player_f_layer, true);
			} else {
				UnityEngine.Debug.Log ("NewLayer" + Save.data.jump_floar);
				ChangeDungeon (Save.data.jump_floar, false);
			}
		}
	}
	
	/// <summary>
	/// An id of -1 does nothing. Floor ids count from 1 while DungeonMake indices count from 0, so
	/// floor 3 reads index 2. In town, the chosen girl becomes the player at max level. The enemy
	/// type is 9 or 0 depending on event 135's flag.
	/// </summary>
	void ChangeDungeon (int f_id, bool load_mode) {
		if (f_id != -1) {
			if (World.GetFieldMode ("Town")) {
				Save.data.p_girls_type = Save.data.e_girls_type;
				Save.data.p_girls_job = Save.data.e_girls_job;
				Save.data.player_lv = Save.data.player_lvmax;
			}
			UnityEngine.Debug.Log ("Dungeon " + Save.data.p_girls_type + "/" + Save.data.p_girls_type_pre + "/" + Save.data.e_girls_type +
				"/" + f_id + "/");
			
			Save.data.PlayerDataSave = 1;
			Save.data.QuickDataSave = 1;
			if (Event.GetEventFrag (135) == 0) {
				Save.data.e_girls_type = 9;
			} else {
				Save.data.e_girls_type = 0;
			}
			Save.data.e_girls_job = 5;
			Save.data.enemy_ap = 0;
			
			Save.data.player_f_layer = f_id;
			
			UnityEngine.Debug.Log ("Set layer " + Save.data.player_f_layer);
			
			// field_HP -1 is written for every floor, loaded or new.
			Save.data.field_HP = -1;
			
			if (load_mode) {
				// Load mode takes the saved tower map and restores actions, items, positions and
				// rotation instead of generating a floor.
				DungeonData = Save.data.tower_data;
				DungeonDataWide = DungeonMake.GetMapWideOnLoad (Save.data.player_f_layer - 1);
				DungeonMake.SetUpMap (DungeonData, Save.data.player_f_layer - 1, DungeonDataWide);
				DungeonMake.SetEnemyVisualOnLoad (Save.data.player_f_layer - 1);
				DungeonMake.SetRarity (Save.data.player_f_layer - 1);
				World.SetData (DungeonData, DungeonDataWide, DungeonMake.GetMonsterVisual (), false, true);
				Cal.data.ResumeAct ();
				Cal.data.ResumeGetItem ();
				World.SetMakeId (World.GetMapIdPos (Save.data.save_f_x, Save.data.save_f_y), 1);
				World.ResetCharaId ();
				Battle.SetLayer ();
				
				World.SetEnemyPos (Save.data.enemy_f_x, Save.data.enemy_f_y, World.FieldEnemy, World.EnemyGirl);
				
				World.SetPlayerPos (Save.data.player_f_x, Save.data.player_f_y);
				
				World.SetPlayerRot (Save.data.player_f_rot);
				
				Save.data.bgm_id = DungeonMake.GetBGMOnLoad ();
				
				Save.data.clear_event = DungeonMake.GetClearEvent ();
				
				Save.data.clear_chara_add = DungeonMake.GetClearGirl ();
				
			} else {
				// A new floor clears the per-floor counters, refills AP and builds a fresh map for
				// this girl type.
				Save.data.tresure_cristal = 0;
				Save.data.tresure_box = 0;
				Save.data.player_ap = Save.data.player_apmax;
				Save.data.player_open_num = 0;
				Save.data.ActDataId = 0;
				Save.data.ResetActData ();
				Save.data.DeleteLifeData ();
				
				DungeonData = DungeonMake.Make (Save.data.player_f_layer - 1, Save.data.p_girls_type);
				DungeonDataWide = DungeonMake.GetMapDataWide ();
				World.SetData (DungeonData, DungeonDataWide, DungeonMake.GetMonsterVisual (), false, false);
				World.ResetCharaId ();
				DungeonMake.SetEnemyLV ();
				DungeonMake.SetBoss ();
				Battle.ResetLayerChange ();
				World.SetMakeId (World.GetMapIdPos (Save.data.save_f_x, Save.data.save_f_y), 1);
				World.SaveMapDataLife ();

				// Only the first floor of a run resets the level to 1 and rolls the clear treasure
				// table.
				if (Save.data.player_f_layer == Save.data.jump_floar) {
					
					Battle.SetLV (1);
					
					Save.data.clearT_data = DungeonMake.SetClearTresure (Save.data.clear_layer, Save.data.p_girls_type);
					Save.data.ClearTDataSave = 1;
					
				}
				
				World.SetEnemyPos (Save.data.enemy_f_x, Save.data.enemy_f_y, World.FieldEnemy, World.EnemyGirl);
				
				World.SetPlayerPos (Save.data.save_f_x, Save.data.save_f_y);
				
				// The new map is stored in the save so a later load can restore it with load mode.
				Save.data.tower_data = DungeonData;
				Save.data.tower_data_wide = DungeonDataWide;
				Save.data.TowerDataSave = 1;
				
				Save.data.GetDataSave = 1;
				
				// Stamps the current minute, which WaitSystem measures idle time from.
				Save.data.time_stamp = Time.data.DateTimeMinute ();
				Save.data.AddQDataSave = 1;
			
			}
			UI.MiniMapView (true);
			UI.StatusTownView (true);
			UI.StatusView (true);
			
			UI.GacyaView (false);
			
			// Each girl model gets the table again before SetGirlDataNow, and the enemy is
			// switched to dungeon mode with its start action.
			UIGirl.SetGirlData (GirlData, GirlDataWide);
			UIGirl.View (true, true);
			UIGirl.SetGirlDataNow (true, true);
			
			UIGirl2.SetGirlData (GirlData, GirlDataWide);
			UIGirl2.View (true, true);
			UIGirl2.SetGirlDataNow (true, true);
			
			EnemyGirl.SetGirlData (GirlData, GirlDataWide);
			EnemyGirl.View (true, true);
			EnemyGirl.SetGirlDataNow (true, true);
			EnemyGirl.SetAction ("Devil", "DevilStart");
			EnemyGirl.SetEnemyDungeonMode (true);
			
			next_layer = true;
			
			World.View (false);
			DungeonMake.GetClearTData (Save.data.player_f_layer, Save.data.clearT_data);
			
			UI.ResetActionBtn ();
			
		}
		
	}
	
	/// <summary>
	/// Resets per-run counters, sets floor 0, loads the town map and places the player. Once event
	/// 136's flag is nonzero, the spot comes from girls_posset: type 2 reads entries 6 to 8, giving
	/// (6,2) facing 90; before that it is (3,6) facing 270.
	/// </summary>
	void ChangeTown () {
		Save.data.PlayerDataSave = 1;
		
		Save.data.player_map_id = 0;
		Save.data.tresure_cristal = 0;
		Save.data.t_cristal_max = 0;
		Save.data.tresure_box = 0;
		Save.data.t_box_max = 0;
		Save.data.enemy_ap = Save.data.enemy_apmax;
		Save.data.restert_counter = 3;
		
		Save.data.player_mp = 0;
		Save.data.player_open_num = 0;
		
		Save.data.player_f_layer = 0;
		
		DungeonData = TownData;
		DungeonDataWide = TownDataWide;
		World.SetData (DungeonData, DungeonDataWide, 0, true, false);
		Battle.ResetLayerChange ();
		
		
		if (Event.GetEventFrag (136) != 0) {
			Save.data.save_f_x = girls_posset [Save.data.p_girls_type * 3];
			Save.data.save_f_y = girls_posset [Save.data.p_girls_type * 3 + 1];
			World.SetPlayerRot (girls_posset [Save.data.p_girls_type * 3 + 2]);
			World.SetPlayerPos (Save.data.save_f_x, Save.data.save_f_y);
		} else {
			Save.data.save_f_x = 3;
			Save.data.save_f_y = 6;
			World.SetPlayerRot (270);
			World.SetPlayerPos (Save.data.save_f_x, Save.data.save_f_y);
		}
		
		UI.MiniMapView (false);
		UI.StatusTownView (false);
		UI.SetHpBar (false, 0, 0, 0);
		UI.GacyaView (false);
		
		UIGirl.SetGirlData (GirlData, GirlDataWide);
		// In town the main girl model is hidden, while the second girl and the enemy stay visible,
		// with the enemy out of dungeon mode.
		UIGirl.View (false, false);
		UIGirl.SetGirlDataNow (true, true);
		
		UIGirl2.SetGirlData (GirlData, GirlDataWide);
		UIGirl2.View (true, true);
		UIGirl2.SetGirlDataNow (true, true);
			
		
		EnemyGirl.SetGirlData (GirlData, GirlDataWide);
		EnemyGirl.View (true, true);
		EnemyGirl.SetGirlDataNow (true, true);
		
		EnemyGirl.SetAction ("Clear", "Wait");
		
		EnemyGirl.SetEnemyDungeonMode (false);
		
		Battle.SetLV (Cal.data.GetLVMax ());
		
		// Raised last so the next town frame of Update runs the arrival processing.
		town_layer = true;
		
		World.SetupChara ();
		World.View (false);
	}
	
	/// <summary>
	/// Once 10 minutes have passed since time_stamp, the first call starts a wait event:
	/// p_girls_type*2+151 in town or one higher in a dungeon. A later call grants the reward and
	/// resets the flag; until 10 minutes pass, SaveTime(2) runs each time.
	/// </summary>
	void WaitSystem () {
		if (Save.data.time_stamp + 10 <= Time.data.DateTimeMinute ()) {
			int event_id = 0;
			if (wait_demo_end) {
				// One reward step per 10 idle minutes, capped at 10: 37 minutes give 3.
				int i = Mathf.FloorToInt ((Time.data.DateTimeMinute () - Save.data.time_stamp) / 10);
				int opennum = 0;
				
				i = i > 10 ? 10 : i;

				UnityEngine.Debug.Log ("Over " + (Time.data.DateTimeMinute () - Save.data.time_stamp) + "Minutes");
				if (World.GetFieldMode ("Town")) {
					// The weekday index is shifted back one and wrapped, so WeekTime 0 gives 6.
					UI.GetSellZokusei ((Time.data.WeekTime () + 6) % 7, i);
					UnityEngine.Debug.Log ("Wait item " + i + "[" + (Time.data.WeekTime () + 6) % 7 + "]");
				} else {
					DungeonMake.SetMapCloseId ();
					for (int l = 0; l < i; l++) {
						// Each step tries one random open; only positive results are marked on the
						// map and registered as new area.
						opennum = DungeonMake.SkillRandomOpen ();
						if (opennum > 0) {
							World.SetMakeId (opennum, 1);
							Cal.data.NewAreaMapId (opennum);
							UnityEngine.Debug.Log ("Wait Dundgeon " + opennum);
						}
					}
				}
				
				Cal.data.SaveTime (0);
				wait_demo_end = false;
			} else {
				wait_demo_end = true;
				if (World.GetFieldMode ("Town")) {
					event_id = Save.data.p_girls_type * 2 + 151;
				} else {
					event_id = Save.data.p_girls_type * 2 + 1 + 151;
				}
				Event.ResetEventFrag (event_id);
				Event.SetStart (event_id);
			}
		} else {
			Cal.data.SaveTime (2);
		}
	 
	}
	
	void DataMake () {
		
		
		// The save must load before the experience fields below are derived from it.
		Save.data.LoadData (path);
		
		
		Save.data.player_exp_pre = Save.data.player_exp;
		Save.data.player_exp_next = Cal.data.GetEXP (Save.data.player_lv);
		Save.data.player_exp_view = Save.data.player_exp * 100;
		
		GirlData = GetComponent<TextLoad> ().Load ("GirlData");
		GirlDataWide = GetComponent<TextLoad> ().LoadWide ();
		
		TownData = GetComponent<TextLoad> ().Load ("TownData");
		TownDataWide = GetComponent<TextLoad> ().LoadWide ();
		
		Event.SetList (GetComponent<TextLoad> ().Load ("TextData"), GetComponent<TextLoad> ().LoadWide ());
		Event.SetMapEvent (GetComponent<TextLoad> ().Load ("MapEventData"), GetComponent<TextLoad> ().LoadWide ());
		
		DungeonMake.SetSetUpData (GetComponent<TextLoad> ().Load ("MapData"), GetComponent<TextLoad> ().LoadWide (), GetComponent<TextLoad> ().Load ("TypeData"), GetComponent<TextLoad> ().LoadWide (), GetComponent<TextLoad> ().Load ("TresureData"), GetComponent<TextLoad> ().LoadWide (), GetComponent<TextLoad> ().Load ("TutorialData"), GetComponent<TextLoad> ().LoadWide (), GetComponent<TextLoad> ().Load ("PictureData"), GetComponent<TextLoad> ().LoadWide ());
		UI.SetTresureData (GetComponent<TextLoad> ().Load ("TresureData"), GetComponent<TextLoad> ().LoadWide ());
		
		UI.MakePicture (8, 10, GetComponent<TextLoad> ().Load ("PictureData"), GetComponent<TextLoad> ().LoadWide ());
		
	}
}
