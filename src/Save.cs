/*
 * Keeps the game's save state as public fields on one MonoBehaviour, reached through the static
 * data reference set in Awake, and writes it as binary files under the persistent data path. Each
 * category of data has a Reset method that fills defaults, a Save method that serializes it, and a
 * version number that flips between 1 and 2, so each save writes the other file of a pair. Callers
 * mark a category dirty by setting its *Save flag to 1. CheckSave writes each dirty category,
 * clears its flag, and then writes the SystemData record holding every version number. LoadData
 * reads SystemData first and uses those versions to pick which file of each pair to read, falling
 * back to the other file or to the Reset defaults.
 */
#pragma warning disable 0168
using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections;

/// <summary>
/// Only the first instance to wake becomes Save.data; a later instance keeps its own fields but
/// does not replace the shared reference.
/// </summary>
public class Save : MonoBehaviour
{
	/// <summary>
	/// SetDItemData, AddAct and the picture count in LoadData act on this shared instance even when
	/// they are called on another Save.
	/// </summary>
	public static Save data;

	//クイックデータ
	public int money;
	public int player_ap;
	public int player_apmax;
	public int player_lv;
	public int player_lvmax;
	public int player_exp;
	public int player_exp_view;
	public int player_exp_pre;
	public int player_exp_next;
	public int player_mp;
	public int player_mpmax;
	public int player_skill_use;
	public int enemy_ap;
	public int enemy_apmax;
	public int enemy_lv;
	public int player_atk;
	public int player_speed;
	public int player_critical;
	public int player_next_atk;
	public int player_cri_next;
	public int player_open_num;
	public int player_f_x;
	public int player_f_y;
	public int player_f_to_x;
	public int player_f_to_y;
	public int player_f_rot;
	public int save_f_x;
	public int save_f_y;
	public int player_f_layer;
	public int player_map_id;
	public int compass_renge;
	public int compass_next;
	public int tresure_id;
	public int tresure_get_id;
	public int tresure_event_id;
	public int stone_stock;
	public int stone_over;
	public int tresure_box;
	public int tresure_cristal;
	public int t_box_max;
	public int t_cristal_max;
	public int t_ap_stone;
	public int item_exp_up;
	public int item_lv_max;
	public int p_girls_job;
	public int p_girls_type;
	public int p_girls_type_pre;
	public int p_girls_face;
	public int p_girls_hair;
	public int p_girls_color;
	public int p_girls_bust;
	public int p_girls_body;
	public int p_girls_leg;

	public int enemy_f_x;
	public int enemy_f_y;
	public int enemy_f_to_x;
	public int enemy_f_to_y;
	public int e_girls_job;
	public int e_girls_type;
	public int e_girls_face;
	public int e_girls_hair;
	public int e_girls_color;
	public int e_girls_bust;
	public int e_girls_body;
	public int e_girls_leg;

	public int cost_attack;
	public int cost_break;
	public int cost_move;
	public int drop_item_get_wait;
	public int walk_item_get_wait;
	public int field_HP;

	//状態フラグ
	public int restert_counter;
	public int clear_event;
	public int clear_chara_add;
	public int clear_layer;

	public int sound_on;

	public int bgm_id;
	public int bgm_event_id;
	public int zoom_on;
	/// <summary>
	/// Version of each category's current file: 1 or 2 after a save, and 0 after ResetQuickData,
	/// ResetPlayerData, ResetAddPData or ResetAddQData, so the next save of those writes file 1.
	/// ActDataId is different: it is the index of the act pack being filled.
	/// </summary>
	public int QuickDataVer;
	public int PlayerDataVer;
	public int AddPDataVer;
	public int AddQDataVer;
	public int EventDataVer;
	public int ItemDataVer;
	public int JewelDataVer;
	public int GirlsDataVer;
	public int TresureDataVer;
	public int TowerDataVer;
	public int ClearTDataVer;
	public int ActDataId;
	public int LifeDataVer;
	public int GetDataVer;
	public int GetPictureVer;
	public int SellZokuseiVer;

	/// <summary>
	/// Dirty flags. CheckSave acts only on the value 1 and sets the flag back to 0 after writing
	/// that category.
	/// </summary>
	public int QuickDataSave;
	public int PlayerDataSave;
	public int AddPDataSave;
	public int AddQDataSave;
	public int EventDataSave;
	public int ItemDataSave;
	public int JewelDataSave;
	public int GirlsDataSave;
	public int TresureDataSave;
	public int TowerDataSave;
	public int ClearTDataSave;
	public int ActDataSave;
	public int LifeDataSave;
	public int GetDataSave;
	public int GetPictureSave;
	public int SellZokuseiSave;

	/// <summary>
	/// Flat list with event_data_wide values per entry for event_data_num entries, giving 2 × 300 =
	/// 600 values after ResetEventData.
	/// </summary>
	public ArrayList event_data=new ArrayList();
	public int event_data_wide;
	public int event_data_num;

	/// <summary>
	/// Four values per item for 100 items, so ResetItemData builds 400 entries.
	/// </summary>
	public ArrayList item_data=new ArrayList();
	public int item_data_wide;
	public int item_data_num;
	public int stone_get_num;

	/// <summary>
	/// Two values per girl for 10 girls, 20 entries in all.
	/// </summary>
	public ArrayList girls_data=new ArrayList();
	public int girls_data_wide;
	public int girls_data_num;

	/// <summary>
	/// Ten values per entry for 25 entries, 250 in all.
	/// </summary>
	public ArrayList tresure_data=new ArrayList();
	public int tresure_data_wide;
	public int tresure_data_num;

	public ArrayList clearT_data=new ArrayList();
	public int clearT_data_wide;

	public ArrayList tower_data=new ArrayList();
	public int  tower_data_wide;
	/// <summary>
	/// These four lists stay null until ResetTowerData or LoadData assigns them, and SaveTowerData
	/// serializes all four along with tower_data.
	/// </summary>
	public ArrayList boss_data;
	public ArrayList cristal_data;
	public ArrayList box_data;
	public ArrayList box_id;

	public ArrayList life_data=new ArrayList();
	public ArrayList get_data=new ArrayList();


	/// <summary>
	/// Slots 0–9 hold the act packs, each a list of (id, map_id) pairs. Awake adds the packs in
	/// order, so slot i starts as act_data_i. ResetActData and LoadData later replace the slots
	/// with other lists.
	/// </summary>
	public ArrayList act_data_pack=new ArrayList();
	ArrayList act_data_1=new ArrayList();
	ArrayList act_data_2=new ArrayList();
	ArrayList act_data_3=new ArrayList();
	ArrayList act_data_4=new ArrayList();
	ArrayList act_data_5=new ArrayList();
	ArrayList act_data_6=new ArrayList();
	ArrayList act_data_7=new ArrayList();
	ArrayList act_data_8=new ArrayList();
	ArrayList act_data_9=new ArrayList();
	ArrayList act_data_0=new ArrayList();
	/// <summary>
	/// A pack is full at act_data_wide × actsave_max = 2 × 10 = 20 entries. ActDataId reaching
	/// actsave_pack (10) means all ten packs are full.
	/// </summary>
	public int act_data_wide=2;
	private int actsave_max=10;
	private int actsave_pack=10;

	public int expup_new_area;
	public int expup_all;
	public int atkup_enemy;
	public int atkup_all;
	public int goldup_battle;
	public int goldup_all;
	public int cri_per_battle;
	public int agi_per;
	public int drop_n_per;
	public int drop_r_per;
	public int ap_zero_per;
	public int heal_up;
	public int trsure_n;
	public int trsure_n_low;
	public int trsure_n_high;
	public int trsure_per_rare;
	public int trsure_r;
	public int trsure_r_low;
	public int trsure_r_high;
	public int time_stamp;
	public int jump_floar;

	/// <summary>
	/// Three-slot result buffer for GetDItemData. ResetPlayerData appends three zeros on every
	/// call, so it must run at least once before GetDItemData reads indices 0–2.
	/// </summary>
	ArrayList output_item=new ArrayList();

	/// <summary>
	/// Pairs of values for get_picture_num pictures (2 × 80 = 160 entries). picture_now counts the
	/// pairs whose first value is 1.
	/// </summary>
	public int get_picture_wide;
	public int get_picture_num;
	public ArrayList get_picture=new ArrayList();
	public int picture_now;
	public ArrayList sell_zokusei=new ArrayList();

	public int stop_type;
	public int limit_type;

	public int limit_floar;

	/// <summary>
	/// Stays true between CheckSave calls until SaveSystemData has run, so a system write that
	/// could not happen yet is retried on a later call.
	/// </summary>
	bool save_ok=false;

	/// <summary>
	/// Sizes are set here because the Reset methods multiply them to get list lengths. Reset
	/// methods that run before Awake would build empty lists.
	/// </summary>
	void Awake(){
		event_data_wide=2;
		event_data_num=300;
		item_data_wide=4;
		item_data_num=100;
		stone_get_num=0;
		girls_data_wide=2;
		girls_data_num=10;
		tresure_data_wide=10;
		tresure_data_num=25;
		player_skill_use = 5;
		clearT_data_wide=10;
		act_data_wide=2;
		get_picture_wide=2;
		get_picture_num=80;
		stop_type=3;
		limit_type=9;
		limit_floar=15;

		if (data == null) {
			data = this;
		}
		act_data_pack.Add(act_data_0);
		act_data_pack.Add(act_data_1);
		act_data_pack.Add(act_data_2);
		act_data_pack.Add(act_data_3);
		act_data_pack.Add(act_data_4);
		act_data_pack.Add(act_data_5);
		act_data_pack.Add(act_data_6);
		act_data_pack.Add(act_data_7);
		act_data_pack.Add(act_data_8);
		act_data_pack.Add(act_data_9);
	}

	public void SetDataMax(int menu_t_n_max){
	}

	/// <summary>
	/// Deletes both copies of every save file, including all ten act packs. In-memory fields and
	/// version numbers keep their values, so a reload or the Reset methods must follow to start
	/// over.
	/// </summary>
	public void ResetData(){
		FileDelete("SystemData1.dat");
		FileDelete("SystemData2.dat");
		FileDelete("QuickData1.dat");
		FileDelete("QuickData2.dat");
		FileDelete("PlayerData1.dat");
		FileDelete("PlayerData2.dat");
		FileDelete("AddPData1.dat");
		FileDelete("AddPData2.dat");
		FileDelete("AddQData1.dat");
		FileDelete("AddQData2.dat");
		FileDelete("EventData1.dat");
		FileDelete("EventData2.dat");
		FileDelete("ItemData1.dat");
		FileDelete("ItemData2.dat");
		FileDelete("JewelData1.dat");
		FileDelete("JewelData2.dat");
		FileDelete("GirlsData1.dat");
		FileDelete("GirlsData2.dat");
		FileDelete("TresureData1.dat");
		FileDelete("TresureData2.dat");
		FileDelete("TowerDataMain1.dat");
		FileDelete("TowerDataMain2.dat");
		FileDelete("TowerDataBoss1.dat");
		FileDelete("TowerDataBoss2.dat");
		FileDelete("TowerDataCristal1.dat");
		FileDelete("TowerDataCristal2.dat");
		FileDelete("TowerDataBoxPos1.dat");
		FileDelete("TowerDataBoxPos2.dat");
		FileDelete("TowerDataBoxId1.dat");
		FileDelete("TowerDataBoxId2.dat");
		FileDelete("ClearTData1.dat");
		FileDelete("ClearTData2.dat");
		FileDelete("ActData0.dat");
		FileDelete("ActData1.dat");
		FileDelete("ActData2.dat");
		FileDelete("ActData3.dat");
		FileDelete("ActData4.dat");
		FileDelete("ActData5.dat");
		FileDelete("ActData6.dat");
		FileDelete("ActData7.dat");
		FileDelete("ActData8.dat");
		FileDelete("ActData9.dat");
		FileDelete("LifeData1.dat");
		FileDelete("LifeData2.dat");
		FileDelete("GetData1.dat");
		FileDelete("GetData2.dat");
		FileDelete("GetPicture1.dat");
		FileDelete("GetPicture2.dat");
		FileDelete("SellZokusei1.dat");
		FileDelete("SellZokusei2.dat");
	}
	/// <summary>
	/// Names are relative to Application.persistentDataPath with a "/" added. A file that does not
	/// exist is skipped.
	/// </summary>
	void FileDelete(string name){
		if (File.Exists(Application.persistentDataPath + "/" + name)) {
			File.Delete (Application.persistentDataPath + "/" + name);
		}
	}


	/// <summary>
	/// Writes each category whose flag is exactly 1, in the fixed order below, and clears that
	/// flag. Example: with QuickDataSave=1 and ItemDataSave=1, QuickData and ItemData are written,
	/// both flags drop to 0, the sum below is 0, SaveSystemData runs, and false is returned. The
	/// method returns true only when something was written and the flag sum is still nonzero.
	/// </summary>
	public bool CheckSave(){
		if(QuickDataSave==1){
			SaveQuickData();
			QuickDataSave=0;
			save_ok=true;
		}
		if(PlayerDataSave==1){
			SavePlayerData();
			PlayerDataSave=0;
			save_ok=true;
		}
		if(AddPDataSave==1){
			SaveAddPData();
			AddPDataSave=0;
			save_ok=true;
		}
		if(AddQDataSave==1){
			SaveAddQData();
			AddQDataSave=0;
			save_ok=true;
		}
		if(EventDataSave==1){
			SaveEventData();
			EventDataSave=0;
			save_ok=true;
		}
		if(ItemDataSave==1){
			SaveItemData();
			ItemDataSave=0;
			save_ok=true;
		}
		if(GirlsDataSave==1){
			SaveGirlsData();
			GirlsDataSave=0;
			save_ok=true;
		}
		if(TresureDataSave==1){
			SaveTresureData();
			TresureDataSave=0;
			save_ok=true;
		}
		if(TowerDataSave==1){
			SaveTowerData();
			TowerDataSave=0;
			save_ok=true;
		}
		if(ClearTDataSave==1){
			SaveClearTData();
			ClearTDataSave=0;
			save_ok=true;
		}
		if(ActDataSave==1){
			SaveActData();
			ActDataSave=0;
			save_ok=true;
		}
		if(LifeDataSave==1){
			SaveLifeData();
			LifeDataSave=0;
			save_ok=true;
		}
		if(GetDataSave==1){
			SaveGetData();
			GetDataSave=0;
			save_ok=true;
		}
		if (GetPictureSave == 1) {
			SaveGetPicture ();
			GetPictureSave = 0;
			save_ok = true;
		}
		if (SellZokuseiSave == 1) {
			SaveSellZokusei ();
			SellZokuseiSave = 0;
			save_ok = true;
		}

		// The system record is written only after every flag is back to 0, so it names the files
		// just written. The sum includes JewelDataSave, which no branch above handles. Any flag
		// left at a nonzero value keeps this write waiting.
		if(PlayerDataSave+AddPDataSave+AddQDataSave+EventDataSave+ItemDataSave+JewelDataSave+GirlsDataSave+TresureDataSave+QuickDataSave+TowerDataSave+ClearTDataSave+ActDataSave+LifeDataSave+GetDataSave+GetPictureSave+SellZokuseiSave==0 && save_ok){
			SaveSystemData();
			save_ok=false;
		}
		return save_ok;
	}

	/** プレイヤーデータの管理 **/

	public void ResetQuickData(){
		// Version 0 makes the next SaveQuickData write QuickData1.dat.
		QuickDataVer=0;
		money = 0;
		player_ap=20;
		player_lv=1;
		player_mp=0;
		enemy_ap=0;
		player_exp=0;
		player_atk=5;
		player_open_num=0;
		player_f_x=0;
		player_f_y=0;
		player_f_rot=0;
		enemy_f_x=1;
		enemy_f_y=1;
		field_HP=0;
	}

	/// <summary>
	/// Copies the quick fields into a QuickData record and writes it to the file for the flipped
	/// version.
	/// </summary>
	public void SaveQuickData(){
		QuickData st=new QuickData();
		st.money=money;
		st.player_ap=player_ap;
		st.player_lv=player_lv;
		st.player_mp=player_mp;
		st.enemy_ap=enemy_ap;
		st.player_exp=player_exp;
		st.player_atk=player_atk;
		st.player_open_num=player_open_num;
		st.player_f_x=player_f_x;
		st.player_f_y=player_f_y;
		st.player_f_rot=player_f_rot;
		st.enemy_f_x=enemy_f_x;
		st.enemy_f_y=enemy_f_y;
		st.field_HP=field_HP;

		// 1 becomes 2, and 0 or 2 becomes 1, so the file that SystemData still names is never
		// overwritten. If the program stops before SaveSystemData runs, LoadData opens the
		// previous complete file.
		QuickDataVer = QuickDataVer==1 ? 2 : 1;
		FileSave(st,"QuickData"+QuickDataVer+".dat");
	}

	/// <summary>
	/// The destination and saved positions are copied from whatever player_f_x/y and enemy_f_x/y
	/// hold when this runs. At the start of LoadData those are the current values. When LoadData
	/// finds no player file, this runs again after quick data is loaded, so they are the loaded
	/// positions.
	/// </summary>
	public void ResetPlayerData(){
		PlayerDataVer=0;
		player_apmax=20;
		player_lvmax=10;
		player_mpmax=5;
		enemy_apmax=100;
		enemy_lv=1;
		player_exp_view=0;			//↓経験値関連を初期化
		player_exp_pre=0;
		player_exp_next=1;
		player_speed=60;
		player_critical=100;
		player_next_atk=2;
		player_cri_next=0;
		player_f_layer=0;
		player_map_id=0;
		compass_renge=29;
		compass_next=10;
		tresure_id=1;
		tresure_get_id=0;
		tresure_event_id=0;
		stone_stock=10;
		stone_over=0;
		tresure_box=0;
		tresure_cristal=0;
		t_box_max=0;
		t_cristal_max=0;
		t_ap_stone=0;
		p_girls_job=0;
		p_girls_type=0;
		p_girls_type_pre=0;
		e_girls_job=0;
		e_girls_type=5;

		drop_item_get_wait=10;
		walk_item_get_wait=0;
			
		zoom_on=0;

		enemy_f_to_x=enemy_f_x;
		enemy_f_to_y=enemy_f_y;
		player_f_to_x=player_f_x;	//マップを表示した時に、すでにいた位置にいるよう設定されないよう
		player_f_to_y=player_f_y;
		save_f_x=player_f_x;
		save_f_y=player_f_y;

		// Appends rather than replaces, so output_item grows by three on each call. Only indices
		// 0–2 are ever read.
		output_item.Add(0);
		output_item.Add(0);
		output_item.Add(0);
	}

	/// <summary>
	/// Action costs are not stored in PlayerData, so LoadData reapplies these fixed values after
	/// every player-data load.
	/// </summary>
	public void DefultPlayerData(){
		cost_attack=1;
		cost_break=1;
		cost_move=0;
	}

	/// <summary>
	/// Same alternating-file scheme as SaveQuickData. Only the listed fields are stored. Other
	/// player fields such as player_apmax come from the ResetPlayerData call at the start of
	/// LoadData.
	/// </summary>
	public void SavePlayerData(){
		PlayerData st=new PlayerData();
		st.player_critical=player_critical;
		st.player_cri_next=player_cri_next;
		st.save_f_x=save_f_x;
		st.save_f_y=save_f_y;
		st.player_f_layer=player_f_layer;
		st.player_map_id=player_map_id;
		st.stone_stock=stone_stock;
		st.stone_over=stone_over;
		st.tresure_box=tresure_box;
		st.tresure_cristal=tresure_cristal;
		st.t_box_max=t_box_max;
		st.t_cristal_max=t_cristal_max;
		st.t_ap_stone=t_ap_stone;
		st.p_girls_job=p_girls_job;
		st.p_girls_type=p_girls_type;
		st.p_girls_type_pre=p_girls_type_pre;
		st.e_girls_job=e_girls_job;
		st.e_girls_type=e_girls_type;	
		st.restert_counter=restert_counter;
		st.clear_layer=clear_layer;
		st.player_lvmax=player_lvmax;
		st.player_skill_use=player_skill_use;

		st.zoom_on=zoom_on;

		PlayerDataVer = PlayerDataVer==1 ? 2 : 1;
		FileSave(st,"PlayerData"+PlayerDataVer+".dat");
		Debug.Log("save player");
	}

	public void ResetAddPData(){
		AddPDataVer=0;
		jump_floar=0;
	}

	public void DefultAddPData(){
	}

	/// <summary>
	/// Same alternating-file scheme, storing only jump_floar.
	/// </summary>
	public void SaveAddPData(){
		AddPData st=new AddPData();
		st.jump_floar=jump_floar;
		AddPDataVer = AddPDataVer==1 ? 2 : 1;
		FileSave(st,"AddPData"+AddPDataVer+".dat");
		Debug.Log("save AddP");
	}

	public void ResetAddQData(){
		AddQDataVer=0;
		time_stamp=Time.data.DateTimeMinute();
	}

	public void DefultAddQData(){
	}

	/// <summary>
	/// Same alternating-file scheme, storing only time_stamp.
	/// </summary>
	public void SaveAddQData(){
		AddQData st=new AddQData();
		st.time_stamp=time_stamp;
		AddQDataVer = AddQDataVer==1 ? 2 : 1;
		FileSave(st,"AddQData"+AddQDataVer+".dat");
		Debug.Log("save AddQ");
	}

	/// <summary>
	/// Adds add to tresure_box (id 0) or tresure_cristal (id 1) on the shared instance; other ids
	/// do nothing. A negative add lowers the count with no floor.
	/// </summary>
	public void SetDItemData(int id,int add){		//魔物商のデータ変更
		if (id == 0) {	//宝箱
			data.tresure_box+=add;
		}
		if (id == 1) {	//宝サイコロ
			data.tresure_cristal+=add;
		}
	}

	/// <summary>
	/// The int parameter named data hides the static field, which is why the shared instance is
	/// reached as Save.data here.
	/// </summary>
	public void SetDItemMaxData(int id,int data){		//魔物商のデータ変更
		if (id == 0) {	//宝箱
			Save.data.t_box_max=data;
		}
		if (id == 1) {	//宝サイコロ
			Save.data.t_cristal_max=data;
		}
	}

	//print_dara 0=char_num 1=mode_nun_id 2=max_data
	public int GetDItemData(int id,int data){		//魔物商のデータ変更
		// Fills output_item with three values for id and returns the one at index data, the
		// parameter: 0 a current count, 1 a fixed code for that id, 2 a maximum. Example: id 2
		// with player_mp 3 and player_mpmax 5 stores 3, 7, 5, and data=2 returns 5. Ids below -11
		// match no branch and return whatever the previous call stored.
		if (id == -11) {	//貰した絵
			output_item[0]=1;
			output_item[1]=56;
			output_item[2]=1;
		}
		if (id == -10) {	//古い巻物
			output_item[0]=1;
			output_item[1]=55;
			output_item[2]=1;
		}
		if (id == -9) {	//びしょ濡れのキャスケット
			output_item[0]=1;
			output_item[1]=54;
			output_item[2]=1;
		}
		if (id == -8) {	//新聞紙
			output_item[0]=1;
			output_item[1]=53;
			output_item[2]=1;
		}
		if (id == -7) {	//場所が記された地図
			output_item[0]=1;
			output_item[1]=52;
			output_item[2]=1;
		}
		if (id == -6) {	//新品の下着
			output_item[0]=1;
			output_item[1]=51;
			output_item[2]=1;
		}
		if (id == -5) {	//元に戻す石
			output_item[0]=1;
			output_item[1]=50;
			output_item[2]=1;
		}
		// Slot 0 is picture_now as counted in LoadData; slot 2 is get_picture_num.
		if (id == -4){	//情報の書かれた紙
			output_item[0]=picture_now;
			output_item[1]=60;
			output_item[2]=get_picture_num;
		}
		if (id == -3){	//情報の書かれた紙
			output_item[0]=0;
			output_item[1]=0;
			output_item[2]=0;
		}
		if (id == -2){	//情報の書かれた紙
			output_item[0]=1;
			output_item[1]=41;
			output_item[2]=1;
		}
		if (id == -1){	//宝箱
			output_item[0]=Save.data.tresure_box;
			output_item[1]=32;
			output_item[2]=Save.data.t_box_max;
		}
		if (id == 0) {	//宝箱
			output_item[0]=Save.data.tresure_box;
			output_item[1]=4;
			output_item[2]=Save.data.t_box_max;
		}
		if (id == 1) {	//宝サイコロ
			output_item[0]=Save.data.tresure_cristal;
			output_item[1]=1;
			output_item[2]=Save.data.t_cristal_max;
		}
		if (id == 2) {	//チカラの石
			output_item[0]=Save.data.player_mp;
			output_item[1]=7;
			output_item[2]=Save.data.player_mpmax;
		}
		if (id == 3) {	//命の石
			output_item[0]=Save.data.t_ap_stone;
			output_item[1]=33;
			output_item[2]=1;
		}
		// Every id from 4 up shares this branch. The code is id + 6, so id 5 gives 11, and slots 0
		// and 2 both hold stone_get_num.
		if (id >= 4){	//命の石
			output_item[0]=stone_get_num;
			output_item[1]=id+6;
			output_item[2]=stone_get_num;
		}
		// data must be 0, 1 or 2. A larger value, or output_item without its three slots, makes
		// the ArrayList indexer throw.
		return (int)output_item[data];
	}

	/// <summary>
	/// Only ids 0 and 1 are handled, and each sets the counter on the shared instance to zero.
	/// </summary>
	public void ResetDItemData(int id){
		if (id == 0) {	//宝箱
			data.tresure_box=0;
		}
		if (id == 1) {	//宝サイコロ
			data.tresure_cristal=0;
		}
	}

	/// <summary>
	/// Restores only sound_on. The version numbers keep their current values, which are 0 unless
	/// something has set them.
	/// </summary>
	public void ResetSystemData(){
		sound_on=1;
	}

	/// <summary>
	/// The same record goes to both files, so either one can be read. LoadData prefers
	/// SystemData1.dat.
	/// </summary>
	public void SaveSystemData(){
		SystemData st=new SystemData();
		st.sound_on=sound_on;
		st.PlayerDataVer=PlayerDataVer;
		st.AddPDataVer=AddPDataVer;
		st.AddQDataVer=AddQDataVer;
		st.EventDataVer=EventDataVer;
		st.ItemDataVer=ItemDataVer;
		st.JewelDataVer=JewelDataVer;
		st.GirlsDataVer=GirlsDataVer;
		st.TresureDataVer=TresureDataVer;
		st.QuickDataVer=QuickDataVer;
		st.TowerDataVer=TowerDataVer;
		st.ClearTDataVer=ClearTDataVer;
		st.ActDataId=ActDataId;
		st.LifeDataVer=LifeDataVer;		
		st.GetDataVer=GetDataVer;
		st.GetPictureVer = GetPictureVer;
		st.SellZokuseiVer = SellZokuseiVer;
		FileSave(st,"SystemData1.dat");
		FileSave(st,"SystemData2.dat");
	}

	/// <summary>
	/// Version 1 makes the first SaveEventData write EventData2.dat. A new list is created, so code
	/// still holding the old list no longer sees changes.
	/// </summary>
	public void ResetEventData(){	//データ初期化
		EventDataVer=1;
		event_data=new ArrayList();
		for (int i=0; i<event_data_num*event_data_wide; i++){		//イベントのデータ転送
			event_data.Add(0);		//イベントのデータ転送
		}
	}

	public void SaveEventData(){
		EventDataVer = EventDataVer==1 ? 2 : 1;
		FileSave(event_data,"EventData"+EventDataVer+".dat");
		Debug.Log("save event");
	}

	/// <summary>
	/// 400 entries, each -1.
	/// </summary>
	public void ResetItemData(){	//データ初期化
		ItemDataVer=1;
		item_data=new ArrayList();
		for (int i=0; i<item_data_num*item_data_wide; i++){		//イベントのデータ転送		
			item_data.Add(-1);		//イベントのデータ転送
		}
	}

	public void SaveItemData(){
		ItemDataVer = ItemDataVer==1 ? 2 : 1;
		FileSave(item_data,"ItemData"+ItemDataVer+".dat");
		Debug.Log("save item(ItemData"+ItemDataVer+".dat)");
	}


	/// <summary>
	/// 20 entries of -1. Then the first value of entry 0 is set to 0, so only that girl starts with
	/// a non-negative value.
	/// </summary>
	public void ResetGirlsData(){
		GirlsDataVer=1;
		girls_data=new ArrayList();
		for (int i=0; i<girls_data_num*girls_data_wide; i++){		//イベントのデータ転送		
			girls_data.Add(-1);		//イベントのデータ転送
		}
		girls_data[0*girls_data_wide]=0;	//フッテ入る女の子は女戦士から
		Debug.Log("reset girls");
	}
	public void SaveGirlsData(){
		GirlsDataVer = GirlsDataVer==1 ? 2 : 1;
		FileSave(girls_data,"GirlsData"+GirlsDataVer+".dat");
		Debug.Log("save girls");
	}

	/// <summary>
	/// 250 zero entries.
	/// </summary>
	public void ResetTresureData(){
		TresureDataVer=1;
		tresure_data=new ArrayList();	//データ初期化
		for (int i=0; i<tresure_data_num*tresure_data_wide; i++){		//イベントのデータ転送		
			tresure_data.Add(0);		//イベントのデータ転送
		}
	}

	public void SaveTresureData(){
		TresureDataVer = TresureDataVer==1 ? 2 : 1;
		FileSave(tresure_data,"TresureData"+TresureDataVer+".dat");
		Debug.Log("save tresure");
	}

	/// <summary>
	/// All five tower lists start empty.
	/// </summary>
	public void ResetTowerData(){
		TowerDataVer=1;
		tower_data=new ArrayList();
		boss_data=new ArrayList();
		cristal_data=new ArrayList();
		box_data=new ArrayList();
		box_id=new ArrayList();
	}

	/// <summary>
	/// One version flip covers all five files, so they always change together.
	/// </summary>
	public void SaveTowerData(){
		TowerDataVer = TowerDataVer==1 ? 2 : 1;
		FileSave(tower_data,"TowerDataMain"+TowerDataVer+".dat");
		FileSave(boss_data,"TowerDataBoss"+TowerDataVer+".dat");
		FileSave(cristal_data,"TowerDataCristal"+TowerDataVer+".dat");
		FileSave(box_data,"TowerDataBoxPos"+TowerDataVer+".dat");
		FileSave(box_id,"TowerDataBoxId"+TowerDataVer+".dat");
		Debug.Log("save tower");
	}

	public void ResetClearTData(){
		ClearTDataVer=1;
		clearT_data=new ArrayList();
	}

	public void SaveClearTData(){
		ClearTDataVer = ClearTDataVer==1 ? 2 : 1;
		FileSave(clearT_data,"ClearTData"+ClearTDataVer+".dat");
		Debug.Log("save clearT");
	}


	/// <summary>
	/// Replaces every pack with an empty list and stores it in act_data_pack. This needs the ten
	/// slots Awake added, because setting slot 0–9 of a shorter list throws.
	/// </summary>
	public void ResetActData(){
		act_data_0=new ArrayList();
		act_data_1=new ArrayList();
		act_data_2=new ArrayList();
		act_data_3=new ArrayList();
		act_data_4=new ArrayList();
		act_data_5=new ArrayList();
		act_data_6=new ArrayList();
		act_data_7=new ArrayList();
		act_data_8=new ArrayList();
		act_data_9=new ArrayList();
		act_data_pack[0]=act_data_0;
		act_data_pack[1]=act_data_1;
		act_data_pack[2]=act_data_2;
		act_data_pack[3]=act_data_3;
		act_data_pack[4]=act_data_4;
		act_data_pack[5]=act_data_5;
		act_data_pack[6]=act_data_6;
		act_data_pack[7]=act_data_7;
		act_data_pack[8]=act_data_8;
		act_data_pack[9]=act_data_9;
	}

	/// <summary>
	/// Writes only the pack being filled, as ActData{ActDataId}.dat; packs are single files, not
	/// alternating pairs. When ActDataId equals actsave_pack, all packs are full, so it starts
	/// over: ActDataId goes back to 0, the packs are emptied, an empty ActData0.dat is written, and
	/// LifeDataSave is raised. CheckSave handles life data after act data, so life data is saved in
	/// the same pass.
	/// </summary>
	public void SaveActData(){
		if(ActDataId==actsave_pack){
			ActDataId=0;
			ResetActData();
			FileSave(act_data_0,"ActData0.dat");
			data.LifeDataSave=1;			//バトルが終わり道具が増えたのでロイフデータも保存
			Debug.Log("save act_life");
		}
		else{
			ArrayList st=(ArrayList)act_data_pack[ActDataId];
			FileSave(st,"ActData"+ActDataId+".dat");
			Debug.Log("save act["+ActDataId+"]"+st.Count);
		}
	}
		
	/// <summary>
	/// Appends one (id, map_id) pair to the current pack and raises ActDataSave. Trace: when pack 0
	/// holds 20 entries, the next call moves ActDataId to 1 and puts the pair in pack 1. When pack
	/// 9 is full, the call sets ActDataId to 10 and drops the pair. The flag is still raised, so
	/// the next SaveActData performs the reset. Until then this method returns at once.
	/// </summary>
	public void AddAct(int id,int map_id){
		if(ActDataId==actsave_pack) return;		// full until SaveActData empties it
		ArrayList current_pack=(ArrayList)act_data_pack[ActDataId];
		if(current_pack.Count>=(data.act_data_wide*actsave_max)){
			Debug.Log("_"+current_pack.Count+"/"+data.act_data_wide*actsave_max);
			ActDataId++;
			if(ActDataId<actsave_pack){
				current_pack=(ArrayList)act_data_pack[ActDataId];
				current_pack.Add(id);
				current_pack.Add(map_id);
			}
			else{
				ActDataId=actsave_pack;
			}
		}
		else{
			current_pack.Add(id);
			current_pack.Add(map_id);
		}
		data.ActDataSave=1;
	}

	public void ResetLifeData(){
		LifeDataVer=1;
		life_data=new ArrayList();
	}

	public void SaveLifeData(){
		LifeDataVer = LifeDataVer==1 ? 2 : 1;
		FileSave(life_data,"LifeData"+LifeDataVer+".dat");
		Debug.Log("save life "+LifeDataVer);
	}

	/// <summary>
	/// Removes both life files but leaves life_data and LifeDataVer in memory. A later SaveLifeData
	/// writes them back.
	/// </summary>
	public void DeleteLifeData(){
		FileDelete("LifeData1.dat");
		FileDelete("LifeData2.dat");
		Debug.Log("delete life");
	}

	public void ResetGetData(){
		GetDataVer=1;
		get_data=new ArrayList();
	}

	public void SaveGetData(){
		GetDataVer = GetDataVer==1 ? 2 : 1;
		FileSave(get_data,"GetData"+GetDataVer+".dat");
		Debug.Log("save get "+GetDataVer);
	}

	/// <summary>
	/// 160 zero entries.
	/// </summary>
	public void ResetGetPicture(){
		GetPictureVer=1;
		get_picture=new ArrayList();
		for (int i = 0; i < get_picture_num*get_picture_wide; i++) {
			get_picture.Add (0);
		}
	}

	/// <summary>
	/// Pads get_picture with zeros up to 160 entries and keeps the existing ones. If the list
	/// already has 160 or more, the count is zero or negative and nothing is added.
	/// </summary>
	public void AddGetPicture(){
		GetPictureVer=1;
		int add_num = get_picture_num*get_picture_wide-get_picture.Count;
		for (int i = 0; i < add_num; i++) {
			get_picture.Add (0);
		}

	}

	public void SaveGetPicture(){
		GetPictureVer = GetPictureVer==1 ? 2 : 1;
		FileSave(get_picture,"GetPicture"+GetPictureVer+".dat");
		Debug.Log("save picture(GetPicture"+GetPictureVer+".dat)");
	}

	public void ResetSellZokusei(){
		SellZokuseiVer=1;
		sell_zokusei=new ArrayList();
		for (int i = 0; i < 7; i++) {
			sell_zokusei.Add (0);
		}
	}

	public void SaveSellZokusei(){
		SellZokuseiVer = SellZokuseiVer==1 ? 2 : 1;
		FileSave(sell_zokusei,"SellZokusei"+SellZokuseiVer+".dat");
		Debug.Log("sell_zokusei "+SellZokuseiVer);
	}

	/** ファイルの操作 **/

	void FileSave(object data,string name){		//ファイルを保存する関数
		// File.Create replaces any existing file of that name, so each save writes the whole
		// object graph anew. Here data is the parameter, the object being serialized.
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create(Application.persistentDataPath + "/" + name);
		bf.Serialize(file,data);
		file.Close();
	}

	/// <summary>
	/// path is joined to each file name with no separator, so it must end in one (for example
	/// Application.persistentDataPath + "/") to find the files FileSave writes. SystemData is read
	/// first because each later block uses the recorded version to choose its file. Each category
	/// falls back to its Reset method when none of its files exists.
	/// </summary>
	public void LoadData(string path){	//引数にパスを追加することで、ゲームページからファイルを読み込める。

		//データの読み込み
		ResetPlayerData();	//宝箱最大が0で戻るので、少し下の宝箱最大設定をできるようここで初期化。

		//システムデータ読み込み
		if (File.Exists (path + "SystemData1.dat") || File.Exists (path + "SystemData2.dat")) {
			BinaryFormatter bf = new BinaryFormatter();
			FileStream file;
			if (File.Exists (path + "SystemData1.dat")) {
				file = File.Open (path + "SystemData1.dat", FileMode.Open);
			} else {
				file = File.Open (path + "SystemData2.dat", FileMode.Open);
			}
			SystemData sd = (SystemData)bf.Deserialize(file);
			file.Close();
			sound_on=sd.sound_on;
			PlayerDataVer=sd.PlayerDataVer;
			AddPDataVer=sd.AddPDataVer;
			AddQDataVer=sd.AddQDataVer;
			EventDataVer=sd.EventDataVer;
			ItemDataVer=sd.ItemDataVer;
			JewelDataVer=sd.JewelDataVer;
			GirlsDataVer=sd.GirlsDataVer;
			TresureDataVer=sd.TresureDataVer;
			QuickDataVer=sd.QuickDataVer;
			TowerDataVer=sd.TowerDataVer;
			ClearTDataVer=sd.ClearTDataVer;
			ActDataId=sd.ActDataId;
			LifeDataVer=sd.LifeDataVer;
			GetDataVer=sd.GetDataVer;
			GetPictureVer=sd.GetPictureVer;
			SellZokuseiVer=sd.SellZokuseiVer;
		} else {
			ResetSystemData ();
		}

		//いつもの一言ずデータ読み込み
		if (File.Exists (path + "QuickData"+QuickDataVer+".dat") || File.Exists (path + "QuickData1.dat") || File.Exists (path + "QuickData2.dat")) {
			// Prefers the file named by the recorded version, then QuickData1, then QuickData2.
			// QuickDataVer is set to the file actually opened, so the next save flips from it.
			FileStream file;
			if (File.Exists (path + "QuickData"+QuickDataVer+".dat")) {
				file = File.Open (path + "QuickData"+QuickDataVer+".dat", FileMode.Open);
			} else if (File.Exists (path + "QuickData1.dat")) {
				QuickDataVer=1;
				file = File.Open (path + "QuickData1.dat", FileMode.Open);
			} else {
				QuickDataVer=2;
				file = File.Open (path + "QuickData2.dat", FileMode.Open);
			}
			BinaryFormatter bf = new BinaryFormatter();
			QuickData st = (QuickData)bf.Deserialize(file);
			file.Close();
			// A negative stored value is read back as its absolute value, so -50 loads as 50.
			money = st.money>=0? st.money : st.money*(-1);
			player_ap = st.player_ap;
			player_lv = st.player_lv;
			player_mp = st.player_mp;
			enemy_ap=st.enemy_ap;
			player_exp=st.player_exp;
			player_atk=st.player_atk;
			player_open_num = st.player_open_num;
			player_f_x = st.player_f_x;
			player_f_y = st.player_f_y;
			player_f_rot=st.player_f_rot;
			enemy_f_x=st.enemy_f_x;
			enemy_f_y=st.enemy_f_y;
			field_HP=st.field_HP;
		} else {
			ResetQuickData ();
		}

		//プレイヤーデータ読み込み
		if (File.Exists (path + "PlayerData"+PlayerDataVer+".dat") || File.Exists (path + "PlayerData1.dat") || File.Exists (path + "PlayerData2.dat")) {
			FileStream file;
			if (File.Exists (path + "PlayerData"+PlayerDataVer+".dat")) {
				file = File.Open (path + "PlayerData"+PlayerDataVer+".dat", FileMode.Open);
			} else if (File.Exists (path + "PlayerData1.dat")) {
				PlayerDataVer=1;
				file = File.Open (path + "PlayerData1.dat", FileMode.Open);
			} else {
				PlayerDataVer=2;
				file = File.Open (path + "PlayerData2.dat", FileMode.Open);
			}
			BinaryFormatter bf = new BinaryFormatter();
			PlayerData st = (PlayerData)bf.Deserialize(file);
			file.Close();
			player_critical=st.player_critical;
			player_cri_next=st.player_cri_next;
			save_f_x=st.save_f_x;
			save_f_y=st.save_f_y;
			player_f_layer=st.player_f_layer;
			player_map_id=st.player_map_id;
			stone_stock=st.stone_stock;
			stone_over=st.stone_over;
			tresure_box=st.tresure_box;
			tresure_cristal=st.tresure_cristal;
			t_box_max=st.t_box_max;
			t_cristal_max=st.t_cristal_max;
			t_ap_stone=st.t_ap_stone;
			p_girls_job=st.p_girls_job;
			p_girls_type=st.p_girls_type;
			p_girls_type_pre=st.p_girls_type_pre;
			e_girls_job=st.e_girls_job;
			e_girls_type=st.e_girls_type;
			restert_counter=st.restert_counter;
			clear_layer=st.clear_layer;
			player_lvmax=st.player_lvmax;
			player_skill_use=st.player_skill_use;
			zoom_on=st.zoom_on;
			// Costs are not in the file, so they are set to fixed values after each load.
			DefultPlayerData();
		} else {
			ResetPlayerData ();
			DefultPlayerData ();
		}

		if (File.Exists (path + "AddPData"+AddPDataVer+".dat") || File.Exists (path + "AddPData1.dat") || File.Exists (path + "AddPData2.dat")) {
			FileStream file;
			if (File.Exists (path + "AddPData"+AddPDataVer+".dat")) {
				file = File.Open (path + "AddPData"+AddPDataVer+".dat", FileMode.Open);
			} else if (File.Exists (path + "AddPData1.dat")) {
				AddPDataVer=1;
				file = File.Open (path + "AddPData1.dat", FileMode.Open);
			} else {
				AddPDataVer=2;
				file = File.Open (path + "AddPData2.dat", FileMode.Open);
			}
			BinaryFormatter bf = new BinaryFormatter();
			AddPData st = (AddPData)bf.Deserialize(file);
			file.Close();
			jump_floar=st.jump_floar;
			DefultAddPData();
		} else {
			ResetAddPData ();
			DefultAddPData();
		}

		if (File.Exists (path + "AddQData"+AddQDataVer+".dat") || File.Exists (path + "AddQData1.dat") || File.Exists (path + "AddQData2.dat")) {
			FileStream file;
			if (File.Exists (path + "AddQData"+AddQDataVer+".dat")) {
				file = File.Open (path + "AddQData"+AddQDataVer+".dat", FileMode.Open);
			} else if (File.Exists (path + "AddQData1.dat")) {
				AddQDataVer=1;
				file = File.Open (path + "AddQData1.dat", FileMode.Open);
			} else {
				AddQDataVer=2;
				file = File.Open (path + "AddQData2.dat", FileMode.Open);
			}
			BinaryFormatter bf = new BinaryFormatter();
			AddQData st = (AddQData)bf.Deserialize(file);
			file.Close();
			time_stamp=st.time_stamp;
			DefultAddQData();
		} else {
			ResetAddQData ();
			DefultAddQData();
		}

		//イベントデータの読み込み
		if (File.Exists (path + "EventData"+EventDataVer+".dat") || File.Exists (path + "EventData1.dat") || File.Exists (path + "EventData2.dat")) {
			// The empty branch keeps the recorded version. The other two switch to whichever file
			// exists, and the file is then opened by that version.
			if (File.Exists (path + "EventData"+EventDataVer+".dat")) {

			} else if (File.Exists (path + "EventData1.dat")) {
				EventDataVer=1;
			} else {
				EventDataVer=2;
			}
			BinaryFormatter bf = new BinaryFormatter();
			FileStream file = File.Open (path + "EventData"+EventDataVer+".dat", FileMode.Open);
			ArrayList st = (ArrayList)bf.Deserialize(file);
			file.Close();
			event_data=st;
		} else {
			ResetEventData ();
		}

		//アイテムデータの読み込み
		if (File.Exists (path + "ItemData"+ItemDataVer+".dat") || File.Exists (path + "ItemData1.dat") || File.Exists (path + "ItemData2.dat")) {
			if (File.Exists (path + "ItemData"+ItemDataVer+".dat")) {

			} else if (File.Exists (path + "ItemData1.dat")) {
				ItemDataVer=1;
			} else {
				ItemDataVer=2;
			}
			BinaryFormatter bf = new BinaryFormatter();
			FileStream file = File.Open (path + "ItemData"+ItemDataVer+".dat", FileMode.Open);
			ArrayList st = (ArrayList)bf.Deserialize(file);
			file.Close();
			item_data=st;
		} else {
			ResetItemData ();
		}

		//女の子データ読み込み
		if (File.Exists (path + "GirlsData"+GirlsDataVer+".dat") || File.Exists (path + "GirlsData1.dat") || File.Exists (path + "GirlsData2.dat")) {
			if (File.Exists (path + "GirlsData"+GirlsDataVer+".dat")) {

			} else if (File.Exists (path + "GirlsData1.dat")) {
				GirlsDataVer=1;
			} else {
				GirlsDataVer=2;
			}
			BinaryFormatter bf = new BinaryFormatter();
			FileStream file = File.Open (path + "GirlsData"+GirlsDataVer+".dat", FileMode.Open);
			ArrayList st = (ArrayList)bf.Deserialize(file);
			file.Close();
			girls_data=st;
		} else {
			ResetGirlsData ();
		}

		if (File.Exists (path + "TresureData"+TresureDataVer+".dat") || File.Exists (path + "TresureData1.dat") || File.Exists (path + "TresureData2.dat")) {
			if (File.Exists (path + "TresureData"+TresureDataVer+".dat")) {

			} else if (File.Exists (path + "TresureData1.dat")) {
				TresureDataVer=1;
			} else {
				TresureDataVer=2;
			}
			BinaryFormatter bf = new BinaryFormatter();
			FileStream file = File.Open (path + "TresureData"+TresureDataVer+".dat", FileMode.Open);
			ArrayList st = (ArrayList)bf.Deserialize(file);
			file.Close();
			tresure_data=st;
			Debug.Log("tresure load");
		} else {
			ResetTresureData ();
			Debug.Log("tresure reset");
		}

		// Only the main file's existence is checked. The boss, cristal, box position and box id
		// files are then opened at the same version, so all five must have been written together.
		if (File.Exists (path + "TowerDataMain"+TowerDataVer+".dat") || File.Exists (path + "TowerDataMain1.dat") || File.Exists (path + "TowerDataMain2.dat")) {
			if (File.Exists (path + "TowerDataMain"+TowerDataVer+".dat")) {

			} else if (File.Exists (path + "TowerDataMain1.dat")) {
				TowerDataVer=1;
			} else {
				TowerDataVer=2;
			}
			BinaryFormatter bf = new BinaryFormatter();
			FileStream file = File.Open (path + "TowerDataMain"+TowerDataVer+".dat", FileMode.Open);
			ArrayList st = (ArrayList)bf.Deserialize(file);
			file.Close();
			tower_data=st;

			file = File.Open (path + "TowerDataBoss"+TowerDataVer+".dat", FileMode.Open);
			st = (ArrayList)bf.Deserialize(file);
			file.Close();
			boss_data=st;

			file = File.Open (path + "TowerDataCristal"+TowerDataVer+".dat", FileMode.Open);
			st = (ArrayList)bf.Deserialize(file);
			file.Close();
			cristal_data=st;

			file = File.Open (path + "TowerDataBoxPos"+TowerDataVer+".dat", FileMode.Open);
			st = (ArrayList)bf.Deserialize(file);
			file.Close();
			box_data=st;

			file = File.Open (path + "TowerDataBoxId"+TowerDataVer+".dat", FileMode.Open);
			st = (ArrayList)bf.Deserialize(file);
			file.Close();
			box_id=st;
		} else {
			ResetTowerData ();
		}

		if (File.Exists (path + "ClearTData"+ClearTDataVer+".dat") || File.Exists (path + "ClearTData1.dat") || File.Exists (path + "ClearTData2.dat")) {
			if (File.Exists (path + "ClearTData"+ClearTDataVer+".dat")) {

			} else if (File.Exists (path + "ClearTData1.dat")) {
				ClearTDataVer=1;
			} else {
				ClearTDataVer=2;
			}
			BinaryFormatter bf = new BinaryFormatter();
			FileStream file = File.Open (path + "ClearTData"+ClearTDataVer+".dat", FileMode.Open);
			ArrayList st = (ArrayList)bf.Deserialize(file);
			file.Close();
			clearT_data=st;
			Debug.Log("Load clearT"+clearT_data.Count);
		} else {
			ResetClearTData ();
		}

		// If any act file exists, the packs are emptied, and packs 0 through ActDataId are read in
		// order into their slots. Each of those files must therefore exist.
		if (File.Exists (path + "ActData"+ActDataId+".dat") || File.Exists (path + "ActData1.dat") || File.Exists (path + "ActData2.dat") || File.Exists (path + "ActData3.dat") || File.Exists (path + "ActData4.dat") || File.Exists (path + "ActData5.dat") || File.Exists (path + "ActData6.dat") || File.Exists (path + "ActData7.dat") || File.Exists (path + "ActData8.dat") || File.Exists (path + "ActData9.dat") || File.Exists (path + "ActData0.dat")) {		//略
			ResetActData ();	
			BinaryFormatter bf = new BinaryFormatter();
			for(int i=0; i<=ActDataId; i++){
				FileStream file = File.Open (path + "ActData"+i+".dat", FileMode.Open);
				ArrayList st = (ArrayList)bf.Deserialize(file);
				file.Close();
				act_data_pack[i]=st;
			}
		} else {
			ResetActData();
		}

		if (File.Exists (path + "LifeData"+LifeDataVer+".dat") || File.Exists (path + "LifeData1.dat") || File.Exists (path + "LifeData2.dat")) {
			if (File.Exists (path + "LifeData"+LifeDataVer+".dat")) {

			} else if (File.Exists (path + "LifeData1.dat")) {
				LifeDataVer=1;
			} else {
				LifeDataVer=2;
			}
			BinaryFormatter bf = new BinaryFormatter();
			FileStream file = File.Open (path + "LifeData"+LifeDataVer+".dat", FileMode.Open);
			ArrayList st = (ArrayList)bf.Deserialize(file);
			file.Close();
			life_data=st;
		} else {
			ResetLifeData ();
		}

		{
			// Uses a local ver and assigns GetDataVer from it after both branches. The 1 that
			// ResetGetData sets is replaced by ver.
			string name="GetData";
			int ver;
			ver=GetDataVer;
			if (File.Exists (path + name+ver+".dat") || File.Exists (path + name+1+".dat") || File.Exists (path + name+2+".dat")) {
				if (File.Exists (path + name+ver+".dat")) {

				} else if (File.Exists (path + name+1+".dat")) {
					ver=1;
				} else {
					ver=2;
				}
				BinaryFormatter bf = new BinaryFormatter();
				FileStream file = File.Open (path + name+ver+".dat", FileMode.Open);
				ArrayList st = (ArrayList)bf.Deserialize(file);
				file.Close();
				get_data=st;
			} else {
				ResetGetData ();
			}
			GetDataVer=ver;
		}

		{
			string name="GetPicture";
			int ver;
			ver=GetPictureVer;
			if (File.Exists (path + name+ver+".dat") || File.Exists (path + name+1+".dat") || File.Exists (path + name+2+".dat")) {
				if (File.Exists (path + name+ver+".dat")) {

				} else if (File.Exists (path + name+1+".dat")) {
					ver=1;
				} else {
					ver=2;
				}
				BinaryFormatter bf = new BinaryFormatter();
				FileStream file = File.Open (path + name+ver+".dat", FileMode.Open);
				ArrayList st = (ArrayList)bf.Deserialize(file);
				file.Close();
				get_picture=st;
				// Lists shorter than 160 entries are padded with zeros. AddGetPicture's version
				// change is replaced by ver below.
				if(get_picture.Count<get_picture_num*get_picture_wide){
					AddGetPicture();
				}
			} else {
				ResetGetPicture ();
			}
			GetPictureVer=ver;
		}
		// Counts the pairs whose first value is 1 and adds that count to picture_now on the shared
		// instance. The field is not zeroed first, so the count builds on its current value.
		for (int i = 0; i < get_picture_num; i++) {
			if ((int)get_picture [i * data.get_picture_wide] == 1) {
				data.picture_now++;
			}
		}

		{
			string name="SellZokusei";
			int ver;
			ver=SellZokuseiVer;
			if (File.Exists (path + name+ver+".dat") || File.Exists (path + name+1+".dat") || File.Exists (path + name+2+".dat")) {
				if (File.Exists (path + name+ver+".dat")) {

				} else if (File.Exists (path + name+1+".dat")) {
					ver=1;
				} else {
					ver=2;
				}
				BinaryFormatter bf = new BinaryFormatter();
				FileStream file = File.Open (path + name+ver+".dat", FileMode.Open);
				ArrayList st = (ArrayList)bf.Deserialize(file);
				file.Close();
				sell_zokusei=st;
				if(get_picture.Count<get_picture_num){
					AddGetPicture();
				}
			} else {
				ResetSellZokusei ();
			}
			// As in the two blocks above, the version comes from the local ver.
			SellZokuseiVer=ver;
		}
	}
}
