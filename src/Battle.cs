/*
 * Runs the player's exploration and combat as a state machine advanced one step per CheckAction
 * call. The `mode` argument turns off encounters, pickups and attacks when it is "Town". Input
 * from UI's main buttons becomes turns, steps and attacks on World. An encounter is announced by
 * BattleStartPre, and BattleStart then turns the player to face it. Hits are applied through
 * Damage, and LVUp pays rewards once the target's field_HP reaches zero. Private flags and
 * counters shared by all these methods carry the state between calls, and most actions set wait_ok
 * so that a tap is needed before the next one.
 */
using UnityEngine;
using System.Collections;

public class Battle : MonoBehaviour {
	public World World;
	public UI UI;
	public Girl UIGirl;
	public Girl EnemyGirl;
	public TalkEvent Event;
    public DungeonMake DungeonMake;

    /// <summary>
    /// Set when a step starts. The next blocked walk_loop only clears it, so a held button that
    /// walks into a wall does not immediately interact or attack.
    /// </summary>
    private bool move_on;
	/// <summary>
	/// Set by almost every action. While set, the one-shot enemy check at the turn/move-end block
	/// is held back, until a tap with the turn and move ended clears it and resets the girl to
	/// WaitReset.
	/// </summary>
	private bool wait_ok;
	private bool attack_on;
	private bool battle_end;
	private bool attack_mode;
    private bool lvup_get;
	private bool walk_loop;
	private bool battle_stop;
	/// <summary>
	/// Arms a single enemy check after movement settles; each step re-arms it and the check itself
	/// clears it.
	/// </summary>
	private bool enemy_on = true;
	private bool enemy_battle;
	/// <summary>
	/// Countdown from walk_item_get_wait to a one-off pickup check. It fires when it reaches 0,
	/// then sits at -1 (idle) until re-armed.
	/// </summary>
	private int battle_drop;
	private int attack_next;
	/// <summary>
	/// -1 means no attack sequence is running; only then is button input read. Otherwise it is the
	/// number of hits in the current sequence.
	/// </summary>
	private int attack_next_max = -1;
	private int attack_time;
	private int attack_time_next;
	private int add_speed = 1;
	private int tap_time;
    /// <summary>
    /// Number of LVUp calls to wait, once the experience view is full, before the level actually
    /// increments.
    /// </summary>
    private int LVUpWait = 5;
	private int info_wait;
	/// <summary>
	/// -1 when idle; set to 15 on pickup and counted down, with the reward granted when it reaches
	/// 0.
	/// </summary>
	private int GetTresure = -1;
	private int next_f_layer;
	private int last_f_layer;
    private int battle_turn_rot;
    private int gameover_timer;
    /// <summary>
    /// Value info_wait starts from in BattleStartPre; BattleStart counts it down only while the
    /// girl is in Wait.
    /// </summary>
    private int encount_wait = 10;

    /// <summary>
    /// Returns false while the Happy action is playing or a treasure reward is still counting down,
    /// and true otherwise.
    /// </summary>
    public bool CheckAction(string mode){
        bool r = true;

        // Arrival bookkeeping, gated on World.MoveAnime(): fix the position, arm the pickup
        // countdown, check for an event, and record a new area.
        if (World.MoveAnime ()) {
            World.MoveFix(true);

			Cal.data.SaveTime(1);

            // Armed here and decremented later in this same call. With a wait of 3 it goes 2, 1, 0
            // over three calls, and the pickup fires on the fourth call, counting the arrival
            // call.
            battle_drop = Save.data.walk_item_get_wait;

            if (mode != "Town"){
			    if (World.AppearEvent(false)){
				    BattleStartPre();
			    }
            }

            if (mode != "Town"){
                if (World.AddExp()){
                    // A new area is recorded only when experience was added and the player is not
                    // standing on the saved position.
                    if (Save.data.player_f_x != Save.data.save_f_x ||
                        Save.data.player_f_y != Save.data.save_f_y ){
				        Cal.data.NewArea();
                    }
			    }
            }

            Save.data.QuickDataSave = 1;
		}
		
        if (battle_drop > 0){
		    battle_drop--;
        }else if (battle_drop == 0){
            battle_drop = -1;

            // Bubble ids 95, 92 and 90 are left alone; any other id except -1 triggers a pickup.
            if ( World.GetFukidashiId()==95 ||
                 World.GetFukidashiId()==92 ||
                 World.GetFukidashiId()==90){
                
            }else if (World.GetFukidashiId() != -1){
                Save.data.tresure_get_id = World.GetTresureIDNow();
                Save.data.tresure_event_id = Event.GetMapEventId();

                // Lowers the music for 30 Bgm.Loop ticks, then EventEnd restores it.
                Bgm.data.EventShort(30);
                GetTresure = 15;

                // Removes the bubble at the current map id, so the same pickup is not triggered
                // again.
                World.SetFukidashiDelete(World.GetMapIdNow(),1);
            }
        }
        
        // While an encounter intro is pending, BattleStart runs instead of all input handling.
        if (info_wait != 0){
            BattleStart();
        }else if (World.CheckTurnEnd() && World.CheckMoveEnd()){
	        // Runs once per step and only after wait_ok was cleared. A new event appearance or
	        // enemies already present both start the encounter, and either one sets enemy_battle
	        // so that LVUp's drop roll applies.
	        if (enemy_on && !wait_ok){
		        enemy_on = false;
                if (mode != "Town"){
		        if (World.AppearEvent(true)){
			        BattleStartPre();
			        enemy_battle = true;
                    Debug.Log("battle_appear");
                }else if (World.GetEnemyNum() > 0){
			        BattleStartPre();
			        enemy_battle = true;
                    Debug.Log("battle_restart");
                }
	        }
            }

            if (UIGirl.CheckAction("Happy")){
                r = false;
            }else if (GetTresure >= 0){
                r = false;
            }else if (attack_next_max == -1){
            // Turning is only allowed when no enemies are present.
            if (UI.GetMainBtn("right")) {
			    if (World.GetEnemyNum() == 0) {
				    TurnAction(true);
				    SE.data.Play(2);
			    }
		    } else if (UI.GetMainBtn("left")) {
			    if (World.GetEnemyNum() == 0) {
				    TurnAction(false);
				    SE.data.Play(2);
			    }
		    } else if (UI.GetMainBtn("right_slide")) {
			    if (World.GetEnemyNum() > 0) { } 
			    else if (UIGirl.CheckAction("Attack")) {
				    attack_mode = false;
				    attack_on = false;
			    } else {
				    if (World.SlideCol(true, true)) {
				    } else {
					    if (World.CheckMoveEndOnce ()) {
                            if (mode != "Town"){
						    if (World.AppearEvent(false)){
							    BattleStartPre ();
						    }
                    }
					    } else {
						    tap_time = 0;
						    World.PlayerSlide (true);
						    UIGirl.SetAction ("Walk", "WalkRight");
						    SE.data.Play (1);
						    Cal.data.Action (Save.data.cost_move);
						    wait_ok = true;
						    UI.SetHpBar (false, 0, 0, 0);
						    enemy_on = true;
						    attack_mode = false;
						    attack_on = false;
						    lvup_get = false;
						    battle_stop = false;
						    UI.SetPreBattleView (false, 0);
					    }
				    }
			    }
		    } else if (UI.GetMainBtn("left_slide")) {
			    if (World.GetEnemyNum() > 0) { } 
			    else if (UIGirl.CheckAction("Attack")) {
				    attack_mode = false;
				    attack_on = false;
			    } else {
				    if (World.SlideCol(false, true)) {
				    } else {
					    if (World.CheckMoveEndOnce ()) {
                            if (mode != "Town"){
						    if (World.AppearEvent(false)){
							    BattleStartPre ();
						    }
                    }
					    } else {
						    tap_time = 0;
						    World.PlayerSlide (false);
						    UIGirl.SetAction ("Walk", "WalkLeft");
						    SE.data.Play (1);
						    Cal.data.Action (Save.data.cost_move);
						    wait_ok = true;
						    UI.SetHpBar (false, 0, 0, 0);
						    enemy_on = true;
						    attack_mode = false;
						    attack_on = false;
						    lvup_get = false;
						    battle_stop = false;
						    UI.SetPreBattleView (false, 0);
					    }
				    }
			    }
		    } else if(UI.GetMainBtn("center_slide_upper")) {
			    // Forward step. Unlike the slides, collision is tested before the enemy count.
			    tap_time = 0;
			    if (World.FrontCol (true)) {
			    } else if (World.CheckMoveEndOnce ()) {
                    if (mode != "Town"){
				    if (World.AppearEvent (false)) {
					    BattleStartPre ();
				    }
                }
			    } else {
				    if (World.GetEnemyNum () > 0) { } 
				    else {
					    World.PlayerMove (true);
					    UIGirl.SetAction ("Walk", "WalkLoop");
					    SE.data.Play (1);
					    Cal.data.Action (Save.data.cost_move);
					    wait_ok = true;
					    UI.SetHpBar (false, 0, 0, 0);
					    move_on = true;
					    enemy_on = true;
					    attack_mode = false;
					    attack_on = false;
					    battle_stop = false;
					    UI.SetPreBattleView (false, 0);
				    }
			    }
		    } else if (UI.GetMainBtn("center_slide_under")) {
			    tap_time = 0;
			    if (World.BackCol (true)) {
			    } else if (World.CheckMoveEndOnce ()) {
                    if (mode != "Town"){
				    if (World.AppearEvent (false)) {
					    BattleStartPre ();
				    }
                }
			    } else {
				    if (World.GetEnemyNum () > 0) { } 
				    else {
					    World.PlayerMove (false);
					    UIGirl.SetAction ("Walk", "WalkBack");
					    SE.data.Play (1);
					    Cal.data.Action (Save.data.cost_move);
					    wait_ok = true;
					    UI.SetHpBar (false, 0, 0, 0);
					    move_on = true;
					    enemy_on = true;
					    attack_mode = false;
					    attack_on = false;
					    battle_stop = false;
					    UI.SetPreBattleView (false, 0);
				    }
			    }
		    } else if (UI.GetMainBtn("center_off")) {
			    // Releasing the centre button requests a walk_loop action.
			    walk_loop = true;
			    tap_time = 0;
		    } else if (UI.GetMainBtn("center_on")) {
			    // Holding the centre button counts consecutive calls. From the 21st call (tap_time
			    // 21 > 20) walk_loop is requested on every call, so the player keeps walking.
			    tap_time++;
			    if (tap_time > 20) {
				    walk_loop = true;
			    }
		    } else {
			    // Any other input state clears move_on, so the next blocked walk interacts instead
			    // of being swallowed.
			    move_on = false;
			    tap_time = 0;
		    }
            }

		    if (walk_loop) {
			    walk_loop = false;
			    // Blocked ahead: the first block after a step only consumes move_on. Later ones
			    // dispatch on the front bubble's action string, and any unnamed action starts an
			    // attack on the blocking object. Not blocked: take one forward step when there are
			    // no enemies and no auto-attack is pending.
			    if (World.FrontCol (true)) {
				    if (move_on) {
					    move_on = false;
				    } else {
					    if (World.FrontCol (false)) {
						    if (World.GetFukidashiAction () == "end_wall") {
						    } else if (World.GetFukidashiAction () == "search") {
                                Debug.Log("GetPicture "+World.GetWallPictureFront());
                                DungeonMake.SavePictureData();
						    } else if (World.GetFukidashiAction () == "gate_up") {
							    if (mode != "Town") {
								    // The floor change is allowed only when the crystal count
								    // equals its maximum. next_f_layer and last_f_layer are then
								    // read from outside through CheckLayer and CheckNowLayer.
								    if (Save.data.t_cristal_max == Save.data.tresure_cristal){

                                        next_f_layer = Save.data.player_f_layer + 1;
                                        last_f_layer = Save.data.player_f_layer;

                                        Save.data.money += Cal.data.GetNextFloorGold();
                                        Save.data.QuickDataSave = 1;
                                    }
							    }
						    } else if (World.GetFukidashiAction () == "gate_down") {
						    } else if (World.GetFukidashiAction () == "return_world") {
							    if (Event.GetEventFrag(134) == 1) {
								    Event.SetStart(135);
								    Cal.data.SetGirlAdd(5);
							    }
						    } else if (World.GetFukidashiAction () == "girls_talk") {
                                UI.MenuView(true);
                                if (Save.data.e_girls_type != Save.data.stop_type){
                                    UI.SetTowerIn();
                                }
						    } else {
						        if (mode != "Town"){
						            if (UIGirl.CheckAction("Wait")) {
							            attack_on = true;
							            World.ResetMoveSpeed ();
							            attack_next = 1;
                                        // A true GetCriNext makes a three-hit chain; otherwise a
                                        // single hit.
                                        attack_next_max = Cal.data.GetCriNext()?3:1;
						            }
                                }
						    }
					    }
				    }
			    } else {
				    if (World.GetEnemyNum () > 0) { } 
				    else {
					    if (!attack_mode) {
						    World.PlayerMove (true);
						    UIGirl.SetAction ("Walk", "WalkOnce");
						    SE.data.Play (1);
						    Cal.data.Action (Save.data.cost_move);
						    wait_ok = true;
						    UI.SetHpBar (false, 0, 0, 0);
						    move_on = true;
						    enemy_on = true;
						    attack_mode = false;
						    attack_on = false;
						    lvup_get = false;
						    battle_stop = false;
						    UI.SetPreBattleView (false, 0);
					    }
				    }
			    }
		    }

		    // Starts the attack animation. The hit itself is applied further down, once
		    // World.CheckActionStart reports it.
		    if (attack_on && UIGirl.CheckAction("Wait")) {
			    World.PlayerAttack ();
			    UIGirl.SetAction ("Attack", "Attack");
		    } else if (attack_mode && !attack_on && !UI.GetActionNow("center_on")) {
			    if (attack_time >= 0){
                    if (World.GetEnemyNum () > 0) {
				        attack_time -= Save.data.player_speed;
			        }
		        }else {
			        attack_on = true;
			        attack_next = 1;
                    attack_next_max = 1;
		        }
		    }

            // After a battle has been closed, attacks are suppressed and a tap is required.
            if (battle_stop){
                attack_on = false;
				wait_ok = true;
			}

            if (attack_on && World.CheckActionStart () && UIGirl.CheckAction("Attack")) {
			    // On the first hit of a new target, field_HP is filled to the target's life
			    // maximum.
			    if (!attack_mode){
                    Save.data.field_HP = World.GetLifeMax();
                    Cal.data.CheckJobType(World.GetJobType());
                }

                // Costs differ for hitting a monster versus breaking a non-monster object.
                if (World.CheckMonster() != -1){
                    Cal.data.Action (Save.data.cost_attack);
                }else{
                    Cal.data.Action (Save.data.cost_break);
                }

                Damage(World.CheckMonster() != -1);
                attack_on = false;

                // More hits remain: wait before the next one. Otherwise max is set to 1, so the
                // block below sees attack_next == attack_next_max and finishes.
                if (attack_next < attack_next_max){
                    attack_time_next = 5;
                }else{
                      attack_next_max = 1;
                }            
            }
            
            // Follow-up hits: attack_time_next goes 5 down to -1 over six calls, and the seventh
            // call applies the next hit. A three-hit chain therefore lands hits seven calls apart.
            if (!attack_on && attack_next_max!=-1) {
                if (attack_next != attack_next_max) {
                    if (attack_time_next >= 0){
                        attack_time_next--;
                    }else{
                        attack_next++;
                        attack_time_next = 5;
                        Damage(World.CheckMonster() != -1);
                    }
                } else {
                    // Ends the sequence: battle_end lets LVUp check for a kill, attack_mode with
                    // attack_time 1000 arms the auto-attack, and -1 re-enables input.
                    wait_ok = true;
                    move_on = false;
                    battle_end = true;
                    attack_mode = true;
                    attack_time = 1000;
                    attack_next_max = -1;
                }
            }
            
            World.MoveEndOnceOFF();
        }
        
        // A tap once everything has settled clears wait_ok and shows the preview of what is in
        // front. A tap during the Attack animation re-arms wait_ok instead.
        if (World.CheckTurnEnd() && World.CheckMoveEnd() &&
            UI.GetTapNow(string.Empty)){
            if (wait_ok) {
                wait_ok = false;
                UIGirl.SetAction ("Clear","WaitReset");
                World.ResetMoveSpeed ();
                UI.SetPreBattleView (World.FrontCol (false), World.GetEnemyLVFront ());

            } else if (UIGirl.CheckAnimeNow("Attack")){
                wait_ok = true;
            } 
        } 
        
        if (GetTresure >= 0){
            // The reward is granted when the countdown reaches 0, and the treasure view is
            // refreshed first.
            if (GetTresure == 0){
                World.View (false);
                GetTresure = -1;

                // get_data is a flat list in groups of three: the first entry of a group is
                // compared with the current map id, and the third is set to 1 here.
                for (int s=0;s<Save.data.get_data.Count/3;s++){
                    if ((int)Save.data.get_data[s*3]==World.GetMapIdNow()){
                        Debug.Log("get"+(int)Save.data.get_data[s*3+2]);
                        Save.data.get_data[s*3+2] = 1;
                        Save.data.GetDataSave = 1;
                        Save.data.PlayerDataSave = 1;
                    }
                }

                // The reward type comes from tresure_get_id, captured when the pickup started.
                // Type 0 uses the map's item data; a negative first value gives gold instead of a
                // stone.
                if (Save.data.tresure_get_id == 0){

                    System.Collections.ArrayList ary = DungeonMake.GetItemData(World.GetMapIdNow());

                    int par = (int)ary[0];
                    float base_par = (int)ary[1]/1000f;
                            // The ratio is cubed, e.g. a raw 500 gives 0.5 and then 0.125.
                            base_par = base_par*base_par*base_par;
                    int base_per = (int)ary[2];

                    Debug.Log(ary[0]+","+base_par+","+ary[2]);

                    if (par >= 0){
                        UI.GetStone(Cal.data.SetStoneItemOneQuick(par,base_par, base_per,
                                Save.data.trsure_per_rare,Save.data.trsure_n,Save.data.trsure_n_low,Save.data.trsure_n_high,Save.data.trsure_r,Save.data.trsure_r_low,Save.data.trsure_r_high)
                                , Save.data.stone_stock <= Save.data.stone_get_num);
                    }else{
                        UI.GetGold();
                    }
                }else if (Save.data.tresure_get_id == 1){
                    UI.GetItem (1);
                } else if (Save.data.tresure_get_id == 2) {
                    // Type 2 replays the event attached to the pickup: its flag is reset before it
                    // is started again.
                    if (Save.data.tresure_event_id > 0){
                        Event.ResetEventFrag(Save.data.tresure_event_id);
						Event.SetStart (Save.data.tresure_event_id);
                    }
                    
                } else if (Save.data.tresure_get_id == 4) {
                    UI.GetItem (0);
                } else if (Save.data.tresure_get_id == 5) {
                    UI.GetMeat ();
                } else if (Save.data.tresure_get_id == 7) {
                    UI.GetIBall ();
                } else {
                    UI.GetItem (Save.data.tresure_get_id);
                }
            } else {
                GetTresure--;
            }
        } else if (UIGirl.CheckAction("Happy")){
            UIGirl.SetAction("Clear","WaitReset");
        }   
        
        DebugMenu.data.SetDebugText3 (
            attack_on+"/"+
            World.CheckActionStart()+"/"+
            UIGirl.CheckAction("Attack")+"/"+
            World.CheckTurnEnd()+"/"+
            World.CheckMoveEnd()+"/"+
            wait_ok+"/"+
            UI.GetTapNow(string.Empty)
            );

        return r;
    }

    /// <summary>
    /// Arms the intro countdown and stores the enemy's rotation, which BattleStart turns through
    /// before combat begins.
    /// </summary>
    private void BattleStartPre () {
        info_wait = encount_wait;
        battle_turn_rot = World.GetEnemyRot ();
        
        UI.BattleView(true,World.GetEnemyNum());
        SE.data.Play(5);

        World.View (false);
    }

    /// <summary>
    /// The countdown advances only while the girl is in Wait. At zero it turns in 90-degree steps:
    /// rot &lt;= 180 turns right and subtracts 90, any larger value turns left and subtracts 270.
    /// So 180 takes two right turns, 270 one left turn. Every turn restarts a 10-call wait. At rot
    /// 0 it enters battle mode and sets attack_on.
    /// </summary>
    private void BattleStart () {
        if (UIGirl.CheckAction("Wait") && info_wait != 0) {
            info_wait--;
        }
        if (info_wait == 0) {
            if (World.CheckTurnEnd ()) {
                if (battle_turn_rot != 0) {
                    if (battle_turn_rot <= 180) {
                        TurnAction (true);
                        battle_turn_rot -= 90;
                    } else {
                        TurnAction (false);
                        battle_turn_rot -= 270;
                    }
                    info_wait = 10;
                } else {
                    UIGirl.ChangeBattleMode ();
                    World.View (false);
                    UI.SetPreBattleView (World.FrontCol (false), World.GetEnemyLVFront ());
                    attack_on = true;
                }
            }
        }
    }

    /// <summary>
    /// Turns in place and clears every attack and battle flag. wait_ok is set, so a tap is needed
    /// before the next enemy check.
    /// </summary>
    private void TurnAction(bool right) {
        tap_time = 0;
        UIGirl.SetAction("Clear","Wait");
        World.PlayerTurn (right);
        World.ResetMoveSpeed ();
        UI.SetHpBar (false, 0,0,0);
        wait_ok = true;
        attack_mode = false;
        attack_on = false;
        lvup_get = false;
        battle_stop = false;
        UI.SetPreBattleView (false, 0);

    }

    /// <summary>
    /// Does nothing after the battle was closed (battle_stop). Otherwise the current damage is
    /// worked out once to reduce HP and again for the display, and the HP bar is refreshed. A
    /// critical hit passes 4 rather than 3 to SE.data.Play.
    /// </summary>
    private void Damage (bool battle) {
        if (!battle_stop) {
            Cal.data.SetCritircal ();
            Cal.data.SetHPdel (Cal.data.GetDamageNow (battle));
            UI.SetDamage (Cal.data.GetDamageNow (battle));
            UI.SetHpBar (true, Save.data.field_HP, World.GetLifeMax (), World.GetEnemyLVFront ());

            if (Cal.data.GetCritical ()) {
                SE.data.Play (4);
            } else {
                SE.data.Play (3);
            }
        }
    }

    public bool GetAttackOn () {
        return attack_on;
    }

    public int GetTresureAnime () {
        // Goes 0 at GetTresure 15, 5 at 10, and stays 10 for any value of 5 or below, including
        // idle -1.
        return 10 - (GetTresure < 5 ? 0 : GetTresure - 5);
    }
    /// <summary>
    /// Sets the level directly, with experience restarted at 0 and attack and AP recomputed for the
    /// new level; AP is refilled to the maximum.
    /// </summary>
    public void SetLV (int lv) {
        Save.data.player_lv = lv;
        Save.data.player_exp = 0;
        Save.data.player_exp_pre = Save.data.player_exp;
        Save.data.player_exp_next = Cal.data.GetEXP(Save.data.player_lv);
        Save.data.player_exp_view = Save.data.player_exp * 100;
        Save.data.player_atk = Cal.data.GetATKALL (Save.data.player_lv);
        Save.data.player_ap = Cal.data.GetAPMax();
        Save.data.player_apmax = Cal.data.GetAPMax();
    }

    /// <summary>
    /// Animates player_exp_view, which holds experience times 100. At the maximum level the view is
    /// pinned to the next threshold. Once the view reaches the threshold it waits LVUpWait calls
    /// and then levels up. Otherwise the view climbs toward the real value by add_speed, which
    /// grows by half each call (2, 3, 5, 8).
    /// </summary>
    public void LVUp () {
        if (Save.data.player_lv == Save.data.player_lvmax) {
            Save.data.player_exp_next = Cal.data.GetEXP (Save.data.player_lv);
            Save.data.player_exp_view = Save.data.player_exp_next * 100;
        } else if (Save.data.player_exp_next * 100 <= Save.data.player_exp_view) {
            if (LVUpWait == 0) {
                Save.data.player_exp_pre = Cal.data.GetEXP (Save.data.player_lv);
                Save.data.player_exp_next = Cal.data.GetEXP (Save.data.player_lv + 1);
                Save.data.player_lv++;
                Save.data.player_atk = Cal.data.GetATKALL (Save.data.player_lv);

                // Current AP rises by the same amount as the new maximum, keeping the gap the
                // player had.
                Save.data.player_ap += Cal.data.GetAPMax() - Save.data.player_apmax;
                Save.data.player_apmax = Cal.data.GetAPMax();

                // The climb speed restarts at twice the experience gap of the new level.
                add_speed = (Cal.data.GetEXP (Save.data.player_lv + 1) - Cal.data.GetEXP (Save.data.player_lv)) * 2;
                LVUpWait = 5;
                lvup_get = true;
                
                SE.data.Play (8);
                Debug.Log (
                    (Save.data.player_exp) + "/"+
                    (Save.data.player_exp_pre) + "/"+
                    (Save.data.player_exp_next) + "/"+
                    (Save.data.player_exp_view));
                
            } else {
                LVUpWait--;
            }
        } else if (Save.data.player_exp_view < Save.data.player_exp * 100) {
            if (Save.data.player_exp_view + add_speed < Save.data.player_exp * 100) {
                Save.data.player_exp_view += add_speed;
                
            } else {
                Save.data.player_exp_view = Save.data.player_exp * 100;
            }
            add_speed = Mathf.CeilToInt (1.5f * add_speed);
        }

        // Rewards are paid only once a hit has ended with field_HP at 0 and UI.CheckHPZero agrees.
        // battle_end survives only while HP is zero; any other call clears it below.
        if (battle_end && Save.data.field_HP == 0) {
            if (UI.CheckHPZero ()) {
                if (Save.data.player_f_x == Save.data.save_f_x &&
                    Save.data.player_f_y == Save.data.save_f_y){
                    Debug.Log ("Bug Appear");
                }else if (World.SetFrontCol (-1 * World.GetLifeMax())) {
                    Cal.data.SaveAct ("Break", -1, -1, World.GetMapIdFront (), -1);
                }
                Save.data.player_exp += Cal.data.GetClearExp_Add (Cal.data.GetClearExp (World.GetEnemyLVFront ()));
                Save.data.money += Cal.data.GetClearGold (World.GetEnemyLVFront ());
                Save.data.QuickDataSave = 1;

                add_speed = (Cal.data.GetEXP (Save.data.player_lv + 1) - Cal.data.GetEXP (Save.data.player_lv)) * 2;

                battle_end = false;
                attack_mode = false;
                battle_stop = true;

                UI.SetHpBar (false, 0,0,0);
                UI.SetPreBattleView (false, 0);
                World.AppearEvent(false);
				if (World.GetEnemyNum () == 0) {
					UI.BattleView(false,0);

                    // Drops apply only to enemy battles. With drop_n_per 100, r < 600 succeeds 60%
                    // of the time and then splits evenly, giving 30% meat and 70% IBall.
                    int r = Random.Range(0,1000);
					if (enemy_battle) {
						if (r < 500 + Save.data.drop_n_per) {
                            r = Random.Range(0,1000);
                            if (r < 500){
                                UI.GetMeat();
                            }else{
							    UI.GetIBall ();
                            }
						} else {
							UI.GetIBall ();
						}
					}


					enemy_battle = false;
                    Debug.Log("battle_end");
                }else{
                    // Enemies remain, so the next encounter intro starts at once.
                    BattleStartPre();
                }
                World.SetLongMap();
            }
        } else {
            battle_end = false;
        }
    }

    public int CheckLayer () {
        return next_f_layer;
    }
    public void ResetLayerChange () {
        next_f_layer = 0;
    }
    public int CheckNowLayer () {
        return last_f_layer;
    }

    public void ResetNowLayerChange () {
        last_f_layer = 0;
    }
    /// <summary>
    /// Prepares the floor markers: no pending next floor, and the previous floor is the current one
    /// minus one.
    /// </summary>
    public void SetLayer () {
        
        next_f_layer = 0;
        last_f_layer = Save.data.player_f_layer-1;
    }
    public int GetNextFLayer () {
        return next_f_layer;
    }
    public int GetLastFLayer () {
        return last_f_layer;
    }
    /// <summary>
    /// Forces the battle closed and restores the idle state: enemies cleared, input re-enabled
    /// (attack_next_max -1), auto-attack timer reset, and a tap required.
    /// </summary>
    public void BattleEnd () {
        battle_stop = true;
        UI.SetHpBar (false, 0,0,0);
        UI.SetPreBattleView (false, 0);
        UI.BattleView(false,0);
        World.ResetEnemyNum ();
        UIGirl.SetAction("Clear","Wait");

        wait_ok = true;
        move_on = false;
        battle_end = true;
        attack_mode = false;
        walk_loop = false;
        attack_time = 1000;
        attack_next_max = -1;
        UI.ResetBtn();
    }

    /// <summary>
    /// The first call shows the game-over view and sets a 20-call fade that runs 1.0 down to 0.05.
    /// A mouse release then uses up one restart. While restarts remain, items are reset, the player
    /// returns to the saved position and AP is refilled. Returns true only once the restart count
    /// has gone negative.
    /// </summary>
    public bool GameOver () {
        if (!UI.CheckGameOver()){
            UI.GameOverView(true);
            BattleEnd();

            gameover_timer = 20;
        }
        
        if (gameover_timer>0){
            UI.AnimeGameOver(gameover_timer/20f);
            gameover_timer--;
        }else if (Input.GetMouseButtonUp(0)){
            UI.ResetBtn();

            UI.GameOverView(false);
            
            Save.data.restert_counter--;

            if (Save.data.restert_counter>=0){
                DungeonMake.ItemReset();
                
                World.SetPlayerPos(Save.data.save_f_x,Save.data.save_f_y);
                Save.data.player_ap = Save.data.player_apmax;
            }
            Save.data.QuickDataSave = 1;
            Save.data.PlayerDataSave = 1;
            Save.data.ActDataSave = 1;

        }
        return Save.data.restert_counter<0;

    }

    public bool CheckBattle () {
        return World.GetEnemyNum() > 0;
    }

    /// <summary>
    /// Applies the active girl's skill and returns whether it had any effect. Types 3, 5, 6 and 7
    /// do nothing and return false.
    /// </summary>
    public bool Skill () {
        bool r = false;
        int n = -1;

        if (Save.data.p_girls_type == 0){
            World.SetPlayerPos(Save.data.save_f_x,Save.data.save_f_y);
            Save.data.player_ap = Save.data.player_apmax;
            r = true;
        } else if (Save.data.p_girls_type == 1){
            System.Collections.ArrayList ID = DungeonMake.SkillSpot();
            
            // Each id other than -1 is marked and recorded as a new area; r is true if at least
            // one was.
            for (int i=0;i<ID.Count;i++){
                n = (int)ID[i];
                if (n != -1){
                    World.SetMakeId(n,1);
                    Cal.data.NewAreaMapId(n);

                    r = true;
                }
            }
            World.View(false);
        }else if (Save.data.p_girls_type == 2){
            System.Collections.ArrayList ID = DungeonMake.SkillLine();
            
            for (int i=0;i<ID.Count;i++){
                n = (int)ID[i];
                if (n != -1){
                    World.SetMakeId(n,1);
                    Cal.data.NewAreaMapId(n);

                    r = true;
                }
            }   
            World.View(false);
        } else if (Save.data.p_girls_type == 3){

        } else if (Save.data.p_girls_type == 4){
            n = DungeonMake.SkillBoxOpen();
            if (n != -1){
                World.SetMakeId(n,1);
                Cal.data.NewAreaMapId(n);
                
                r = true;
            }   

        } else if (Save.data.p_girls_type == 5){
        } else if (Save.data.p_girls_type == 6){
        } else if (Save.data.p_girls_type == 7){


        } else if (Save.data.p_girls_type == 8){
            if (Cal.data.HealAp()){
                SE.data.Play(7);
                r = true;
            }
        }else if (Save.data.p_girls_type == 9){
            // Moves to the cell DungeonMake.SkillCristalId returns and arms the pickup countdown,
            // so the cell's item is picked up as after a normal arrival.
            n = DungeonMake.SkillCristalId();
            
            if (n != -1){
                Debug.Log(World.GetMapIdX(n)+","+World.GetMapIdY(n));
                World.SetPlayerPos(World.GetMapIdX(n),World.GetMapIdY(n));
                World.MoveFix(false);
                battle_drop = Save.data.walk_item_get_wait;
                r = true;
            }      
        }

        return r;
    }
}
