/*
 * Plain serializable containers whose fields are all ints: a frequently changing set (money,
 * levels, field position), a player progress set (save spot, floor, stones, treasure counts, job
 * and type), two one-field add-on records, and a system set with a sound switch and a
 * version-style number per data section. None has methods, so other code reads and writes the
 * fields directly.
 */
using UnityEngine;

/// <summary>
/// Unity's serializer picks up only public fields of serializable types, so any field added to
/// these classes should stay a public int like the rest.
/// </summary>
[System.Serializable]
class QuickData{
	public int money;
	//プレイヤーデータ
	public int player_ap;
	public int player_lv;
	public int player_mp;
	public int enemy_ap;
	//プレイヤーの経験値
	public int player_exp;
	public int player_atk;
	//プレイヤーの座標/最後に寝たスポットの座標
	public int player_open_num;
	public int player_f_x;
	public int player_f_y;
	public int player_f_rot;
	public int enemy_f_x;
	public int enemy_f_y;
	public int field_HP;
}

[System.Serializable]
class PlayerData{
	//プレイヤーデータ
	public int player_critical;
	public int player_cri_next;
	//プレイヤーの寝たスポットの座標
	public int save_f_x;
	public int save_f_y;
	//プレイヤーのいる階層
	public int player_f_layer;
	//プレイヤーのいるマップ
	public int player_map_id;
	//持ってる魔石
	public int stone_stock;
	//余った魔石
	public int stone_over;
	//お宝３種　n/n　n_max/n_max　ap石
	public int tresure_box;
	public int tresure_cristal;
	public int t_box_max;
	public int t_cristal_max;
	public int t_ap_stone;
	//プレイヤーのジョブ
	//プレイヤーのタイプ
	public int p_girls_job;
	public int p_girls_type;
	public int p_girls_type_pre;
	//敵のジョブ
	//敵のタイプ
	public int e_girls_job;
	public int e_girls_type;
	//ふっかつの回数
	public int restert_counter;
	public int clear_layer;
	public int player_lvmax;
	public int player_skill_use;
	public int zoom_on;
}

[System.Serializable]
class AddPData{
	//マップデータ
	public int jump_floar;
}

[System.Serializable]
class AddQData{
	//時間経過用
	public int time_stamp;
}

[System.Serializable]
class SystemData{
	public int sound_on;
	public int PlayerDataVer;
	public int AddPDataVer;
	public int AddQDataVer;
	public int EventDataVer;
	public int ItemDataVer;
	public int JewelDataVer;
	public int GirlsDataVer;
	public int TresureDataVer;
	public int QuickDataVer;
	public int TowerDataVer;
	public int ClearTDataVer;
	public int ActDataId;
	public int LifeDataVer;
	public int GetDataVer;
	public int GetPictureVer;
	public int SellZokuseiVer;
}

//int　で保存
