/*
 * Runs scripted talk events from a flat table. SetList groups rows by their first column into
 * per-event lists, SetStart marks an event as run and shows its first row, and Loop moves to the
 * next row on each message click until the rows run out. GetD reads one column of the current row,
 * so event_id and loop_id must be set before SetViewData runs.
 */
using UnityEngine;
using System.Collections;

public class TalkEvent : MonoBehaviour {
	public UI UI;
	public Girl	UIGirl;
	public Girl	UIGirl2;
	public Girl UILoveGirl;
	public World World;

	/// <summary>
	/// Column offsets within a row once the id column is dropped; TALK_TEXT stays 0, so the text is
	/// the first remaining column. Names sharing an offset (3 and 5) mean different things in 2D
	/// and 3D modes.
	/// </summary>
	int EVENT_MODE = 1;
	int TALK_TARGET = 2;
	int CHARA_2DPOSE = 3;
	int CHARA_3DTYPE_JOB = 3;
	int CHARA_LV = 4;
	int CHARA_2DFACE = 5;
	int CHARA_3DACT = 5;
	int CHARA_JUMP = 6;
	int COMPS_ACT = 7;
	int CHARA2_3DTYPE_JOB = 8;
	int CHARA2_LV = 9;
	int CHARA2_3DACT = 10;
	int BGM = 11;
	int Back_2D = 12;

	System.Collections.ArrayList EventList = new System.Collections.ArrayList();
	int event_id = -1;
	int event_mode = -1;
	int loop_id;
	int list_wide;

	System.Collections.ArrayList MapEventData = new System.Collections.ArrayList();
	int MapEventDataWide;

	System.Collections.ArrayList EventNowData;

	int TALK_TEXT;

	bool replay;

	bool tittle_frag = true;

	public void SetList(System.Collections.ArrayList Data,int wide){
		System.Collections.ArrayList mini_list = new System.Collections.ArrayList();
		int checker = 0;

		// Rows must be grouped by id. Because checker starts at 0, ids 0,0,1,2 give lists 0,1,2,
		// while a table starting at id 1 first adds an empty list so event 1 still lands at index
		// 1.
		list_wide = wide-1;

		for(int x=0;x<Data.Count/wide;x++){
			if(checker != (int)Data[x*wide]){
				checker = (int)Data[x*wide];
				EventList.Add(mini_list);
				mini_list = new System.Collections.ArrayList();
			}
			for(int y=1;y<wide;y++){
				mini_list.Add(Data[x*wide+y]);
			}
		}
		EventList.Add(mini_list);
	}

	public void SetMapEvent(System.Collections.ArrayList Data,int wide){
		MapEventData = Data;
		MapEventDataWide = wide;
	}

	public void Loop(){
		if(this.UI.CheckMes()){
			SE.data.Play(0);
			loop_id++;
			if(CheckEventEnd()){
				this.event_id = -1;

				UIGirl.SetDemoMode(false,1,0,0);
				UIGirl2.SetDemoMode(false,1,0,0);

				this.UI.CompassReset();

				this.UI.MesView(false);
				this.UI.MapBackView(false);
				this.UI.TopStatusView(true);
				if(this.World.GetFieldMode("Town")){
					this.UIGirl.View(false,false);
				}else{
					this.UIGirl.View(true,true);
					this.UI.MiniMapView(true);
				}
			}else{
				this.SetViewData();
			}
		}

		//イベントが終わったら、待機モーションにする機能
		if(event_mode == 3 && UILoveGirl.CheckAction("Happy")){
			UILoveGirl.SetAction("Clear","WaitReset");
		}
	}

	public void SetDungeonBgm( float length ){
		// Lengths of 3 or less play track 2; otherwise the stored bgm_id plays.
		if(length<=3){
			Bgm.data.Play(2);
		}else{
			Bgm.data.Play(Save.data.bgm_id);
		}
	}

	public void SetTownBgm( float length ){
		Bgm.data.Play(0);
	}

	private void SetViewData(){
		// Only a change of mode reaches this block, and ModeReset forces one for the next row.
		// Mode 4 is stored without a new talk mode, fade or music choice.
		if(event_mode != GetD(EVENT_MODE)){
			if(GetD(EVENT_MODE) == 4){
				event_mode = GetD(EVENT_MODE);
			}else{
				event_mode = GetD(EVENT_MODE);
				this.UI.SetTalkMode(event_mode);

				//リプレイでなければ、フェードなど開始
				if(replay){
					replay = false;
					Save.data.bgm_event_id = GetD(BGM);
				}else{
					//ダンジョンにいる時、初めて戦闘時
					if(this.World.GetFieldMode("Dungeon")){
						this.UI.FadeStart(1,Save.data.p_girls_type);
						SE.data.Play(11);
						// Setting -1 keeps SetStart from changing the music during a battle event.
						Save.data.bgm_event_id = -1;
					}
					//タウンにいる時
					if(this.World.GetFieldMode("Town")){
						// No fade runs after LoveEpisode or LoveUp; the title fade plays once per
						// instance because tittle_frag is then cleared.
						if(!this.World.GetFieldModePre("LoveEpisode")){
							if(!this.World.GetFieldModePre("LoveUp")){
								if(this.World.GetFieldModePre("Clear")){
									this.UI.FadeStart(2,18);
								}else if(this.World.GetFieldModePre("Tittle") && tittle_frag){
									this.UI.FadeStart(0,-1);
									tittle_frag = false;
								}else{
									this.UI.FadeStart(0,19);
									SE.data.Play(11);
								}
							}
						}
						Save.data.bgm_event_id = GetD(BGM);
						Debug.Log("BGM");
					}
				}
			}
		}

		switch(event_mode){
		//2Dキャラ
		case 0:
			this.UI.Chara2DSet(GetD(CHARA_2DPOSE),GetD(CHARA_2DFACE),GetD(CHARA_JUMP),GetD(COMPS_ACT));
			this.UIGirl.View(false,false);
			break;
		//3Dキャラ
		case 1:
			this.UI.Chara2DSet(0,0,0,GetD(COMPS_ACT));
			//3Dキャラの設定
			int temp = GetD(CHARA_3DTYPE_JOB);
			int temp2 = GetD(CHARA2_3DTYPE_JOB);
			// A CHARA_LV of -1 means the player's own level; the type-job value is split into
			// hundreds and remainder, e.g. 305 gives 3 and 5.
			this.UIGirl.SetDemoMode(true,GetD(CHARA_LV)!=-1?GetD(CHARA_LV):Save.data.player_lv,Mathf.FloorToInt(temp/100),temp%100);
			this.UIGirl.SetDemoAction(GetD(CHARA_3DACT));

			// -1 in the second character column means there is no second character.
			if(temp2 != -1){
				this.UIGirl2.SetDemoMode(true,GetD(CHARA2_LV),Mathf.FloorToInt(temp2/100),temp2%100);
				this.UIGirl2.SetDemoAction(GetD(CHARA2_3DACT));
				this.UIGirl2.View(true,false);
			}else{
				this.UI.Chara2DSet(0,0,0,GetD(COMPS_ACT));
				this.UIGirl2.View(false,false);
			}
			//3Dキャラ表示
			this.UIGirl.View(true,false);
			//背景指定
			this.UI.MapBackTex(GetD(Back_2D));
			break;
		case 2:
		case 4:
			this.UI.Chara2DSet(0,0,0,GetD(COMPS_ACT));
			//3Dキャラの設定
			int temp3 = GetD(CHARA_3DTYPE_JOB);
			int temp4 = GetD(CHARA2_3DTYPE_JOB);
			this.UIGirl.SetDemoMode(true,GetD(CHARA_LV)!=-1?GetD(CHARA_LV):Save.data.player_lv,Mathf.FloorToInt(temp3/100),temp3%100);
			this.UIGirl.SetDemoAction(GetD(CHARA_3DACT));

			if(temp4 != -1){
				this.UIGirl2.SetDemoMode(true,GetD(CHARA2_LV),Mathf.FloorToInt(temp4/100),temp4%100);
				this.UIGirl2.SetDemoAction(GetD(CHARA2_3DACT));
				this.UIGirl2.View(true,false);
			}else{
				this.UI.Chara2DSet(0,0,0,GetD(COMPS_ACT));
				this.UIGirl2.View(false,false);
			}

			//3Dキャラ表示
			this.UIGirl.View(true,false);
			break;
		case 3:
			//2Dキャラ表示
			this.UI.Chara2DSet(0,0,0,GetD(COMPS_ACT));
			//3Dキャラ表示
			this.UIGirl.View(false,false);
			this.UIGirl2.View(false,false);
			this.UILoveGirl.SetDemoAction(GetD(CHARA_3DACT));

			Debug.Log(event_mode + "," + GetD(CHARA_3DACT) + "," + GetD(COMPS_ACT));
			break;
		}
		this.UI.SetMes(GetD(TALK_TEXT));
		this.UI.TalkTarget(GetD(TALK_TARGET));
	}

	public void ReplayMode(){
		replay = true;
	}

	public void SetStart(int id){
		Debug.Log("Event"+id);
		// A flag of 0 means not yet run; setting it to 1 first keeps the event from starting again
		// until ResetEventFrag.
		if(this.GetEventFrag(id)==0){
			//イベントを動かすフラグを０から１へ
			this.SetEventFrag(id,1);
			//EventのID数格納
			this.event_id = id;
			//Eventのモードは一度リセット
			this.loop_id = 0;
			//0番目のデータを形にする
			this.UI.MesView(true);
			this.UI.ItemListViewOff();

			this.SetViewData();
			// Love mode keeps the status and speech bubble; the minimap stays only for mode 4.
			if(this.event_mode != 3){
				this.UI.TopStatusView(false);
				this.UI.FukidashiView(false);
				this.UI.MiniMapView(event_mode==4 ? true : false);				
			}
			//BGM鳴らす 戦闘中のイベントの時はリピートしないようにする
			if(Save.data.bgm_event_id != -1){
				Bgm.data.Play(Save.data.bgm_event_id);
			}
			this.UI.SetLoadingBlack(false);
		}
	}

	public int GetEventFrag(int id){
		// Each event owns event_data_wide slots in event_data, and its flag is the first of them.
		return (int)Save.data.event_data[id*Save.data.event_data_wide];
	}

	private void SetEventFrag(int id,int data){
		Save.data.event_data[id*Save.data.event_data_wide] = data;
		Save.data.EventDataSave = 1;
	}

	public void ResetEventFrag(int id){
		Save.data.event_data[id*Save.data.event_data_wide] = 0;
		Save.data.EventDataSave = 1;
	}

	private int GetD(int add){
		this.EventNowData = (System.Collections.ArrayList)EventList[this.event_id];
		// Row loop_id starts at loop_id*list_wide, e.g. list_wide 12 and loop_id 2 read from index
		// 24 plus add.
		return (int)this.EventNowData[this.loop_id*(list_wide)+add];
	}

	private bool CheckEventEnd(){
		this.EventNowData = (System.Collections.ArrayList)EventList[this.event_id];
		// Ends once the next row would start at or past the end of the list.
		return (this.EventNowData.Count <= this.loop_id*(list_wide)) ? true : false;
	}

	public bool EventNow(){
		return this.event_id == -1 ? false : true;
	}

	public bool BattleEventNow(){
		return this.event_id == -1 ? false : this.event_mode == 3 ? false : true;
	}

	public void ModeReset(){
		this.event_mode = -1;
	}

	public int GetMapEventId(){
		int ret = 0;
		// Rows are x, y, event id; the last row matching the player's field position wins, and 0
		// means no match.
		for(int x=0;x<MapEventData.Count/MapEventDataWide;x++){
			if((int)MapEventData[x*MapEventDataWide] == Save.data.player_f_x &&
			   (int)MapEventData[x*MapEventDataWide+1] == Save.data.player_f_y){
				ret = (int)MapEventData[x*MapEventDataWide+2];
			}
		}
		return ret;
	}

}
