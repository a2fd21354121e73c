/*
 * Drives an in-game menu panel built from prefab rows, a yes/no dialog and a tower reward browser,
 * all drawn by setting texture frames through Tex. Make must run first: it fills MenuList with
 * four entries per row (Renderer, Collider, ClickCheck, TextMesh), which View, CheckBtn and
 * ChangeView read as i*4+k. A caller polls CheckBtn each frame and then reads GetBtnId, where row
 * numbers and 0 come from the menu and 100+ or 200+ from the dialog. The tower views need
 * SetTowerData first; they read the reward tables together with Save.data and write clear_layer
 * and jump_floar back into it.
 */
using UnityEngine;
using System.Collections;

public class Menu : MonoBehaviour {
	
	public Renderer MenuBase;
	public Collider MenuBase_c;
	public ClickCheck MenuBase_cl;
	
	public GameObject MenuListPfab;
	public GameObject MenuTextPfab;
	
	public Tex Tex;
	
	public Renderer YesNoBase;
	public Collider YesNoBase_c;
	public Renderer YesNoBack;
	public Renderer YesNoName;
	public Renderer YesBtn;
	public Collider YesBtn_c;
	public ClickCheck YesBtn_cl;
	public Renderer NoBtn;
	public Collider NoBtn_c;
	public ClickCheck NoBtn_cl;
	
	public World World;
	
	public Renderer TowerName;
	public TowerTresure TowerTresure1;
	public TowerTresure TowerTresure2;
	public TowerTresure TowerTresure3;
	public TowerTresure TowerTresure4;
	
	public Renderer cursorR_R;
	public Collider cursorR_C;
	public ClickCheck cursorR;
	public Renderer cursorL_R;
	public Collider cursorL_C;
	public ClickCheck cursorL;
	
	public Renderer M_10;
	public Renderer M_1;
	public Renderer M_F;

	public Renderer Tower_start_base;
	public Renderer Tower_startbtnL;
	public Collider Tower_startbtnL_c;
	public ClickCheck Tower_startbtnL_cl;
	public Renderer Tower_startbtnR;
	public Collider Tower_startbtnR_c;
	public ClickCheck Tower_startbtnR_cl;
	public TextMesh Tower_start_num;

	private ArrayList MenuList = new ArrayList();
	private ArrayList TresureData = new ArrayList();
	/// <summary>
	/// Number of ints per TresureData row. It stays 0 until SetTowerData runs, and the row loops
	/// divide by it, so an integer divide by zero throws if the tower methods run before that call.
	/// </summary>
	private int TresureDataWide = 0;
	private ArrayList TypeData = new ArrayList();
	/// <summary>
	/// Tower browser page; each page shows four rows, so page p starts at row p*4 in GetTreD.
	/// </summary>
	private int page_id;
	private int TypeDataWide = 0;
	
	public TalkEvent Event;
	
	private int btn_id;
	/// <summary>
	/// Id the dialog was opened with; CheckBtn adds it to the Yes and No result codes.
	/// </summary>
	private int forcus_id;
	
	private Vector3 text_scale = new Vector3(0.009658579f, 0.01931716f, 0.1609764f);
	/// <summary>
	/// Main-page (menu id 0) texture frame for each row, indexed by row number, so the main page
	/// supports at most nine rows.
	/// </summary>
	private int[] view_id = new int[]{0,1,34,3,9,4,6,5,2};
	
	void Start () {
		Tex.Set(M_F,10,false,120f,78f,11);
	}
	
	#region create
	private int menu_id;

	public void Make(int size_y){
		for(int i = 0; i < size_y; i++){
			GameObject r = Instantiate(MenuListPfab);
			r.transform.parent = transform;
			r.transform.localScale = new Vector3(15f, 15f, 1f);
			r.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
			// size_y/2 is already integer division, so rows run top to bottom 0.75 apart; with 9
			// rows, row 0 sits at 4.1*0.75 = 3.075 and row 8 at -3.9*0.75 = -2.925.
			r.transform.localPosition = new Vector3(0f, (Mathf.FloorToInt(size_y/2)-i+0.1f)*0.75f, 0f);
			MenuList.Add(r.GetComponent(typeof (Renderer)) as Renderer);
			MenuList.Add(r.GetComponent(typeof (Collider)) as Collider);
			MenuList.Add(r.GetComponent(typeof (ClickCheck)) as ClickCheck);
			
			GameObject m = Instantiate(MenuTextPfab);
			m.transform.parent = r.transform;
			m.transform.localScale = text_scale/1.8f;
			m.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
			m.transform.localPosition = new Vector3(0.099f, 0.048f, 1f);
			MenuList.Add(m.GetComponent(typeof (TextMesh)) as TextMesh);
		}
		Tex.Set(NoBtn,1,false,160f,56f,2);
		// Everything starts hidden, and the main page (id 0) is drawn ready for the first
		// View(true).
		View(false);
		YesNoView(false,0);
		
		ChangeView(0);
	}

	#endregion create

	#region base

	public void View(bool view){
		MenuBase.enabled = view;
		MenuBase_c.enabled = view;
		
		// The floor number is split into digit frames, for example layer 23 gives tens frame 2 and
		// ones frame 3; the tens digit appears only from floor 10, and all three digits appear
		// only in Dungeon mode.
		M_10.enabled = (view && Save.data.player_f_layer >= 10 && World.GetFieldMode("Dungeon"));
		M_1.enabled = (view && World.GetFieldMode("Dungeon"));
		M_F.enabled = (view && World.GetFieldMode("Dungeon"));
		Tex.Set(M_10,Mathf.FloorToInt(Save.data.player_f_layer/10),false,120f,78f,10);
		Tex.Set(M_1,Save.data.player_f_layer%10,false,120f,78f,10);
		
		for(int i = 0; i < MenuList.Count/4; i++){
			Renderer r = (Renderer)MenuList[i*4];
			r.enabled = view;
			Collider c = (Collider)MenuList[i*4+1];
			// Row 0 never gets a live collider, which matches CheckBtn's row loop starting at 1.
			c.enabled = (i==0)?false:view;
			TextMesh t = (TextMesh)MenuList[i*4+3];
			// Hidden text is moved one unit aside instead of being disabled, and is moved back
			// when the menu is shown.
			t.transform.localPosition = view?(new Vector3(0.099f,0.048f,1f)):(new Vector3(1.099f,0.048f,1f));
			
//音
			if(i==5) Tex.Set((r.GetComponent(typeof (Renderer)) as Renderer),(Save.data.sound_on==1)?4:7,false,255f,42.6666687f,12);
//エピソード
			if(i==1) {
				if(World.GetFieldMode("Town") && Save.data.e_girls_type == Save.data.stop_type){
					Tex.Set((r.GetComponent(typeof (Renderer)) as Renderer),24,false,255f,42.6666687f,12);
					Debug.Log("town"+Save.data.e_girls_type);
				}else{
					Tex.Set((r.GetComponent(typeof (Renderer)) as Renderer),(World.GetFieldMode("Dungeon")?1:8),false,255f,42.6666687f,12);
				}
			}
		}
		Debug.Log("Menu"+view);

	}
	
	public void YesNoView(bool view ,int target_id){
		YesNoBase.enabled = view;
		YesNoBase_c.enabled = view;
		YesNoBack.enabled = view;
		YesNoName.enabled = view;
		YesBtn.enabled = view;
		YesBtn_c.enabled = view;
		NoBtn.enabled = view;
		NoBtn_c.enabled = view;
		
		// Id 1 takes the same mode-dependent frame that View gives menu row 1, so the dialog title
		// matches the row that opened it.
		if(target_id==1){
			Tex.Set(YesNoName,World.GetFieldMode("Dungeon")?1:8,false,256f,42.6666687f,12);
		}else{
			Tex.Set(YesNoName,target_id,false,256f,42.6666687f,12);
		}
		forcus_id = target_id;
	}
	
	public bool CheckMenu(){
		return MenuBase.enabled;
	}

	public bool CheckYesNoView(){
		return YesNoBase.enabled;
	}
	
	public void CheckBtn(){
		btn_id = -1;
		
		// While the dialog is open only the dialog, page cursors and tower start buttons are
		// polled; menu rows are ignored.
		if(YesNoBase.enabled){
			YesBtn_cl.BtnOn(0,-1);
			NoBtn_cl.BtnOn(0,-1);
			if(YesBtn_cl.OnCheck()){
				btn_id = 100 + forcus_id;
			}
			// No is tested after Yes, so if both report a click No wins, and it also closes the
			// dialog.
			if(NoBtn_cl.OnCheck()){
				btn_id = 200 + forcus_id;
				YesNoView(false,0);
			}
			
			cursorL.BtnOn(0,-1);
			cursorR.BtnOn(0,-1);
			
			if(cursorL.OnCheck()){
				page_id--;
				SetTowerTresure();
			}
			if(cursorR.OnCheck()){
				page_id++;
				SetTowerTresure();
			}
			
			if(Tower_startbtnL.enabled){
				Tower_startbtnL_cl.BtnOn(0,-1);
				Tower_startbtnR_cl.BtnOn(0,-1);
				if(Tower_startbtnL_cl.OnCheck()){
					// Each row i whose floor equals jump_floar sets it to row i-1's floor; unlike
					// the right button there is no first-match guard.
					for(int i = 1; i < TresureData.Count/TresureDataWide; i++){
						if((int)TresureData[i*TresureDataWide] == Save.data.jump_floar){
							Save.data.jump_floar = (int)TresureData[(i-1) * TresureDataWide];
						}
					}
				}
				if(Tower_startbtnR_cl.OnCheck()){
					bool first = true;
					// Right start button: only the first match moves jump_floar forward, guarded
					// by first. It stops at clear_layer, and moving onto the clear_layer floor needs
					// that row's reward already taken for the current girl type.
					for(int i = 0; i < TresureData.Count/TresureDataWide-1; i++){
						if((int)TresureData[i*TresureDataWide] == Save.data.jump_floar){
							if((int)TresureData[i*TresureDataWide] == Save.data.clear_layer) continue;
							if((int)Save.data.tresure_data[(1+i) * Save.data.tresure_data_wide+Save.data.p_girls_type] == 1 || (int)TresureData[(1+i) * TresureDataWide] != Save.data.clear_layer){
								if(first){
									first = false;
									Save.data.jump_floar = (int)TresureData[(1+i) * TresureDataWide];
								}
							}
						}
					}
				}
			}
			
			// Shows the start floor only while the tower start panel is visible.
			Tower_start_num.text = Tower_start_base.enabled?Save.data.jump_floar+"F":string.Empty;
		}else{
			// When several rows report a click the last one wins, and a click on the base (tested
			// after the rows) overrides them with 0.
			for(int i = 1; i < MenuList.Count/4; i++){
				ClickCheck cl = (ClickCheck)MenuList[i*4+2];
				cl.BtnOn(0,-1);
				if(cl.OnCheck()){
					btn_id = i;
				}
			}
			
			MenuBase_cl.BtnOn(-1,-1);
			if(MenuBase_cl.OnCheck()){
				btn_id = 0;
			}
		}
	}
	
	public int GetBtnId(){
		
		return btn_id;
	}
	
	#endregion base
	
	#region tower
	
	/// <summary>
	/// Shows or hides the tower reward browser; the start buttons work only in Town.
	/// </summary>
	public void TowerTresureView(bool view){
		TowerName.enabled = view;
		cursorL_R.enabled = view;
		cursorL_C.enabled = view;
		cursorR_R.enabled = view;
		cursorR_C.enabled = view;
		
		TowerTresure1.View(view);
		TowerTresure2.View(view);
		TowerTresure3.View(view);
		TowerTresure4.View(view);
		
		Tower_start_base.enabled = view;
		Tower_startbtnL.enabled = (view && World.GetFieldMode("Town"));
		Tower_startbtnL_c.enabled = (view && World.GetFieldMode("Town"));
		Tower_startbtnR.enabled = (view && World.GetFieldMode("Town"));
		Tower_startbtnR_c.enabled = (view && World.GetFieldMode("Town"));
		// The label is written before jump_floar is reset to 1 in Town, so it shows the earlier
		// value until CheckBtn next rewrites it.
		Tower_start_num.text = view?Save.data.jump_floar+"F":string.Empty;
		if(World.GetFieldMode("Town") && view) Save.data.jump_floar = 1;
		
		Tex.Set(TowerName,Save.data.p_girls_type,false,-352f,96f,10);
		
		if(view) {
			// Opening always returns to the first page before the slots are filled.
			page_id = 0;
			SetTowerTresure();
		}
	}
	
	/// <summary>
	/// Returns the last row whose save flag for this type column is 1, or 0 when none is set.
	/// </summary>
	public int GetMaxLayerID(int type){
		int layer = 0;
			for(int i = 0; i < Save.data.tresure_data.Count / Save.data.tresure_data_wide; i++){
				if((int)Save.data.tresure_data[i*Save.data.tresure_data_wide+type] == 1) layer = i;
			}
		return layer;
	}
	
	public int GetLayer(int layer_id){
		return GetTreD(layer_id,0,0);
	}
	
	public void SetTowerTresure(){
		// 100 serves as an "unset" marker that the row loop below replaces.
		Save.data.clear_layer = 100;
		// Columns 7 and 8 of the girl type's TypeData row hold a layer value and an event id; once
		// that event flag is set the layer is dropped (m = 0).
		int m = (int)TypeData[Save.data.p_girls_type*TypeDataWide+7];
		int e = (int)TypeData[Save.data.p_girls_type*TypeDataWide+8];
		if(Event.GetEventFrag(e) != 0){
			m = 0;
		}else{
			Save.data.clear_layer = m;
		}
		if(Save.data.p_girls_type == Save.data.limit_type) Save.data.clear_layer = Save.data.limit_floar;
		
		int j = 0;
		// j advances once per pass while row j's reward is 0, so it ends on the first row with a
		// nonzero reward; while clear_layer is still 100, the first row with an unclaimed
		// once-value sets it to that row's layer.
		for(int i = 0; i < TresureData.Count / TresureDataWide; i++){
			if(GetTreD(j,0,Save.data.p_girls_type+1)==0){
				j++;
			}
			if(Save.data.clear_layer == 100){
				if(GetTreDOnce(i,0,Save.data.p_girls_type+1) != 0){
					Save.data.clear_layer = GetTreD(i,0,0);
				}
			}
		}
		
		// The four slots show rows j to j+3 of the current page, each with its reward, layer, the
		// type layer m and the clear layer.
		TowerTresure1.SetData(GetTreD(j,page_id,Save.data.p_girls_type+1) ,GetTreD(j,page_id,0),m,Save.data.clear_layer);
		TowerTresure2.SetData(GetTreD(j+1,page_id,Save.data.p_girls_type+1) ,GetTreD(j+1,page_id,0),m,Save.data.clear_layer);
		TowerTresure3.SetData(GetTreD(j+2,page_id,Save.data.p_girls_type+1) ,GetTreD(j+2,page_id,0),m,Save.data.clear_layer);
		TowerTresure4.SetData(GetTreD(j+3,page_id,Save.data.p_girls_type+1) ,GetTreD(j+3,page_id,0),m,Save.data.clear_layer);
		
		if(page_id==0){
			cursorL_R.enabled = false;
			cursorL_C.enabled = false;
		}else{
			cursorL_R.enabled = true;
			cursorL_C.enabled = true;
		}
		// The right cursor is shown only if the next page's first slot has a nonzero reward.
		if(GetTreD(j,page_id+1,Save.data.p_girls_type+1)==0){
			cursorR_R.enabled = false;
			cursorR_C.enabled = false;
		}else{
			cursorR_R.enabled = true;
			cursorR_C.enabled = true;
		}
	}
	
	/// <summary>
	/// Returns flat pairs (reward, layer) for each row whose layer is at or below clear_layer. For
	/// example, with clear_layer 30 and rows at layers 10, 20, 30 and 40, the first three rows give
	/// pairs.
	/// </summary>
	public ArrayList GetTresureDataNowChara(){
		ArrayList r = new ArrayList();
		
		bool isStone = true;
		int c = (int)TypeData[Save.data.p_girls_type*TypeDataWide+7];
		int e = (int)TypeData[Save.data.p_girls_type*TypeDataWide+8];
		
		string j = string.Empty;
		
		for(int i = 0; i < TresureData.Count / TresureDataWide; i++){
			if(Save.data.clear_layer >= GetTreD(i,0,0)){
				Debug.Log("D "+c+"/"+GetTreD(i,0,0)+"|"+TresureData.Count / TresureDataWide+"/"+e+"/"+Event.GetEventFrag(e));
				// On the type's layer row, a new-girl check or a set event gives the pair (1,
				// layer) and skips the normal reward pair.
				if(c == GetTreD(i,0,0)) {
					if(Cal.data.CheckNewGirl(Save.data.clear_chara_add)){
						isStone = false;
						r.Add(1);
						r.Add(GetTreD(i,0,0));
						Debug.Log("chara");
					}else
					if(Event.GetEventFrag(e) != 0) {
						isStone = false;
						r.Add(1);
						r.Add(GetTreD(i,0,0));
						Debug.Log("chara");
					}
				}
				// An unclaimed once-value takes priority; otherwise GetTreD's value is used.
				if(isStone){
					if(GetTreDOnce(i,0,Save.data.p_girls_type+1) != 0){
						r.Add(GetTreDOnce(i,0,Save.data.p_girls_type+1));
						r.Add(GetTreD(i,0,0));
						Debug.Log("once");
						j = j + GetTreDOnce(i,0,Save.data.p_girls_type+1) + ",";
					}else{
						r.Add(GetTreD(i,0,Save.data.p_girls_type+1));
						r.Add(GetTreD(i,0,0));
						Debug.Log("stone");
						j = j + GetTreD(i,0,Save.data.p_girls_type+1) + ",";
					}
				}
			}
			      // Reset so the next row is again treated as a normal reward row.
			      isStone = true;
		}
		Debug.Log(j);
		return r;
	}
	
	/// <summary>
	/// Reads the column pair type*2, type*2+1 of row id+page*4, returning the second value when
	/// nonzero, else the first. For type &gt;= 1, a save flag of 1 in column type-1 clears the
	/// second value. Example: wide 10, id 1, page 1, type 2 reads indexes 54 and 55.
	/// </summary>
	private int GetTreD(int id,int page,int type){
		int r = (id+page*4)*TresureDataWide+type*2;
		int l = (id+page*4)*TresureDataWide+type*2+1;
		if(l>=TresureData.Count) return 0;
		int t = (int)TresureData[r];
		int a = (int)TresureData[l];
		int clear_tr = 0;
		if(type>=1){
			clear_tr = (int)Save.data.tresure_data[(id+page*4) * Save.data.tresure_data_wide+type-1];
			if(clear_tr == 1){
				a = 0;
			}
		}
		return (r>=TresureData.Count)?(0):((a==0)?t:a);
	}
	
	/// <summary>
	/// Like GetTreD but returns only the second value of the pair: 0 if it is past the end, 0 if
	/// the save flag is claimed, or 0 if it is unset.
	/// </summary>
	private int GetTreDOnce(int id,int page ,int type){
		int l = (id+page*4)*TresureDataWide+type*2+1;
		if(l>=TresureData.Count) return 0;
		int a = (int)TresureData[l];
		int clear_tr = 0;
		if(type>=1){
			clear_tr = (int)Save.data.tresure_data[(id+page*4) * Save.data.tresure_data_wide+type-1];
			if(clear_tr == 1){
				a = 0;
			}
		}
		return (l>=TresureData.Count)?(0):(a);
	}
	
	/// <summary>
	/// Must run before any tower method; the widths give the row strides for both tables.
	/// </summary>
	public void SetTowerData(ArrayList data, int wide,ArrayList data2, int wide2){
		TresureData = data;
		TresureDataWide = wide;
		TypeData = data2;
		TypeDataWide = wide2;
	}
	
	#endregion tower

	#region menu
	private int[] view_id_app = new int[]{0,13,14,15,16,17,18,19,20};
	/// <summary>
	/// Each entry packs three values: v%100 is the texture frame, (v/100)%100 the number shown as
	/// text, and v/10000 an event id. For 1300111 this gives frame 11, text 1 and event 130.
	/// </summary>
	private int[] view_id_episode = new int[]{0,1360010,1300111,1310211,1320311,1330411,1340511,1350611};
	public void ChangeView(int id){
		//個別にUI変更
		menu_id = id;
			
		// Id 0 is the main page: frames from view_id and no text.
		if(id == 0) {
			Renderer r =(Renderer)MenuList[0];
					Tex.Set(r,view_id[0],false,255f,42.6666687f,12);
				TextMesh t =(TextMesh)MenuList[3];
				t.text = string.Empty;
			for(int i = 1; i < MenuList.Count/4; i++){
				Renderer r2 =(Renderer)MenuList[i*4];
					Tex.Set(r2,view_id[i],false,255f,42.6666687f,12);
				TextMesh t2 =(TextMesh)MenuList[i*4+3];
				t2.text = string.Empty;
			}
			CheckPageNext(0,0);
		}else{
			switch (id){
				case 20:
				case 21:
				case 22:
				case 23:
				case 24:
				case 25:
				case 26:
				case 27:
				case 28:
				case 29:
					Renderer r20 =(Renderer)MenuList[0];
					Tex.Set(r20,view_id[0],false,255f,42.6666687f,12);
				TextMesh t20 =(TextMesh)MenuList[3];
				t20.text = string.Empty;
					for(int i = 1; i < MenuList.Count/4; i++){
						Renderer r2 =(Renderer)MenuList[i*4];
						TextMesh t2 =(TextMesh)MenuList[i*4+3];
						// Page id-20 shows entries from (id-20)*7+1 onward; rows past the table's
						// end, or rows whose event flag is unset, get frame 12 and no text.
						if(view_id_episode.Length-1 < i+((id-20)*7)){
							Tex.Set(r2,12,false,255f,42.6666687f,12);
							t2.text = string.Empty;
						}else{
							int gage = view_id_episode[i+((id-20)*7)]%100;
							int star = (view_id_episode[i+((id-20)*7)]-gage)/100%100;
							int eve1 = (view_id_episode[i+((id-20)*7)]-gage)/10000;
							//未開放
							if(Event.GetEventFrag(eve1)==0){
								t2.text = string.Empty;
								Tex.Set(r2,12,false,255f,42.6666687f,12);
							}else{
								//ゲージ無し
								if(star==0){
									t2.text = string.Empty;
									Tex.Set(r2,gage,false,255f,42.6666687f,12);
								//ゲージ有り
								}else{
									t2.text = star.ToString();
									Tex.Set(r2,gage,false,255f,42.6666687f,12);
								}
							}
						}
					}
					// With the table's last index of 7, m = (7-1)/7 = 0, so both cursors are
					// hidden.
					CheckPageNext(id%10,view_id_episode.Length-1);
					break;
				case 30:
				case 31:
				case 32:
				case 33:
				case 34:
				case 35:
				case 36:
				case 37:
				case 38:
				case 39:
					Renderer r30 =(Renderer)MenuList[0];
					Tex.Set(r30,view_id[0],false,255f,42.6666687f,12);
				TextMesh t30 =(TextMesh)MenuList[3];
				t30.text = string.Empty;
					for(int i = 1; i < MenuList.Count/4; i++){
						Renderer r2 =(Renderer)MenuList[i*4];
					// App pages take view_id_app frames shifted by id-30.
					Tex.Set(r2,view_id_app[i+id-30],false,255f,42.6666687f,12);
						TextMesh t2 =(TextMesh)MenuList[i*4+3];
						t2.text = string.Empty;
					}
					break;
			}
		}
	}
	
	public int GetMenuIdData(){
		return menu_id;
	}
	
	/// <summary>
	/// The clicked row plus the page offset selects an entry; its event id is returned, or -1 if
	/// that event is unset or the index is past the table.
	/// </summary>
	public int GetEpisodeId(){
		int r = -1;
		if((btn_id%100)+((menu_id-20)*7) < view_id_episode.Length){
			r = Mathf.FloorToInt(view_id_episode[(btn_id%100)+((menu_id-20)*7)]/10000);
			if(Event.GetEventFrag(r)==0) r = -1;
		}
		return r;
	}
	
	/// <summary>
	/// Paging arrows move between menu pages only while the tower browser is hidden; their
	/// visibility comes from CheckPageNext.
	/// </summary>
	public void CheckNextPage(){
		if(!TowerName.enabled){
		if(cursorR_R.enabled){
				cursorR.BtnOn(0,-1);
				if(cursorR.OnCheck()){
					menu_id ++;
					ChangeView(menu_id);
				}
			}
			if(cursorL_R.enabled){
				cursorL.BtnOn(0,-1);
				if(cursorL.OnCheck()){
					menu_id --;
					ChangeView(menu_id);
				}
			}
		}
	}
	
	private void CheckPageNext(int page ,int max){
		int p = page;
		// m is the last page index for max entries at seven per page; the left arrow is shown from
		// page 1, and the right arrow on every page except m.
		int m = Mathf.FloorToInt((max-1)/7);
		if(m>0){
			if(p>0){
				cursorL_R.enabled = true;
				cursorL_C.enabled = true;
			}else{
				cursorL_R.enabled = false;
				cursorL_C.enabled = false;
			}
			if(System.Convert.ToInt32(p) != m){
				cursorR_R.enabled = true;
				cursorR_C.enabled = true;
			}else{
				cursorR_R.enabled = false;
				cursorR_C.enabled = false;
			}
		}else{
			cursorL_R.enabled = false;
			cursorL_C.enabled = false;
			cursorR_R.enabled = false;
			cursorR_C.enabled = false;
		}
	}
	
	#endregion menu
}
