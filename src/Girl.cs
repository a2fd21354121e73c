/*
 * Builds and animates one character model from save data, in the same way for the player, enemies
 * and a demo mode. Awake caches renderers and bones under GirlBase and builds the mouth keyframe
 * table. SetGirlData must then load the per-type growth table, because SetGirlDataNow and
 * GetCharaData read it. Most public methods first call SetPlayerData, which reloads the stats from
 * demo fields, enemy save fields or player save fields. ModelAnime runs each frame and updates the
 * animator, the body scales, the face, the bust sway and the field height, in that order.
 */
using UnityEngine;
using System.Collections;

public class Girl : MonoBehaviour
{
	public GameObject GirlBase;//キャラクターの親
	public GameObject World;//フィールドの親
	public Transform BaseField;
	public Transform Shadow;

	//取得データ
	public bool setdata = true;
	/// <summary>
	/// Cached in Awake by child path, so renaming a child object in the model leaves these
	/// references null.
	/// </summary>
	private Renderer Body;
	private Renderer Face;
	private Transform Bust;
	private Transform BustTop1;
	private Transform BustTop2;
	private Transform HipR;
	private Transform LegR;
	private Transform FootR;
	private Transform HipL;
	private Transform LegL;
	private Transform FootL;
	private Transform Base;
	private Transform HeadB;
	private Transform MouthSize;
	private Transform MouthU_Base;
	private Transform MouthU;
	private Transform MouthD_Base;
	private Transform MouthD;

	private Renderer Head;
	private Renderer Job;
	private Tex Tex;
	//現在の設定
	private float bust_rate = 0;
	private float body_rate = 0;
	private float leg_rate = 0;
	private int face_pattern = 0;
	/// <summary>
	/// Counts down once per EyeAnime call. Eyes are closed while it is 0 or below.
	/// </summary>
	private int eye_anime_wait;
	/// <summary>
	/// Set by View. SetJob and SetHead show nothing while it is false.
	/// </summary>
	private bool view_now = false;

	//データ
	ArrayList HeadSet = new ArrayList();
	/// <summary>
	/// Twelve slots as pairs: slot job_id*2 shows only when a weapon is requested, and slot
	/// job_id*2+1 shows whenever the character is visible. Null slots are skipped.
	/// </summary>
	ArrayList JobSet = new ArrayList();
	/// <summary>
	/// One ArrayList per type 0 to 9, each holding that type's CSV rows flattened, GirlsDataWide
	/// values per row.
	/// </summary>
	ArrayList EvoData = new ArrayList();
	private int e_lv = 50;//敵のレベルは体を最大サイズにしたいのでこのように定義
	/// <summary>
	/// Horizontal offset added to girls_pos. View reapplies it.
	/// </summary>
	Vector3  girl_pos_add = new Vector3(0,0,0);
	private Vector3 girls_pos;
	/// <summary>
	/// Maps p_job to a JobSet pair and a body texture. Example: p_job 3 gives job_id 1, which
	/// selects JobSet slots 2 and 3.
	/// </summary>
	private int[] set_job_id = new int[] {
		0, //ノーマル
		4, //ナイト
		5, //騎士
		1, //プリースト
		3, //悪魔
		2, //魔女
	};

	private bool EnemyDungeonMode;
	/// <summary>
	/// Number of CSV columns per row. GetCharaData reads column 0 as the type, columns 1 to 3 as
	/// sizes, and columns 4 to 6 as face, hair and color.
	/// </summary>
	private int GirlsDataWide = 0;

	private int g_type = 0;
	private int g_lv = 0;
	private int p_job = 0;
	private int p_body = 0;
	private int p_bust = 0;
	private int p_leg = 0;
	private int g_face = 0;
	private int g_hair = 0;
	private int g_color = 0;
	bool penalty = false;
	bool wepon_now = false;
	/// <summary>
	/// Ratio of current AP to max AP, which scales the target body sizes. Example: 50 of 100 AP
	/// halves a target of 200 to 100.
	/// </summary>
	float penalty_rate = 1;
	#region パーツを取得
	/// <summary>
	/// Caches every part once. Each FindChild path must exist, because later lookups chain through
	/// the result of the one before.
	/// </summary>
	void Awake()
	{
		this.Tex = GetComponent<Tex>();
		Body = GirlBase.transform.FindChild("body").GetComponent<Renderer>();
		Face = GirlBase.transform.FindChild("face").GetComponent<Renderer>();

		JobSet.Add(GirlBase.transform.FindChild("Normal").GetComponent<Renderer>());
		JobSet.Add(null);
		JobSet.Add(GirlBase.transform.FindChild("Priest").GetComponent<Renderer>());
		JobSet.Add(GirlBase.transform.FindChild("Priest_Hat").GetComponent<Renderer>());
		JobSet.Add(null);
		JobSet.Add(GirlBase.transform.FindChild("Devil").GetComponent<Renderer>());
		JobSet.Add(GirlBase.transform.FindChild("Witch").GetComponent<Renderer>());
		JobSet.Add(GirlBase.transform.FindChild("Witch_Hat").GetComponent<Renderer>());
		JobSet.Add(GirlBase.transform.FindChild("Thief").GetComponent<Renderer>());
		JobSet.Add(GirlBase.transform.FindChild("Thief_Hat").GetComponent<Renderer>());
		JobSet.Add(GirlBase.transform.FindChild("Knight").GetComponent<Renderer>());
		JobSet.Add(GirlBase.transform.FindChild("Knight_Hat").GetComponent<Renderer>());

		HeadSet.Add(GirlBase.transform.FindChild("head01").GetComponent<Renderer>());
		HeadSet.Add(GirlBase.transform.FindChild("head02").GetComponent<Renderer>());
		HeadSet.Add(GirlBase.transform.FindChild("head03").GetComponent<Renderer>());
		HeadSet.Add(GirlBase.transform.FindChild("head04").GetComponent<Renderer>());
		HeadSet.Add(GirlBase.transform.FindChild("head05").GetComponent<Renderer>());
		HeadSet.Add(GirlBase.transform.FindChild("head06").GetComponent<Renderer>());
		HeadSet.Add(GirlBase.transform.FindChild("head07").GetComponent<Renderer>());
		HeadSet.Add(GirlBase.transform.FindChild("head08").GetComponent<Renderer>());
		HeadSet.Add(GirlBase.transform.FindChild("head09").GetComponent<Renderer>());
		HeadSet.Add(GirlBase.transform.FindChild("head10").GetComponent<Renderer>());
		HeadSet.Add(GirlBase.transform.FindChild("head11").GetComponent<Renderer>());

		// Lookups that descend from Chest_branch depend on this object being found.
		Transform Bust_branch = GirlBase.transform.FindChild("Hips/Spine/Chest/Chest_branch");
		Bust = GirlBase.transform.FindChild("Hips/Spine/Chest");

		Base = GirlBase.transform.FindChild("Hips");
		HipR = Base.transform.FindChild("RightUpperLeg");
		HipL = Base.transform.FindChild("LeftUpperLeg");
		LegR = HipR.transform.FindChild("RightLowerLeg");
		LegL = HipL.transform.FindChild("LeftLowerLeg");
		FootR = LegR.transform.FindChild("RightFoot");
		FootL = LegL.transform.FindChild("LeftFoot");

		BustTop1 = Bust_branch.transform.FindChild("mune_top");
		BustTop2 = BustTop1.transform.FindChild("mune_top2");

		HeadB = Bust_branch.transform.FindChild("Neck/Head");
		MouthSize = HeadB.transform.FindChild("Face_branch");
		MouthU_Base = MouthSize.transform.FindChild("MouthUpperTop");
		MouthD_Base = MouthSize.transform.FindChild("MouthUnderTop");
		MouthU = MouthU_Base.transform.FindChild("MouthUpperEnd");
		MouthD = MouthD_Base.transform.FindChild("MouthUnderEnd");

		// Rest position, captured before any SetPosX offset is applied.
		girls_pos = GirlBase.transform.localPosition;
		MakeMouthData();
	}
	#endregion

	#region 女の子の身体データ
	//プレイヤーのデータを受け取る
	void SetPlayerData()
	{
		// Source order: demo first, then dungeon enemy, then lab enemy, then player. The
		// multiplication by 1.0f keeps the AP ratio from being integer-divided to 0.
		if(Demo)
		{
			penalty = false;
			penalty_rate = 1;
			g_lv = demo_lv;
			p_job = demo_job;
			p_body = demo_body;
			p_bust = demo_bust;
			p_leg = demo_leg;
			g_type = demo_type;
			g_face = demo_face;
			g_hair = demo_hair;
			g_color = demo_color;
		}else
		if(Enemy && EnemyDungeonMode)
		{//ダンジョン用敵
			penalty = false;
			penalty_rate = Save.data.enemy_ap * 1.0f / Save.data.enemy_apmax;
			// Dungeon enemies use the fixed level 50, which takes SizeData to its top row range.
			g_lv = e_lv;
			p_job = Save.data.e_girls_job;
			p_body = Save.data.e_girls_body;
			p_bust = Save.data.e_girls_bust;
			p_leg = Save.data.e_girls_leg;
			g_type = Save.data.e_girls_type;
			g_face = Save.data.e_girls_face;
			g_hair = Save.data.e_girls_hair;
			g_color = Save.data.e_girls_color;
		}else
		if(Enemy && !EnemyDungeonMode)
		{//ラボ用敵
			penalty = false;
			penalty_rate = Save.data.enemy_ap * 1.0f / Save.data.enemy_apmax;
			g_lv = Save.data.player_lvmax;
			p_job = Save.data.e_girls_job;
			p_body = Save.data.e_girls_body;
			p_bust = Save.data.e_girls_bust;
			p_leg = Save.data.e_girls_leg;
			g_type = Save.data.e_girls_type;
			g_face = Save.data.e_girls_face;
			g_hair = Save.data.e_girls_hair;
			g_color = Save.data.e_girls_color;
		}else
		{//プレイヤー
			// Only the player can have penalty set. MouthAnime reads it to choose the losing mouth
			// shapes.
			penalty = Cal.data.CheckPenalty();
			penalty_rate = Save.data.player_ap * 1.0f / Save.data.player_apmax;
			g_lv = Save.data.player_lv;
			p_job = Save.data.p_girls_job;
			p_body = Save.data.p_girls_body;
			p_bust = Save.data.p_girls_bust;
			p_leg = Save.data.p_girls_leg;
			g_type = Save.data.p_girls_type;
			g_face = Save.data.p_girls_face;
			g_hair = Save.data.p_girls_hair;
			g_color = Save.data.p_girls_color;
		}
	}
	/// <summary>
	/// Writes the working values back to wherever SetPlayerData read them. Demo changes stay in the
	/// demo fields and never reach Save.
	/// </summary>
	void SetSaveData()
	{
		if(Demo)
		{
			demo_job = p_job;
			demo_body = p_body;
			demo_bust = p_bust;
			demo_leg = p_leg;
			demo_type = g_type;
			demo_face = g_face;
			demo_hair = g_hair;
			demo_color = g_color;
		}else
		if(Enemy)
		{
			Save.data.e_girls_job = p_job;
			Save.data.e_girls_body = p_body;
			Save.data.e_girls_bust = p_bust;
			Save.data.e_girls_leg = p_leg;
			Save.data.e_girls_type = g_type;
			Save.data.e_girls_face = g_face;
			Save.data.e_girls_hair = g_hair;
			Save.data.e_girls_color = g_color;
		}else
		{
			Save.data.p_girls_job = p_job;
			Save.data.p_girls_body = p_body;
			Save.data.p_girls_bust = p_bust;
			Save.data.p_girls_leg = p_leg;
			Save.data.p_girls_type = g_type;
			Save.data.p_girls_face = g_face;
			Save.data.p_girls_hair = g_hair;
			Save.data.p_girls_color = g_color;
		}
	}
	//プレイヤーの身体データ設定
	public void SetGirlDataNow(bool force, bool weapon)
	{
		// Reload first, so the comparisons below use the current saved sizes.
		SetPlayerData();
		ArrayList arr = GetCharaData(g_type, g_lv);
		// CeilToInt rounds a scaled target up. Example: 101 at rate 0.5 gives 51.
		int new_body = Mathf.CeilToInt((int)arr[0] * penalty_rate);
		int new_bust = Mathf.CeilToInt((int)arr[1] * penalty_rate);
		int new_leg = Mathf.CeilToInt((int)arr[2] * penalty_rate);
		int pre_body = p_body;
		int pre_bust = p_bust;
		int pre_leg = p_leg;
		bool renew = force;
		if(new_body != p_body)
		{
			// Without force, each part moves halfway toward the target, rounded toward it, so growth
			// spreads over several calls. Example: 100 toward 200 gives 150, then 175, and so on.
			p_body = p_body < new_body ? Mathf.CeilToInt((p_body + new_body)/2f) : Mathf.FloorToInt((p_body + new_body)/2f);
			p_body = force ? new_body : p_body;
			// Any size that differs from its target marks the model for a refresh of face, hair
			// and job.
			if(pre_body != new_body)renew = true;
			SetSaveData();
		}
		if(new_bust != p_bust)
		{
			p_bust = p_bust < new_bust ? Mathf.CeilToInt((p_bust + new_bust)/2f) : Mathf.FloorToInt((p_bust + new_bust)/2f);
			p_bust = force ? new_bust : p_bust;
			if(pre_bust != new_bust)renew = true;
			SetSaveData();
		}
		if(new_leg != p_leg)
		{
			p_leg = p_leg < new_leg ? Mathf.CeilToInt((p_leg + new_leg)/2f) : Mathf.FloorToInt((p_leg + new_leg)/2f);
			p_leg = force ? new_leg : p_leg;
			if(pre_leg != new_leg)renew = true;
			SetSaveData();
		}
		if(renew)
		{
			// Growth in body or leg starts both of those overshoot animations in BodyAnime, and
			// bust growth starts the bust one. Shrinking starts none of them.
			if(pre_body < new_body || pre_leg < new_leg) { body_anime_on = true; leg_anime_on = true; }
			if(pre_bust < new_bust) { bust_anime_on = true; }
			// Face, hair and color come from the level band's row and replace the saved values.
			g_face = (int)GetCharaData(g_type, g_lv)[3];
			g_hair = (int)GetCharaData(g_type, g_lv)[4];
			g_color = (int)GetCharaData(g_type, g_lv)[5];
			SetSaveData();
			SetFace();
			SetHair();
			SetJob(weapon);
			wepon_now = weapon;
		}else{
			// Without size changes, the job pieces are only redrawn when the weapon state flips.
			if(wepon_now != weapon)
			{
				SetJob(weapon);
				wepon_now = weapon;
			}
		}
	}
	//CSVの項目数を取得しセットする
	public void SetGirlData(ArrayList GirlsData, int data_wide)
	{
		GirlsDataWide = data_wide;
		int now_type = 0;
		for(int i = 0; i < 10; i++)
		{
			ArrayList CharaData = new ArrayList();
			// Integer division ignores a trailing partial row.
			for(int j = 0; j < GirlsData.Count / GirlsDataWide; j++)
			{
				now_type = (int)GirlsData[j * GirlsDataWide + 0];
				if(now_type == i)
				for(int k = 0; k < GirlsDataWide; k++)
				CharaData.Add((int)GirlsData[j * GirlsDataWide + k]);
			}
			EvoData.Add(CharaData);
		}
	}
	//種類とレベルから身体データ算出
	ArrayList GetCharaData(int type, int lv)
	{
		ArrayList CharaData = new ArrayList();
		//25刻みでサイズ算出
		lv = lv > 100 ? 100 : lv;
		ArrayList Data = (ArrayList)EvoData[type >= 0 ? type : 0];
		CharaData.Add(SizeData(Data, 1, lv));
		CharaData.Add(SizeData(Data, 2, lv));
		CharaData.Add(SizeData(Data, 3, lv));
		CharaData.Add((int)Data[CharaLvRenge(lv) * GirlsDataWide + 4]);
		CharaData.Add((int)Data[CharaLvRenge(lv) * GirlsDataWide + 5]);
		CharaData.Add((int)Data[CharaLvRenge(lv) * GirlsDataWide + 6]);
		return CharaData;
	}
	/// <summary>
	/// Maps a level to row 0 below 25, row 1 for 25 to 49, and row 2 from 50 up.
	/// </summary>
	int CharaLvRenge(int lv)
	{
		int renge = 0;
			renge += lv >= 25 ? 1 : 0;
			renge += lv >= 50 ? 1 : 0;
		return renge;
	}
	/// <summary>
	/// Linear interpolation of column add between row data_number and the next row, floored.
	/// Example: lv 30 with row 1 at 100 and row 2 at 200 gives 100 + floor(100*5/25) = 120. lv 100
	/// gives exactly row 3.
	/// </summary>
	int SizeData(ArrayList Data, int add, int lv)
	{
		int add_lv;
		int div;
		int data_number;
		if(lv < 25)
		{
			add_lv = 1;
			div = 25;
			data_number = 0;
		}else
		if(lv < 50)
		{//サイズ補正を反映
			add_lv = 25;
			div = 25;
			data_number = 1;
		}else
		{//サイズ補正を反映
			add_lv = 50;
			div = 50;
			data_number = 2;
		}
		return (int)Data[data_number * GirlsDataWide + add] + Mathf.FloorToInt(((int)Data[(data_number+1) * GirlsDataWide + add] - (int)Data[data_number * GirlsDataWide + add])* 1f * (lv - add_lv) / div);
	}
	
	//表示非表示
	public void View(bool view, bool weapon)
	{
		SetPlayerData();
		bool view_on = true;
		view_now = (view && view_on);
		Body.enabled = (view && view_on);
		Face.enabled = (view && view_on);
		SetJob(weapon);
		SetPosX(girl_pos_add.x);
	}
	public void SetPosX(float pos_x)
	{
		girl_pos_add = new Vector3(pos_x, 0,0);
		GirlBase.transform.localPosition = girls_pos + girl_pos_add;
	}
	/// <summary>
	/// Example: scale 0.1 gives a uniform scale of 0.5.
	/// </summary>
	public void SetScale(float scale)
	{
		GirlBase.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f) + new Vector3(scale, scale, scale);
	}
	/// <summary>
	/// Reads the world position, while SetPosX writes a local offset.
	/// </summary>
	public float GetPosX()
	{
		return GirlBase.transform.position.x;
	}
	public void SetDirY(int rot_y)
	{
	}

	//頭に冠をつける
	public void SetHead()
	{
		SetPlayerData();
		for(int i = 0; i < HeadSet.Count ; i++)
		{
			Head = ((Renderer)HeadSet[i]);
			if(Head != null)
			{
				Head.enabled = (g_hair == i && view_now);
			}
		}
	}
	//女の子の服装を変える
	public void SetJob(bool weapon)
	{
		SetPlayerData();
		// p_job must be 0 to 5 to index set_job_id.
		int job_id = set_job_id[p_job]; 
		for(int i = 0; i < JobSet.Count ; i++)
		{
			Job = ((Renderer)JobSet[i]);
			if(Job != null)
			{
				// Example: job_id 5 with weapon false shows only slot 11. With weapon true, slot
				// 10 is shown as well.
				Job.enabled = ((job_id*2 == i && weapon) || job_id*2+1 == i) && view_now;
			}
		}
		SetBody();
		SetHead();
	}
	/// <summary>
	/// Texture choice depends on job and on whether the level is below 30. Example: job_id 2 at
	/// level 10 gives index 5.
	/// </summary>
	public void SetBody()
	{
		 Tex.Set(Body, set_job_id[p_job]*2 + (g_lv >= 30 ? 0 : 1), true, 512f, 256f, 2);
	}

	/// <summary>
	/// Example: g_face 3, face_pattern 1, eyes closed gives 3 + 22 + 11 = 36.
	/// </summary>
	public void SetFace()
	{
		 Tex.Set(Face, g_face + face_pattern*22 + (eye_open ? 0 : 11), false, 192f, 152f, 11);
	}
	public void SetHair()
	{
		// A negative hair index falls back to head 0.
		Head = ((Renderer)HeadSet[g_hair >= 0 ? g_hair : 0]);
		Tex.Set(Head, g_color, true, 160f, 256f, 12);
	}
	#endregion

	#region アニメーション

	/// <summary>
	/// Order matters. BodyAnime updates bust_rate before BustAnime reads it, and SetField runs
	/// last, so it measures the feet after this frame's scaling.
	/// </summary>
	public void ModelAnime(bool town_mode)
	{
		MotionAnime();
		BodyAnime(town_mode);
		FaceAnime();
		BustAnime();
		SetField(town_mode);
	}

	//胸揺れ
	float bust_speed = 0;
	float bust_updown_pre = 0;
	float swing_wide = 0;
	float swing_time = 0;
	float arg1_x = 0;//sin値
	float arg1_x1 = 0;
	Vector3 top_pos_pre = new Vector3(0,0,0);
	public bool Enemy = false;

	/// <summary>
	/// Sway is driven by how far BustTop1 moved in the world since the last call. bust_speed is a
	/// running average of that movement, with vertical motion weighted by 5.
	/// </summary>
	void BustAnime()
	{
		Vector3 pos = BustTop1.position;
		float bust_updown = (pos.y - top_pos_pre.y)*5;
		float bust_right = (pos.x - top_pos_pre.x);
		bust_speed = (bust_speed +  Mathf.Abs(bust_updown) + Mathf.Abs(bust_right))/2;
		// A new swing is picked up only when vertical motion turns from downward to upward and the
		// scaled speed exceeds the current width. The width then averages toward the lower of the
		// speed and 10 + bust_rate/80. Example: at bust_rate 800 that limit is 20.
		if(bust_updown * bust_updown_pre < 0 && bust_updown > 0 && bust_speed*40000 > swing_wide)
		{//方向が変わった時
			swing_wide = bust_speed*40000 < 10+bust_rate/80 ? (swing_wide+bust_speed*40000)/2 : (swing_wide+10 + bust_rate/80)/2;
		}
		// The phase advances faster for wider swings. Example: a width of 30 adds 13 degrees per
		// call.
		swing_time = (swing_time + 10 + Mathf.CeilToInt(swing_wide/10f)) % 360;
		// Decays 3% per call while above 1. A width of 30 from BustSwing falls to about 1 after
		// roughly 112 calls.
		swing_wide = swing_wide > 1 ? swing_wide * 0.97f  : swing_wide;
		arg1_x  = Mathf.Sin(swing_time*Mathf.PI/180) * swing_wide;
		// Lags the first segment by one radian, so the tip trails the base.
		arg1_x1  = Mathf.Sin(swing_time*Mathf.PI/180-1f) * swing_wide;
		//胸の位置設定
		BustTop1.localPosition = new Vector3(0, -0.02f, 0.055f);
		// Resting tilt of 80 degrees, plus the swing and a size term, minus a third of the chest
		// pitch when that pitch is between 0 and 90.
		BustTop1.localEulerAngles = new Vector3(80 + arg1_x + bust_rate*0.015f - (Bust.localEulerAngles.x > 0 && Bust.localEulerAngles.x < 90 ? Bust.localEulerAngles.x/3 : 0 ), 0, 0);
		BustTop2.localEulerAngles = new Vector3(arg1_x1, 0, 0);
		bust_updown_pre = bust_updown;
		top_pos_pre = pos;
	}
	public void BustSwing()
	{
		swing_wide = 30;
	}
	//身体の揺れ
	void BodyAnime(bool town_mode)
	{
		SetPlayerData();
		int new_bust = p_bust;
		int new_body = p_body;
		int new_leg = p_leg;
		if(bust_anime_on)
		{
			if(new_bust+300 > bust_rate)
			{
				bust_rate = (new_bust  + 400  + bust_rate*7)/8f;
				bust_rate = town_mode ? new_bust+400  : bust_rate;
				SetBody();
			}else{
				bust_anime_on = false;
			}
		}else{
			bust_rate = (new_bust + bust_rate*4)/5;
			bust_rate = new_bust;
			SetBody();
		}
		if(body_anime_on)
		{
			if(new_body+50 > body_rate)
			{
				body_rate = (new_body + 100 + body_rate*5)/6;
				body_rate = town_mode ? new_body+100 : body_rate;
			}else{
				body_anime_on = false;
			}
		}else{
			body_rate = (new_body + body_rate*4)/5;
			body_rate = new_body;
		}
		if(leg_anime_on)
		{
			if(new_leg+50 > leg_rate)
			{
				leg_rate = (new_leg + 100 + leg_rate*5)/6;
				leg_rate = town_mode ? new_leg+100 : leg_rate;
			}else{
				leg_anime_on = false;
			}
		}else{
			leg_rate = (new_leg + leg_rate*4)/5;
			leg_rate = new_leg;
		}
		// Bone scales grow linearly with the rates. Example: bust_rate 1000 gives BustTop1 a scale
		// of (0.98, 1.0, 1.0).
		BustTop1.localScale = new Vector3(0.85f , 0.4f, 0.8f) + new Vector3(0.13f , 0.6f, 0.2f)/ 1000 * bust_rate;
		BustTop2.localScale = new Vector3(1f , 1f, 1f) + new Vector3(0 , 0.3f, 0)/ 1000 * bust_rate;
		HipR.localScale = new Vector3(1f , 1f, 1f) + new Vector3(0 , 0.15f, 0)/ 1000 * leg_rate;
		HipL.localScale = new Vector3(1f , 1f, 1f) + new Vector3(0 , 0.15f, 0)/ 1000 * leg_rate;
		LegR.localScale = new Vector3(1f , 1f, 1f) + new Vector3(0 , 0.3f, 0)/ 1000 * leg_rate;
		LegL.localScale = new Vector3(1f , 1f, 1f) + new Vector3(0 , 0.3f, 0)/ 1000 * leg_rate;
		// Lab enemies are drawn 1.3 times larger. Example: body_rate 1000 adds 0.2 to every axis.
		Base.localScale = new Vector3(0.95f , 0.95f, 0.95f)*(Enemy && !EnemyDungeonMode ? 1.3f : 1.0f) + new Vector3(0.2f , 0.2f, 0.2f)/ 1000 * body_rate;
		// The head shrinks as the body grows. Example: body_rate 1000 gives 0.85.
		HeadB.localScale = new Vector3(1f , 1f, 1f) - new Vector3(0.15f , 0.15f, 0.15f)/ 1000 * body_rate;
		// Combined body and leg size, exposed through GetBodyRate.
		body_scale = Mathf.CeilToInt(body_rate + leg_rate);
		if(EnemyDungeonMode)
		{
			GirlBase.transform.localEulerAngles = new Vector3(10, 0, 0);
		}else
		{
			GirlBase.transform.localEulerAngles = new Vector3(0, 180, 0);
		}
	}
	public int GetBodyRate()
	{
		return body_scale;
	}
	
	string action = "None";
	string action_pre = "None";
	/// <summary>
	/// Consumes one pending action per call. Once the animator state reaches the requested action,
	/// every other bool is cleared. "Clear" resets all bools without selecting a new one.
	/// </summary>
	void MotionAnime()
	{
		if(GirlBase.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash("Base." + action))
		{
			GirlBase.GetComponent<Animator>().SetBool("Attack",false);
			GirlBase.GetComponent<Animator>().SetBool("Walk",false);
			GirlBase.GetComponent<Animator>().SetBool("Happy",false);
			GirlBase.GetComponent<Animator>().SetBool("Surprise",false);
			GirlBase.GetComponent<Animator>().SetBool("Devil",false);
			GirlBase.GetComponent<Animator>().SetBool(action,true);
			action_pre = action;
			action = "None";
		}
		if(action != "None")
		{//アクション指定があれば変更
			if(action == "Clear")
			{//P考えるポーズ解除
				GirlBase.GetComponent<Animator>().SetBool("Attack",false);
				GirlBase.GetComponent<Animator>().SetBool("Walk",false);
				GirlBase.GetComponent<Animator>().SetBool("Happy",false);
				GirlBase.GetComponent<Animator>().SetBool("Surprise",false);
				GirlBase.GetComponent<Animator>().SetBool("Devil",false);
				action_pre = "None";
				action = "None";
			}else{
				// Only the previous bool is switched off. The others keep their values until a
				// Clear request or the state match above.
				if(action_pre != "None" && action_pre != action)
				{
					GirlBase.GetComponent<Animator>().SetBool(action_pre,false);
				}
				GirlBase.GetComponent<Animator>().SetBool(action,true);
				action_pre = action;
				action = "None";
			}
		}
	}
	public bool CheckAction(string name)
	{
		return GirlBase.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(name);
	}

	//表情
	void FaceAnime()
	{
		EyeAnime();
		MouthAnime();
	}
	//目のアニメ処理
	bool eye_open = true;
	void EyeAnime()
	{//0以下で目を閉じる
		// The counter runs from a random 10 to 299 down to -10, so eyes stay shut for about 11
		// calls per blink.
		if(eye_anime_wait > -10)
		{
			eye_anime_wait --;
		}else
		{
			eye_anime_wait = Random.Range(10, 300);
		}
		eye_open = eye_anime_wait > 0 ? true : false;
		SetFace();
	}
	/// <summary>
	/// Chooses a mouth pattern from the current animator state, lets a forced pattern override it,
	/// then steps through that pattern's keyframes.
	/// </summary>
	void MouthAnime()
	{ //通常 被食事中 被食直前
		SetPlayerData();
		if(CheckAnimeNow("Attack"))
		{//口を食べポーズ
			mouth_pattern = penalty ? 2 : 0;
		}
		if(CheckAnimeNow("Wait"))
		{
			// Returning to Wait cancels any forced mouth pattern.
			mouth_pattern_force = -1;
		}
		if(CheckAnimeNow("Walk"))
		{//口を食べポーズ
			mouth_pattern = penalty ? 3 : 1;
		}
		if(CheckAnimeNow("Happy"))
		{//口を食べポーズ
			mouth_pattern = penalty ? 2 : 1;//負けていたら負けパターン
		}
		if(CheckAnimeNow("Surprise"))
		{//口を食べポーズ
			mouth_pattern = 3;
		}
		if(CheckAnimeNow("Rerax1"))
		{//口を食べポーズ
			mouth_pattern = 3;
		}
		if(CheckAnimeNow("Rerax2"))
		{//口を食べポーズ
			mouth_pattern = 3;
		}
		//強制口指定
		if(mouth_pattern_force != -1)
		{
			mouth_pattern = mouth_pattern_force;
		}

		// A change of animator state restarts the keyframe index.
		if(act_id != GetAnimeNow())
		{//動作変更
			act_id = GetAnimeNow();
			mouth_anime = 0;
		}
		// Applies the blend between keyframe mouth_anime and the next one, using the rate from
		// before this call's increment.
		int mouth_anime_num = SetM(mouth_anime, mouth_anime+1, mouth_anime_rate);//口のアニメパターン数を取得
		// At 0.1 per call, the keyframe advances about every ten calls.
		mouth_anime_rate += mouth_anime_rate_speed;
		if(mouth_anime_rate > 1)
		{
			mouth_anime_rate --;
			mouth_anime ++;
			// Every pattern built in MakeMouthData has two keyframes, so the index returns to 0
			// after each step.
			if(mouth_anime + 1 >= mouth_anime_num)
			{//アニメパターン限界値になったら先頭に戻す
				mouth_anime = 0;
			}
		}
	}
	public void ChangeBattleMode()
	{
		mouth_pattern = 0;
		MouthAnime();
	}

	/// <summary>
	/// Each M call appends one keyframe of nine values to Md. MSet.Add closes a pattern and starts
	/// a new list, so the six pattern indices are 0 to 5.
	/// </summary>
	void MakeMouthData()
	{//大きさ　角度　上口表情　下口表情 横のびUG上　LR上　UG下　LR下 
		M(0.8f	, 0.8f	, 353	, 335		,0		,0		,0, 0	, 2);	//通常口
		M(0.8f	, 0.8f	, 353	, 335		,0		,0		,0, 0	, 2);	//涙
		MSet.Add(Md);
		Md = new ArrayList();
		M(1.0f	, 1.0f	, 337	, 25		,0		,0		,0, 0	, 0);	//閉じ
		M(1.0f	, 1.0f	, 337	, 25		,0		,0		,0, 0	, 0);	//閉じ
		MSet.Add(Md);
		Md = new ArrayList();
		M(0.8f	, 0.8f	, 338	, 335		,64	, 45	,36	, 79	, 1);	//エッチ
		M(0.8f	, 0.8f	, 338	, 335		,64	, 45	,36	, 79	, 1);	//エッチ
		MSet.Add(Md);
		Md = new ArrayList();
		M(0.7f	, 0.8f	, 328	, 334		,55	, 47	,27	, 25	, 1);	//エッチ
		M(0.7f	, 0.8f	, 328	, 334		,55	, 47	,27	, 25	, 1);	//エッチ
		MSet.Add(Md);
		Md = new ArrayList();
		M(0.8f	, 0.8f	, 353	, 335		,0		,0		,0	, 0		, 0);	// 照れ
		M(0.8f	, 0.8f	, 353	, 335		,0		,0		,0	, 0		, 0);	// 照れ
		MSet.Add(Md);
		Md = new ArrayList();
		M(0.6f	, 0.7f	, 328	, 14		,0		,0		,0	, 0		, 1);	// 笑い
		M(0.6f	, 0.7f	, 328	, 14		,0		,0		,0	, 0		, 1);	// 笑い
		MSet.Add(Md);
		Md = new ArrayList();
	}
	ArrayList Md = new ArrayList();
	ArrayList MSet = new ArrayList();
	int Md_pattern = 9;
	/// <summary>
	/// Lower rotations below 180 are stored plus 360, so blending with values near 335 does not
	/// sweep the long way. Example: 25 is stored as 385.
	/// </summary>
	void M(float size_u, float size_d, float rot_u, float rot_d, float posy_u, float posz_u, float posy_d, float posz_d, int face)
	{
		Md.Add(size_u);
		Md.Add(size_d);
		Md.Add(rot_u);
		Md.Add(rot_d < 180 ? rot_d + 360 : rot_d);
		Md.Add(posy_u);
		Md.Add(posz_u);
		Md.Add(posy_d);
		Md.Add(posz_d);
		Md.Add(face);
	}
	/// <summary>
	/// Blends two keyframes of the current pattern into the mouth bones while setdata is true, and
	/// takes face_pattern from the first keyframe. Returns the keyframe count, 2 for every pattern
	/// here.
	/// </summary>
	int SetM(int id_1, int id_2, float rate)
	{
		ArrayList Md = (ArrayList)MSet[mouth_pattern];
		if(setdata)
		{
		MouthU_Base.transform.localScale = new Vector3((float)Md[id_1*Md_pattern+0] * (1-rate) + (float)Md[id_2*Md_pattern+0] * rate, 1, 1);
		MouthD_Base.transform.localScale = new Vector3((float)Md[id_1*Md_pattern+1] * (1-rate) + (float)Md[id_2*Md_pattern+1] * rate, 1, 1);
		MouthU.transform.localEulerAngles = new Vector3((float)Md[id_1*Md_pattern+2] * (1-rate) + (float)Md[id_2*Md_pattern+2] * rate, 0, 0);
		MouthD.transform.localEulerAngles = new Vector3((float)Md[id_1*Md_pattern+3] * (1-rate) + (float)Md[id_2*Md_pattern+3] * rate, 0, 0);
		// Offsets are stored in ten-thousandths and added to fixed rest positions.
		MouthU_Base.transform.localPosition = new Vector3(0, ((float)Md[id_1*Md_pattern+4] * (1-rate) + (float)Md[id_2*Md_pattern+4] * rate)/10000, ((float)Md[id_1*Md_pattern+5] * (1-rate) + (float)Md[id_2*Md_pattern+5] * rate)/10000) + new Vector3(0,0.0044f,-0.017f);
		MouthD_Base.transform.localPosition = new Vector3(0, ((float)Md[id_1*Md_pattern+6] * (1-rate) + (float)Md[id_2*Md_pattern+6] * rate)/10000, ((float)Md[id_1*Md_pattern+7] * (1-rate) + (float)Md[id_2*Md_pattern+7] * rate)/10000) + new Vector3(0,0.0085f,-0.0146f);
		face_pattern = (int)Md[id_1*Md_pattern+8];
		}
		return Md.Count / Md_pattern;//パターン数を返す
	}
	public bool CheckAnimeNow(string act)
	{
		bool anime_now = false;
		anime_now = GetAnimeNow() == Animator.StringToHash("Base." + act);
		return anime_now;
	}
	int GetAnimeNow()
	{
		return GirlBase.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).fullPathHash;
	}

	/// <summary>
	/// Computes a target height, field_my: fixed for the player, from BaseField and body size for
	/// enemies, with a sine bob in dungeon mode. field_y is half the signed gap to the reference
	/// height. Outside town mode, World moves by that half each call. In town mode, World is placed
	/// directly.
	/// </summary>
	void SetField(bool town_mode)
	{
		float World_y = 0;
		float field_my = !Enemy ? -4.3f : !EnemyDungeonMode ? BaseField.transform.position.y  - 1.1f + (Save.data.p_girls_body + Save.data.p_girls_body)/2000f :  BaseField.transform.position.y  + 3 + Mathf.Sin(((fly_anime) * Mathf.PI)/100) / 4 + (Save.data.p_girls_body + Save.data.p_girls_body)/1000f - appear_y;//appear_yは出現しただけ 飛んでいないので引いておく
		if(EnemyDungeonMode)
		{
			// fly_anime grows by 3 per call, so the sine bob repeats about every 67 calls.
			fly_anime += 3;
			// Dungeon mode measures against the hips. The other modes measure against the lower
			// foot.
			field_y = (field_my < GetField2Y() ? -1 : 1) * (Mathf.Abs(field_my - GetField2Y()) * 0.5f);
			World_y = field_my + (GetField2Y() - GetFieldY())/2f;
			Shadow.transform.localScale = new Vector3(4.5f, 4.5f, 4.5f);
		}else
		{
			field_y = (field_my < GetFieldY() ? -1 : 1) * (Mathf.Abs(field_my - GetFieldY()) * 0.5f);
			World_y = field_my + (GetField2Y() - GetFieldY())/2f;
			if(Enemy)
			Shadow.transform.localScale = new Vector3(0.1f, 0.1f, 1);
		}
		if(town_mode)
		{
			World.transform.position = new Vector3(World.transform.position.x, World_y, World.transform.position.z);
		}else
		{
			World.transform.position += new Vector3(0, field_y, 0);
		}
	}
	//地面から足先までの距離 元の高さ
	float field_y = 50;
	/// <summary>
	/// Height of whichever foot is lower in the world.
	/// </summary>
	float GetFieldY(){
		return FootL.transform.position.y < FootR.transform.position.y ? FootL.transform.position.y : FootR.transform.position.y;
	}
	float GetField2Y(){
		return Base.transform.position.y;
	}
	//現在の高さを押させる
	public void ForceFieldY()
	{
		field_y = GetFieldY();
	}
	//登場用 出現しただけSetFieldが鬼畜に成り過ぎるからフラグで飛ばす
	float appear_y = 0;
	int fly_anime = 0;
	/// <summary>
	/// Stores an entrance offset that the dungeon target subtracts, then applies the field once
	/// without town mode.
	/// </summary>
	public void SetAppearY(float num)
	{
		appear_y = num;
		SetField(false);
	}
	#endregion
	bool bust_anime_on = false;
	bool body_anime_on = false;
	bool leg_anime_on = false;

	int body_scale = 0;//スケールと飛ばす用
	int mouth_pattern = 0;
	int mouth_anime = 0;
	float mouth_anime_rate = 0;
	int act_id = 0;

	/// <summary>
	/// Sets both values, so the pattern holds through MouthAnime until the next Wait state clears
	/// the force.
	/// </summary>
	void ForceMouthPattern(int num)
	{
		this.mouth_pattern_force = num;
		this.mouth_pattern = num;
	}
	float mouth_anime_rate_speed = 0.1f;
	int mouth_pattern_force = -1;

	//アニメを指定する
	public void SetAction(string act, string act_name)
	{
		if(action_name != act_name)
		{
			action = act;
			action_name = act_name;
		}
	}
	string action_name = "Wait";
	public void ResetAction()
	{
		// Empties the remembered previous action name, which MotionAnime compares with the next
		// request.
		action_pre = string.Empty;
	}

	//デモ関連
	bool Demo = false;
	int demo_lv = 0, demo_job = 0, demo_body = 0, demo_bust = 0, demo_leg = 0, demo_type = 0, demo_face = 0, demo_hair = 0, demo_color = 0;
	//関連データ設定
	public void SetDemoMode(bool mode, int lv, int type, int job)
	{
		if(mode)
		{
			Demo = true;
			demo_lv = lv;
			demo_type = type;
			demo_job = job;
		}else{
			Demo = false;
		}
	}
	//表情と動作を指定する
	public void SetDemoAction(int act)
	{
		if(act == 0)
		{
			SetAction("Clear", "DemoWait");
			ForceMouthPattern(4);
		}else if(act == 1)
		{
			SetAction("Clear", "DemoGood");
			ForceMouthPattern(1);
		}else if(act == 2)
		{
			SetAction("Surprise", "DemoSurprise");
		}else if(act == 3)
		{
			SetAction("Clear", "DemoCool");
			ForceMouthPattern(0);
		}else if(act == 4)
		{
			SetAction("Happy", "DemoHappy");
			ForceMouthPattern(1);
		}
	}
	public void SetEnemyDungeonMode(bool on)
	{
		EnemyDungeonMode = on;
	}
}
