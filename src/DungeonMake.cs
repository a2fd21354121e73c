/*
 * Builds a dungeon floor as a flat integer grid from the setup and type tables, then answers
 * queries about it for loading, enemy levels, items and skills. SetSetUpData must run first. Make
 * merges coarse blocks into areas, walls their borders, adds inner walls, opens one passage per
 * pair of bordering areas, and retries until enough dead-end cells exist. It then places the
 * start, goal, crystals, boxes and enemy and stores them in Save.data. SetEnemyLV, SetBoss and the
 * skill methods later read MapData, RouteEnemyLV and the position lists that Make left in fields.
 */
using UnityEngine;
using System.Collections;

public class DungeonMake : MonoBehaviour {
	/// <summary>
	/// Floor grid of (2w+1) by (2h+1) values, stored row by row. Cells sit at odd/odd indices, wall
	/// segments between two cells at odd/even or even/odd, and pillars at even/even.
	/// </summary>
	private ArrayList MapData;
	/// <summary>
	/// Row length of MapData, 2w+1. Every index in this class is computed as x + y*MapDataWide.
	/// </summary>
	private int MapDataWide;

	/// <summary>
	/// Per-floor table with one row of SetUpDataWide values per floor id. Columns 0–1 are the base
	/// size, 2 the box count, 3 the filled boxes, 4–5 the level range, 6 the enemy visual and 7–11
	/// the treasure rarity values.
	/// </summary>
	private ArrayList SetUpData;
	private int SetUpDataWide;

	/// <summary>
	/// Per-type table indexed by Save.data.p_girls_type. Make reads columns 1–2 (size bonus), 4
	/// (box percent), 7–9 (clear floor, event, chara), 10 (treasure), 11 (bgm), 12 (level percent)
	/// and 13 (skill use).
	/// </summary>
	private ArrayList TypeData;
	private int TypeDataWide;

	private ArrayList TresureData;
	private int TresureDataWide;

	private ArrayList TutorialData;
	private int TutorialDataWide;
	
	private ArrayList PictureData;
	private int PictureDataWide;
	
	/// <summary>
	/// Per-index values from World.CheckRoute, laid out like MapData. SetLastEnd uses them to pick
	/// the farthest dead end, and SetEnemyLV scales levels by them.
	/// </summary>
	private ArrayList RouteEnemyLV;
	
	/// <summary>
	/// MapData indexes of the segments opened as passages between areas and in front of crystals
	/// and boxes. They are turned into WallBrk at the end of Make and get extra enemy levels in
	/// SetEnemyLV.
	/// </summary>
	private ArrayList area_id_pos;
	/// <summary>
	/// Pairs of (cell index, door segment index). The goal is always the first pair, which SetBoss
	/// relies on by reading element 1.
	/// </summary>
	private ArrayList boss_id_pos;
	private ArrayList cristal_pos;
	private ArrayList special_pos;
	private ArrayList box_pos;
	private ArrayList box_id;

	/// <summary>
	/// Start cell coordinates. They must be set before SetLastEnd and SetSpot, which measure
	/// distance and area from them.
	/// </summary>
	private int start_pos_x;
	private int start_pos_y;
	
	public World World;
	public UI UI;

	/// <summary>
	/// Wall codes ordered by strength. Comparisons with WallNor treat outer and area-border walls
	/// (300 and above) as fixed, while WallMin inner walls and WallBrk passages fall below it.
	/// </summary>
	private const int WallMax = 400;
	private const int WallNor = 300;
	private const int WallMin = 200;
	private const int WallBrk = 100;
	private const int WallTut = 500;
	
	private int lv_base = 0;
	private int lv_max;
	/// <summary>
	/// Coarse block size in cells. Each 2x2 block of cells starts as its own area before merging.
	/// </summary>
	private float area_box = 2;
	/// <summary>
	/// Level multiplier from TypeData column 12 divided by 100. For example, 120 gives 1.2.
	/// </summary>
	private float lv_rate = 1f;
	
	private int enemy_visual = 0;
	
	/// <summary>
	/// Tutorial row numbers for this floor, filled by SetTutorialText. GetTutorialText hands them
	/// out in order using walltext_id as the cursor, and -1 means the picture check has not run
	/// yet.
	/// </summary>
	private ArrayList walltext;
	private int walltext_id;
	
	/// <summary>
	/// Cell indexes still closed at the time SetMapCloseId ran. SkillRandomOpen draws from this
	/// list without putting entries back.
	/// </summary>
	private ArrayList MapCloseId;

	/// <summary>
	/// Stores each table together with its row width. Every other method indexes these as
	/// row*width+column, so this must be called before any of them.
	/// </summary>
	public void SetSetUpData(ArrayList data1,int wide1,ArrayList data2,int wide2,ArrayList data3,int wide3,ArrayList data4,int wide4,ArrayList data5,int wide5){
		SetUpData = data1;
		SetUpDataWide = wide1;
		TypeData = data2;
		TypeDataWide = wide2;
		TresureData = data3;
		TresureDataWide = wide3;
		TutorialData = data4;
		TutorialDataWide = wide4;
		PictureData = data5;
		PictureDataWide = wide5;
	}
	
	public ArrayList GetTypeData(){
		return TypeData;
	}
	
	public int GetTypeWideData(){
		return TypeDataWide;
	}
	
	/// <summary>
	/// Builds one 10-value record for each TresureData row whose first column matches a layer from
	/// 1 to max_layer. Each record is the layer, the type's treasure value, that layer's SetUpData
	/// columns 7–11 and three zeros. A layer with two matching rows yields two identical records.
	/// </summary>
	public ArrayList SetClearTresure(int max_layer,int type){
		ArrayList cleart = new ArrayList();
		string debug = string.Empty;
		
		for(int i=0;i<max_layer;i++){
			for(int j=0;j<TresureData.Count/TresureDataWide;j++){
				if((int)TresureData[j*TresureDataWide] == i+1){
					cleart.Add(i+1);
					cleart.Add((int)TypeData[type*TypeDataWide+10]);
					cleart.Add((int)SetUpData[i*SetUpDataWide+7]);
					cleart.Add((int)SetUpData[i*SetUpDataWide+8]);
					cleart.Add((int)SetUpData[i*SetUpDataWide+9]);
					cleart.Add((int)SetUpData[i*SetUpDataWide+10]);
					cleart.Add((int)SetUpData[i*SetUpDataWide+11]);
					cleart.Add(0);
					cleart.Add(0);
					cleart.Add(0);
					debug = debug + (i+1) + "," +(int)TypeData[type*TypeDataWide+10]  + "," + (int)SetUpData[i*SetUpDataWide+7]+  
						"," + (int)SetUpData[i*SetUpDataWide+8]+  "," + (int)SetUpData[i*SetUpDataWide+9]+  "," + (int)SetUpData[i*SetUpDataWide+10]+  "," + (int)SetUpData[i*SetUpDataWide+11] +
						"," + 0 + "," + 0 + "," + 0 + "\n";
				}
			}
		}
		Debug.Log("clearT_All\n" + debug);
		
		return cleart;
	}
	
	/// <summary>
	/// Concatenates every column after the first from each record whose first column equals layer.
	/// Two matching records therefore give two runs of clearT_data_wide-1 values, and no match
	/// gives an empty list.
	/// </summary>
	public ArrayList GetClearTData(int layer,ArrayList l_clearT_data){
		string debug = string.Empty;
		ArrayList re = new ArrayList();
		
		Debug.Log("clearT[" + layer + "]" + l_clearT_data.Count + "/" + Save.data.clearT_data_wide);
		for(int i=0;i<l_clearT_data.Count/Save.data.clearT_data_wide;i++){
			if((int)l_clearT_data[i*Save.data.clearT_data_wide] == layer){
				for(int j=1;j<Save.data.clearT_data_wide;j++){
					re.Add((int)l_clearT_data[i*Save.data.clearT_data_wide+j]);
					debug = debug + ((int)l_clearT_data[i*Save.data.clearT_data_wide+j]).ToString() + ",";
				}
			}
			debug += "\n";
		}
		Debug.Log("clearT\n" +debug);
		
		return re;
	}
	
	public ArrayList Make(int id,int type){
		// Base size comes from the floor row. The type bonus is added only after BoxArea and
		// BoxCristal are computed, so those counts use the unbonused size.
		int box_width_x = (int)SetUpData[id*SetUpDataWide];
		int box_width_y = (int)SetUpData[id*SetUpDataWide+1];

		// Target area count is the cell count divided by 16, rounded up, and crystal spots use 32.
		// For example, 10x10 gives ceil(6.25)=7 areas and ceil(3.125)=4 spots.
		int BoxArea = Mathf.CeilToInt(box_width_x*box_width_y/(area_box*area_box*4));
		int BoxCristal = Mathf.CeilToInt(box_width_x*box_width_y/(area_box*area_box*8));
		int BoxChance = (int)SetUpData[id*SetUpDataWide+2];
		int itembox = (int)SetUpData[id*SetUpDataWide+3];
		lv_base = (int)SetUpData[id*SetUpDataWide+4];
		lv_max = (int)SetUpData[id*SetUpDataWide+5];
		this.enemy_visual = (int)SetUpData[id*SetUpDataWide+6];
		
		Save.data.trsure_per_rare = (int)SetUpData[id*SetUpDataWide+7];
		Save.data.trsure_n_low = (int)SetUpData[id*SetUpDataWide+8];
		Save.data.trsure_n_high = (int)SetUpData[id*SetUpDataWide+9];
		Save.data.trsure_r_low = (int)SetUpData[id*SetUpDataWide+10];
		Save.data.trsure_r_high = (int)SetUpData[id*SetUpDataWide+11];

		box_width_x = box_width_x+(int)TypeData[Save.data.p_girls_type*TypeDataWide+1];
		box_width_y = box_width_y+(int)TypeData[Save.data.p_girls_type*TypeDataWide+2];
		
		// Keeps the tens part and replaces the ones digit with (ones + job) mod 3 using integer
		// division. For example, 25 with job 1 gives 20 + 6%3 = 20.
		enemy_visual = Mathf.FloorToInt(enemy_visual/10) * 10 + (enemy_visual%10+Save.data.p_girls_job)%3;
		// Box count is scaled by the type's percent. For example, 4 with +50 gives
		// floor(4*150/100) = 6.
		BoxChance = Mathf.FloorToInt(BoxChance*(100+(int)TypeData[Save.data.p_girls_type*TypeDataWide+4])/100f);
		
		// Clear event and extra character apply only when the player is on the type's clear floor.
		// Otherwise both are reset to 0 so values from an earlier floor do not carry over.
		if(Save.data.player_f_layer == (int)TypeData[Save.data.p_girls_type*TypeDataWide+7]){
			Save.data.clear_event      = (int)TypeData[Save.data.p_girls_type*TypeDataWide+8];
			Save.data.clear_chara_add  = (int)TypeData[Save.data.p_girls_type*TypeDataWide+9];
		}else{
			Save.data.clear_event     = 0;
			Save.data.clear_chara_add = 0;
		}
		Save.data.trsure_n         = (int)TypeData[Save.data.p_girls_type*TypeDataWide+10];
		Save.data.trsure_r         = (int)TypeData[Save.data.p_girls_type*TypeDataWide+10];
		

		Save.data.bgm_id           = (int)TypeData[Save.data.p_girls_type*TypeDataWide+11];


		lv_rate                    = (int)TypeData[Save.data.p_girls_type*TypeDataWide+12] / 100f;
		
		Save.data.player_skill_use = (int)TypeData[Save.data.p_girls_type*TypeDataWide+13];
		
		Debug.Log("LV " + lv_base + "," + lv_max);
		
		
		
		int boss_maxroom = 3;
		int cristal_maxroom = 1;
		int save_maxroom = 1;
		
		// Coarse columns and rows drop a trailing odd cell. For example, width 11 gives (11-1)/2 =
		// 5 blocks, and the last column of cells is later folded into block 4.
		int area_num_x = Mathf.FloorToInt((box_width_x - box_width_x%area_box)/area_box);
		int area_num_y = Mathf.FloorToInt((box_width_y - box_width_y%area_box)/area_box);
		
		walltext = SetTutorialText(id,type);

		
		ArrayList Area = new ArrayList();
		ArrayList Area_export = new ArrayList();
		ArrayList List_Z = new ArrayList();
		ArrayList List_Stage = new ArrayList();
		ArrayList LV_end_spot = new ArrayList();
		ArrayList Num_start_stage_pos = new ArrayList();
		ArrayList List_NG = new ArrayList();
		ArrayList getitem = new ArrayList();
		int tmptmp = 0;
		
		
		// Generation repeats from scratch until there are at least 5+BoxChance dead-end cells,
		// enough for the goal, three crystals, a save room and every box. Every list is rebuilt on
		// each pass, so only the last pass survives.
		do{
			area_id_pos = new ArrayList();
			boss_id_pos = new ArrayList();
			cristal_pos = new ArrayList();
			special_pos = new ArrayList();
			List_NG = new ArrayList();
			box_pos = new ArrayList();
			box_id = new ArrayList();
			MapData = new ArrayList();
			getitem = new ArrayList();
			
			MapDataWide = box_width_x * 2 + 1;
			Area = new ArrayList();
			Area_export = new ArrayList();
			List_Z = new ArrayList();
			List_Stage = new ArrayList();
			Num_start_stage_pos = new ArrayList();
			int ramStage = -1;
			int checkStage = 0;
			int stage_num = -1;
			int stage_area = -1;
			int stage_lv = -1;
			int lv_num = -1;
			int lv_result = 1;
			int getStage = 0;
			bool reload = false;
			walltext_id = -1;
			
			
			// Eight slots hold up to four (area, size) neighbour pairs, one pair per direction.
			for(int i=0;i<8;i++){
				List_Stage.Add(-1);
			}
					
			string debug = string.Empty;
			
			//パートの作成
			for(int y=0;y<area_num_y;y++){
				for(int x=0;x<area_num_x;x++){
					// Each coarse block gets a unique area id and a size of 1.
					Area.Add(checkStage);
					Area.Add(1);
					debug = debug + checkStage.ToString("D2") + ",";
					checkStage++;
				}
				debug += "\n";
			}
			
			ramStage = -1;
			lv_num = -1;
			lv_result = 1;
			getStage = 0;
			reload = false;
			debug = string.Empty;
			// Merges areas until only BoxArea remain. checkStage counts the remaining areas, and
			// lv_result caps the merged size, rising by one per full pass so areas grow evenly.
			while(checkStage > BoxArea){
				for(int y=0;y<area_num_y;y++){
					for(int x=0;x<area_num_x;x++){
						int checkid = y*area_num_x+x;
						if((int)Area[checkid*2+1] <= lv_result && checkStage > BoxArea){
							stage_num = checkid;
							stage_area = (int)Area[checkid*2];
							stage_lv = (int)Area[checkid*2+1];
							// Random even offset 0/2/4/6 rotates which slot each direction writes
							// to. Because the search below keeps the first smallest neighbour,
							// ties go to a random direction.
							getStage = Random.Range(0,4)*2;
							
							for(int j=0;j<8;j++){
								List_Stage[j] = -1;
							}
							
							debug = debug + stage_num;
							
							if(CheckNextOK(x,y,1,0,area_num_x,area_num_y)){
								checkid = y*area_num_x+x+1;
								if((int)Area[checkid*2] != stage_area && (int)Area[checkid*2] != 99){
									List_Stage[getStage%8] = (int)Area[checkid*2];
									List_Stage[(getStage+1)%8] = (int)Area[checkid*2+1];
									
									debug = debug + " R" + (int)Area[checkid*2];
								}
							}
												
							if(CheckNextOK(x,y,-1,0,area_num_x,area_num_y)){
								checkid = y*area_num_x+x-1;
								if((int)Area[checkid*2] != stage_area && (int)Area[checkid*2] != 99){
									List_Stage[(getStage+2)%8] = (int)Area[checkid*2];
									List_Stage[(getStage+3)%8] = (int)Area[checkid*2+1];
									debug = debug + " L" + (int)Area[checkid*2];
								}
							}
							
							if(CheckNextOK(x,y,0,1,area_num_x,area_num_y)){
								checkid = (y+1)*area_num_x+x;
								if((int)Area[checkid*2] != stage_area && (int)Area[checkid*2] != 99){
									List_Stage[(getStage+4)%8] = (int)Area[checkid*2];
									List_Stage[(getStage+5)%8] = (int)Area[checkid*2+1];
									debug = debug + " D" + (int)Area[checkid*2];
								}							
							}
							
							if(CheckNextOK(x,y,0,-1,area_num_x,area_num_y)){
								checkid = (y-1)*area_num_x+x;
								if((int)Area[checkid*2] != stage_area && (int)Area[checkid*2] != 99){
									List_Stage[(getStage+6)%8] = (int)Area[checkid*2];
									List_Stage[(getStage+7)%8] = (int)Area[checkid*2+1];
									debug = debug + " U" + (int)Area[checkid*2];
								}
							}
							
							ramStage = -1;
							// Starts the search at the total block count, which is larger than any
							// neighbour area's size while more than one area exists.
							lv_num = Area.Count/2;
							
							for(int i=0;i<List_Stage.Count/2;i++){
								if(lv_num > (int)List_Stage[i*2+1] && (int)List_Stage[i*2+1] != -1 && (int)List_Stage[i*2] != -1 && (int)Area[i*2] != 99){
									ramStage = (int)List_Stage[i*2];
									lv_num = (int)List_Stage[i*2+1];
								}
							}
							debug = debug + " [" + ramStage + "," + lv_num + "]   ";
							
							//他のエリアを変更
							if(ramStage != -1 && stage_area != ramStage){
								stage_lv = stage_lv + lv_num;
								if(stage_lv <= lv_result){
									// Relabels every block of the neighbour area and then writes
									// the new size to every block of the merged area, in the same
									// pass.
									for(int j=0;j<Area.Count/2;j++){
										if((int)Area[j*2] == ramStage){
											Area[j*2] = stage_area;
											debug = debug + j  + ":" + ramStage + "->" + stage_area + " | ";
											reload = true;
										}
										if((int)Area[j*2] == stage_area){
											Area[j*2+1] = stage_lv;
										}
									}
									if(reload){
										reload = false;
										checkStage--;
										debug = debug + "\n";
									}
								}
							}
						}
					}
				}
				debug = debug + lv_result + "\n";
				lv_result++;
			}
			
			debug = string.Empty;
			// Expands coarse area ids to one id per cell, clamping cells past the last block into
			// it.
			for(int y=0;y<box_width_y;y++){
				for(int x=0;x<box_width_x;x++){
					int nearchip_x = Mathf.FloorToInt(x/area_box);
					int nearchip_y = Mathf.FloorToInt(y/area_box);
					stage_num = (nearchip_x > area_num_x-1 ? area_num_x-1 : nearchip_x) + (nearchip_y > area_num_y-1 ? area_num_y-1 : nearchip_y)*area_num_x; 
					
					Area_export.Add((int)Area[stage_num*2]);
					
					debug = debug + ((int)Area[stage_num*2]).ToString("D2") + ",";
				}
				debug += "\n";
			}
			
			debug = string.Empty;
			int maxspecialspot = BoxCristal;
			int tmp_x = 0;
			int tmp_y = 0;
			// Marks BoxCristal distinct interior cells with id 99. Random.Range with an int upper
			// bound excludes it, so x runs from 1 to w-2. These cells differ from their
			// neighbours, get walled off below, and are skipped as dead ends.
			while(maxspecialspot > 0){
				tmp_x = Random.Range(1,box_width_x-1);
				tmp_y = Random.Range(1,box_width_y-1);
				
				stage_num = tmp_y*box_width_x + tmp_x;
				if((int)Area_export[stage_num] != 99){
					Area_export[stage_num] = 99;
					special_pos.Add(tmp_x);
					special_pos.Add(tmp_y);
					maxspecialspot--;
				}
			}
			
			
			for(int y=0;y<box_width_y;y++){
				for(int x=0;x<box_width_x;x++){
					stage_num = y*box_width_x+x;
					debug = debug + ((int)Area_export[stage_num]).ToString("D2") + ",";
				}
				debug += "\n";
			}
			
			Debug.Log(debug);
			
			// Zero-fills the grid with MapDataWide*(2h+1) entries. A value of 0 means open cell or
			// open segment.
			for(int i=0;i<MapDataWide;i++){
				for(int j=0;j<box_width_y*2+1;j++){
					MapData.Add(0);
				}
			}
			
			tmptmp = 0;
			ArrayList List_Door = new ArrayList();
			ArrayList List_DoorNow = new ArrayList();
			// Collects every outer wall segment: the top and bottom rows at odd columns, and the
			// left and right columns at odd rows. Corner pillars are not included.
			for(int i=0;i<box_width_x;i++){
				List_Door.Add(i*2 + 1);
				List_Door.Add(i*2 + 1 + box_width_y*2*MapDataWide);
			}
			
			for(int i=0;i<box_width_y;i++){
				List_Door.Add((i*2 + 1)*MapDataWide);
				List_Door.Add((i*2 + 1)*MapDataWide + (MapDataWide-1));
			}
			
			// Moves entries to random positions so that tutorial and picture texts land on random
			// outer walls.
			for(int i=0;i<List_Door.Count;i++){
				int rand = Random.Range(0,i);
				int tmp = (int)List_Door[rand];
				List_Door.RemoveAt(rand);
				
				rand = Random.Range(0,List_Door.Count);
				List_Door.Insert(rand,tmp);
			}
			
			// Each outer segment becomes WallMax, or WallMax plus a text id. The first call may
			// return a picture value, and later calls return tutorial rows until they run out.
			for(int i=0;i<List_Door.Count;i++){
				tmptmp = GetTutorialText();
				if(tmptmp == 0){
					MapData[(int)List_Door[i]] = WallMax;
				}else{
					MapData[(int)List_Door[i]] = WallMax + tmptmp;
				}
			}
			
			// Puts a WallNor segment to the right of or below each cell whose neighbour has a
			// different area id. Short-circuit evaluation keeps the out-of-range neighbour index
			// from being read at the last column or row.
			for(int y=0;y<box_width_y;y++){
				for(int x=0;x<box_width_x;x++){
					int checkid = y*box_width_x+x;
					int allid = y*box_width_x+(x+1);
					if(x+1 < box_width_x&& (int)Area_export[checkid] != (int)Area_export[allid]){
						MapData[(y*2+1)*MapDataWide+x*2+1+1] = WallNor;
					}
					allid = (y+1)*box_width_x+x;
					if(y+1 < box_width_y && (int)Area_export[checkid] != (int)Area_export[allid]){
						MapData[(y*2+1+1)*MapDataWide+x*2+1] = WallNor;
					}
				}
			}
			
			// Runs over interior pillars only. Each may grow one WallMin segment in a random
			// direction (0 up, 1 right, 2 down, 3 left), but only if no touching segment is
			// WallNor or higher and the chosen segment is still open. Direction 3 is allowed only
			// when the value two rows up and two columns left is at least WallNor.
			int hoko = 0;
			for(int y=1;y<box_width_y;y++){
				for(int x=1;x<box_width_x;x++){
					int wall_id = x*2 + y*2*MapDataWide;
					if((int)MapData[wall_id - (MapDataWide+1)*2] >= WallNor){
						hoko = Random.Range(0,4);
					}else{
						hoko = Random.Range(0,3);
					}
					if(hoko == 0 && CheckNextNG(wall_id) && CheckNextOK2(wall_id,0)){
						MapData[wall_id - MapDataWide] = WallMin;
					}
					if(hoko == 1 && CheckNextNG(wall_id) && CheckNextOK2(wall_id,1)){
						MapData[wall_id + 1] = WallMin;
					}
					if(hoko == 2 && CheckNextNG(wall_id) && CheckNextOK2(wall_id,2)){
						MapData[wall_id + MapDataWide] = WallMin;
					}
					if(hoko == 3 && CheckNextNG(wall_id) && CheckNextOK2(wall_id,3)){
						MapData[wall_id - 1] = WallMin;
					}
				}
			}			
			
			// Triples of (area pair key, border count, running counter), one per pair of touching
			// coarse areas.
			ArrayList List_Rc = new ArrayList();
			bool rc_reload = false;
			bool rc_reload2 = false;
			int rc_num = 0;
			int rc_num2 = 0;
			int rc_num3 = 0;
			int rc_num4 = 0;
			for(int y=0;y<area_num_y;y++){
				for(int x=0;x<area_num_x;x++){
					rc_num3 = -1;
					rc_num4 = -1;
					if((x+1)%area_num_x != 0){
						rc_num = (int)Area[(x+y*area_num_x)*2];
						rc_num2 = (int)Area[(x+1+y*area_num_x)*2];
						if(rc_num != rc_num2){
							// Key is larger id*1000 + smaller id, so both orders of a pair share
							// one key. For example, areas 3 and 12 give 12003.
							rc_num3 = rc_num > rc_num2 ? rc_num*1000 + rc_num2 : rc_num2*1000 + rc_num;
						}
					}					
					if(y+1 < area_num_y){
						rc_num = (int)Area[(x+y*area_num_x)*2];
						rc_num2 = (int)Area[(x+(y+1)*area_num_x)*2];
						if(rc_num != rc_num2){
							rc_num4 = rc_num > rc_num2 ? rc_num*1000 + rc_num2 : rc_num2*1000 + rc_num;
							// When a block's right and lower borders face the same pair, only the
							// right one is counted.
							if(rc_num3 == rc_num4){
								rc_num4 = -1;
							}
						}
					}					
					rc_num = 0;
					rc_reload = true;
					rc_reload2 = true;
					// Scans all existing pairs, adds to the count of any match, and creates a new
					// entry only for keys not yet seen.
					for(;List_Rc.Count/3 > rc_num;rc_num++){
						if(rc_num3 == (int)List_Rc[rc_num*3]){
							rc_reload = false;
							List_Rc[rc_num*3+1] = (int)List_Rc[rc_num*3+1] + 1;
						}
						if(rc_num4 == (int)List_Rc[rc_num*3]){
							rc_reload2 = false;
							List_Rc[rc_num*3+1] = (int)List_Rc[rc_num*3+1] + 1;
						}
					}
					if(rc_num3 != -1 && rc_reload){
						List_Rc.Add(rc_num3);
						List_Rc.Add(1);
						List_Rc.Add(0);
					}
					if(rc_num4 != -1 && rc_reload2){
						List_Rc.Add(rc_num4);
						List_Rc.Add(1);
						List_Rc.Add(0);
					}					
				}
			}
			
			// Picks one coarse border per pair and doubles it into a cell-level target, because
			// each coarse border spans area_box cells. For example, count 3 gives a target of 0, 2
			// or 4.
			for(int i=0;i<List_Rc.Count/3;i++){
				rc_num = Random.Range(0,(int)List_Rc[i*3+1]);
				List_Rc[i*3+1] = rc_num*2;
			}
			
			// Walks the cell borders in the same row order and counts those of each pair. The
			// segment whose count equals the target is opened and recorded, giving one passage per
			// area pair.
			for(int y=0;y<box_width_y;y++){
				for(int x=0;x<box_width_x;x++){
					rc_num3 = -1;
					rc_num4 = -1;
					if((x+1)%box_width_x != 0){
						rc_num = (int)Area_export[x+y*box_width_x];
						rc_num2 = (int)Area_export[x+1+y*box_width_x];
						if(rc_num != rc_num2){
							rc_num3 = rc_num > rc_num2 ? rc_num*1000 + rc_num2 : rc_num2*1000 + rc_num;
						}
					}					
					if(y+1 < box_width_y){
						rc_num = (int)Area_export[x+y*box_width_x];
						rc_num2 = (int)Area_export[x+(y+1)*box_width_x];
						if(rc_num != rc_num2){
							rc_num4 = rc_num > rc_num2 ? rc_num*1000 + rc_num2 : rc_num2*1000 + rc_num;
							if(rc_num3 == rc_num4){
								rc_num4 = -1;
							}
						}
					}
					
					for(int i=0;i<List_Rc.Count/3;i++){
						if(rc_num3 != -1 && rc_num3 == (int)List_Rc[i*3]){ 
							if((int)List_Rc[i*3+1] == (int)List_Rc[i*3+2]){
								area_id_pos.Add(x*2+2+ (y*2+1)*MapDataWide);
								MapData[x*2+2+(y*2+1)*MapDataWide] = 0;
							}
							List_Rc[i*3+2] = (int)List_Rc[i*3+2] + 1;
						}
						if(rc_num4 != -1 && rc_num4 == (int)List_Rc[i*3]){
							if((int)List_Rc[i*3+1] == (int)List_Rc[i*3+2]){
								area_id_pos.Add(x*2+1+ (y*2+2)*MapDataWide);
								MapData[x*2+1+(y*2+2)*MapDataWide] = 0;
							}
							List_Rc[i*3+2] = (int)List_Rc[i*3+2] + 1;
						}
					}
				}
			}
			
			// Cells with three closed segments are dead ends and hold the start, goal, crystals
			// and boxes. Cells with two closed segments are candidates for the enemy. Cells with
			// id 99 are excluded from both.
			debug = string.Empty;
			for(int y=0;y<box_width_y;y++){
				for(int x=0;x<box_width_x;x++){
					int cell_id = (x*2+1) + (y*2+1)*MapDataWide;
					if(CheckNextOK3(cell_id) == 3 && (int)Area_export[x+y*box_width_x] != 99){
						Num_start_stage_pos.Add(x);
						Num_start_stage_pos.Add(y);
					}
					
					if(CheckNextOK3(cell_id) == 2 && (int)Area_export[x+y*box_width_x] != 99){
						List_Z.Add(x);
						List_Z.Add(y);
					}
				}
			}
			
			// Shuffles both lists so every placement below, which takes the first free spot, picks
			// at random.
			Num_start_stage_pos = RandomSpot(Num_start_stage_pos);
			List_Z = RandomSpot(List_Z);
		
			Debug.Log("Make " + Num_start_stage_pos.Count/2);
			
		}while(Num_start_stage_pos.Count/2 < boss_maxroom+cristal_maxroom+save_maxroom+BoxChance);
		
		//Mapセット
		Save.data.t_cristal_max = 0;
		// Counters increase as crystals and boxes are placed below. Crystal placement asks for 3
		// minus the current count.
		Save.data.t_box_max = 0;
 		
 		//スタート位置
		int check_data = 0;
		// Start is the first free dead end, marked 76 for now and 96 a few lines down.
		LV_end_spot = SetEnd(76,Num_start_stage_pos,Area_export,1,box_width_x,-1f);
		tmptmp = (int)LV_end_spot[0]*2+1 + ((int)LV_end_spot[1]*2+1)*MapDataWide;
		ArrayList CheckPassO = CheckNextOKList(tmptmp);
		ArrayList CheckPassNG = CheckNextNGList(tmptmp);
		for(int i=0;i<CheckPassNG.Count;i++){
			check_data = (int)MapData[(int)CheckPassNG[i]];
			// Seals each closed segment around the start as 99 plus its hundreds band, keeping the
			// wall type. For example, 300 becomes 399 and 405 becomes 499.
			MapData[(int)CheckPassNG[i]] = 99+ Mathf.FloorToInt(check_data/100)*100;
		}
		// Faces the player toward the last open segment in the order up 270, right 0, down 90,
		// left 180. If none is open, this gives 0.
		this.World.SetPlayerRot(CheckOKDir(tmptmp));
		MapData[(int)LV_end_spot[0]*2+1 + ((int)LV_end_spot[1]*2+1)*MapDataWide] = 96;
		Save.data.player_f_x = (int)LV_end_spot[0];
		Save.data.player_f_y = (int)LV_end_spot[1];
		Save.data.save_f_x = (int)LV_end_spot[0];
		Save.data.save_f_y = (int)LV_end_spot[1];
		// World must receive the finished grid before CheckRoute, whose result RouteEnemyLV drives
		// the goal choice just below.
		start_pos_x = (int)LV_end_spot[0];
		start_pos_y = (int)LV_end_spot[1];
		
		//MapDataセット
		World.SetMapSize(MapData,box_width_x,box_width_y);
		//周辺情報を取得する
		RouteEnemyLV = World.CheckRoute(true);
		
		//2
		LV_end_spot = SetLastEnd(93,Num_start_stage_pos,Area_export,box_width_x);
		// Goal is the free dead end outside the start's area with the highest route value, with
		// later spots winning ties. If none qualifies, the start coordinates come back and nothing
		// is written.
		tmptmp = (int)LV_end_spot[0]*2+1 + ((int)LV_end_spot[1]*2+1)*MapDataWide;
		CheckPassO = CheckNextOKList(tmptmp);
		CheckPassNG = CheckNextNGList(tmptmp);
		for(int i=0;i<CheckPassNG.Count;i++){
			check_data = (int)MapData[(int)CheckPassNG[i]];
			MapData[(int)CheckPassNG[i]] = 99+ Mathf.FloorToInt(check_data/100)*100;
		}
		
		// A dead end has exactly one open segment, so CheckPassO[0] is the goal's door.
		boss_id_pos.Add(tmptmp);
		boss_id_pos.Add(CheckPassO[0]);
		
		//ドア解放
		getitem.Add((int)CheckPassO[0]);
		// get_data entries are (index, kind, flag) triples. Kind 3 is the goal door, 2 a crystal
		// and 1 a box.
		getitem.Add(3);
		getitem.Add(0);
		

		// Marks the indexes around the goal door so that SetSpot keeps the enemy away from it.
		List_NG.Add((int)CheckPassO[0]+1);
		List_NG.Add((int)CheckPassO[0]-1);
		List_NG.Add((int)CheckPassO[0]+ MapDataWide);
		List_NG.Add((int)CheckPassO[0]- MapDataWide);
		
		//3
		LV_end_spot = SetSpot(98,Num_start_stage_pos,Area_export,3-Save.data.t_cristal_max,box_width_x,0f,null);
		// Places up to three crystals with at most one per area. Each crystal's single open
		// segment becomes a breakable passage and is also stored as a boss pair.
		for(int i=0;i<LV_end_spot.Count/2;i++){
			tmptmp = (int)LV_end_spot[i*2]*2+1 + ((int)LV_end_spot[i*2+1]*2+1)*MapDataWide;
			CheckPassO = CheckNextOKList(tmptmp);
			area_id_pos.Add((int)CheckPassO[0]);
			boss_id_pos.Add(tmptmp);
			boss_id_pos.Add((int)CheckPassO[0]);
			
			getitem.Add(tmptmp);
			getitem.Add(2);
			getitem.Add(0);
			
			cristal_pos.Add(tmptmp);
			
			Save.data.t_cristal_max++;
		}
		
		//5
		for(int i=Mathf.FloorToInt(new Vector2(box_width_x,box_width_y).magnitude/2);Save.data.t_box_max < BoxChance && i>=0;i--){
			// Keeps requesting the remaining boxes from the dead ends until BoxChance are placed
			// or the counter reaches 0. Each box's open segment becomes a breakable passage.
			LV_end_spot = SetEnd(99,Num_start_stage_pos,Area_export,BoxChance-Save.data.t_box_max,box_width_x,i);
			for(int j=0;j<LV_end_spot.Count/2;j++){
				tmptmp = (int)LV_end_spot[j*2]*2+1 + ((int)LV_end_spot[j*2+1]*2+1)*MapDataWide;
				CheckPassO = CheckNextOKList(tmptmp);
				box_pos.Add(tmptmp);
							
				getitem.Add(tmptmp);
				getitem.Add(1);
				getitem.Add(0);	
						
				area_id_pos.Add((int)CheckPassO[0]);
				Save.data.t_box_max++;
			}
		}
		//アイテムセット
		for(int i=0;i<box_pos.Count;i++){
			// The first itembox boxes get random rolls of 0–999 twice and an element of 0–6. The
			// rest get -1s. box_id entries stay aligned three-per-box with box_pos.
			if(itembox > i){
				int rate = Random.Range(0,1000);
				int rate2 = Random.Range(0,1000);
				int zokusei = Random.Range(0,7);
				SetItem(rate,rate2,zokusei);
			}else{
				SetItem(-1,-1,-1);
			}
		}
		
		//Mapセット
		if(id != 0){
			// On floors other than 0, enemy spots go on two-wall cells at distance 3 or more from
			// the start, one per area, and not next to the goal door. Only the first spot is saved
			// as the enemy position.
			LV_end_spot = SetSpot(77,List_Z,Area_export,Mathf.FloorToInt(BoxArea*lv_rate),box_width_x,3f,List_NG);
			Save.data.enemy_f_x = (int)LV_end_spot[0];
			Save.data.enemy_f_y = (int)LV_end_spot[1];
			Debug.Log("floar " + id);
		}else{
			Save.data.enemy_f_x = -1;
			Save.data.enemy_f_y = -1;
			Debug.Log("floar" + id);
		}
		
		
		// Every recorded passage becomes a breakable wall only after all placement is done,
		// because the placement checks above look for open (0) segments.
		for(int i=0;i<area_id_pos.Count;i++){
			MapData[(int)area_id_pos[i]] = WallBrk;
		}
		
		
		// Saves the shared lists themselves, so later additions to them by this object appear in
		// Save.data too.
		Save.data.boss_data = boss_id_pos;
		Save.data.cristal_data = cristal_pos;
		Save.data.box_data = box_pos;
		Save.data.box_id = box_id;
		Save.data.get_data = getitem;
		
		Debug.Log("getitem " + getitem.Count);
		
		return MapData;
	}
	
	public int GetMapWideOnLoad(int id){
		// Recomputes the width Make used, (base + type bonus)*2+1. For example, 10 and 1 give 23.
		return ((int)SetUpData[id*SetUpDataWide] + (int)TypeData[Save.data.p_girls_type*TypeDataWide+1])*2 + 1;
	}
	
	public int GetBGMOnLoad(){
		return (int)TypeData[Save.data.p_girls_type*TypeDataWide+11];
	}
	
	public int GetClearEvent(){
		return (int)TypeData[Save.data.p_girls_type*TypeDataWide+8];
	}
	
	public int GetClearGirl(){
		return (int)TypeData[Save.data.p_girls_type*TypeDataWide+9];
	}
		
	public void SetEnemyVisualOnLoad(int id){
		// Rebuilds enemy_visual with the same formula as Make, for floors restored from a save.
		enemy_visual = (int)SetUpData[id*SetUpDataWide+6];
		enemy_visual = Mathf.FloorToInt(enemy_visual/10) * 10 + (enemy_visual%10+Save.data.p_girls_job)%3;
	}
	
	public void SetUpMap(ArrayList map_data,int id,int wide){
		int box_width_x = (int)SetUpData[id*SetUpDataWide] + (int)TypeData[Save.data.p_girls_type*TypeDataWide+1];
		
		// Recovers the cell height from the grid size. For example, width 10 with 441 entries
		// gives 441/21 = 21 rows and (21-1)/2 = 10.
		int box_width_y = ((map_data.Count/(box_width_x*2+1))-1)/2;
		
		World.SetMapSize(map_data,box_width_x,box_width_y);
		MapData = map_data;
		MapDataWide = wide;
		
	}
	
	public void SetRarity(int id){
		Save.data.trsure_per_rare = (int)SetUpData[id*SetUpDataWide+7];
		Save.data.trsure_n_low = (int)SetUpData[id*SetUpDataWide+8];
		Save.data.trsure_n_high = (int)SetUpData[id*SetUpDataWide+9];
		Save.data.trsure_r_low = (int)SetUpData[id*SetUpDataWide+10];
		Save.data.trsure_r_high = (int)SetUpData[id*SetUpDataWide+11];
		Save.data.trsure_n = (int)TypeData[Save.data.p_girls_type*TypeDataWide+10];
		Save.data.trsure_r = (int)TypeData[Save.data.p_girls_type*TypeDataWide+10];
	}
	
	public int GetClearGirlChara(int id){
		return (int)TypeData[id*TypeDataWide+9];
	}
	
	public int GetClearEventChara(int id){
		return (int)TypeData[id*TypeDataWide+8];
	}
	
	public int GetClearFloarChara(int id){
		return (int)TypeData[id*TypeDataWide+7];
	}
	
	/// <summary>
	/// Returns the last TresureData row index whose first column equals the type's clear floor. If
	/// no row matches, it returns 0, the same as a match on row 0.
	/// </summary>
	public int GetClearFloar(int id){
		int result = 0;
		for(int i=0;i<TresureData.Count/TresureDataWide;i++){
			if((int)TresureData[i*TresureDataWide] == GetClearFloarChara(id)){
				result = i;
			}
		}
		return result;
	}
	
	public void SetBoss(){
		int spot_num = 0;
		int spot_num2 = 0;
		int spot_id = 0;
		int spot_id2 = 0;
		// Element 1 of boss_data is the goal door, since Make adds the goal pair first.
		spot_num = (int)Save.data.boss_data[1];
		for(int i=0;i<Save.data.boss_data.Count/2;i++){
			// Makes every crystal door breakable except the goal door.
			if((int)Save.data.boss_data[i*2+1] != spot_num){
				World.SetMapData((int)Save.data.boss_data[i*2+1],WallBrk);
				World.SetLifeCristalWall((int)Save.data.boss_data[i*2+1],2);
			}
		}
		spot_id = World.GetEnemyLV_id(spot_num);
		// Raises the goal door's enemy level by floor(10*lv_rate), for example +12 at rate 1.2,
		// and then refreshes its visual, data and full life.
		World.SetEnemyLV_id(spot_num,spot_id + Mathf.FloorToInt(10*lv_rate));
		World.SetEnemyVisual_id(spot_num,World.GetEnemyVisual(spot_num)+1);
		World.SetEnemyDataBase(spot_num,World.GetEnemyVisual(spot_num));
		World.SetLifeEnemyMax(spot_num);
	}
	
	public int GetMonsterVisual(){
		// Doubles the ones digit and keeps the tens. For example, 21 gives 2+20 = 22.
		return enemy_visual%10*2+Mathf.FloorToInt(enemy_visual/10)*10;
	}
	
	public int GetMapDataWide(){
		return MapDataWide;
	}
	
	private void SetItem(int luck1,int luck2,int zokusei){
		// Adds one box's three values. Callers must call this once per box, in box_pos order.
		box_id.Add(luck1);
		box_id.Add(luck2);
		box_id.Add(zokusei);
	}
	
	public void SetEnemyLV(){
		int spot_id;
		int spot_id2;
		int spot_id3;
		int spot_id4;
		int lv;
		// Cell width and height are derived from the grid, so this needs RouteEnemyLV from Make
		// and the same MapDataWide.
		int wide = (MapDataWide-1)/2;
		int height = (RouteEnemyLV.Count/MapDataWide-1)/2;
		int route_num = World.GetRouteLVMax();
		// Level range between lv_base and lv_max, spread in proportion to each route value over
		// the World maximum.
		float lv_hani = lv_max-lv_base;
		
		for(int j=0;j<height;j++){
			for(int i=0;i<wide;i++){
				spot_id = i*2+1 + (j*2+1)*MapDataWide;
				// Each cell level is lv_base + floor(range*route/max). For example, base 5, max 15
				// and route 3 of 6 give 5 + floor(10*3/6) = 10.
				lv = lv_base + Mathf.FloorToInt(lv_hani*(int)RouteEnemyLV[spot_id]/route_num);
				
				World.SetEnemyLV(i*2+1,j*2+1,lv);
				// Cells with no enemy data get map value 2.
				if(World.GetEnemyData(spot_id) == -1){
					World.SetMapData(spot_id,2);
				}
				// The segment above gets the level from the average route value of the two cells.
				// It is updated only if its level is under 100, and its life is refilled only if
				// it has life.
				if(j >= 1){
					if(World.GetEnemyLV(i*2+1,j*2) < 100){
						spot_id2 = i*2+1 + ((j-1)*2+1)*MapDataWide;
						spot_id3 = i*2+1 + (j*2+1-1)*MapDataWide;
						lv = lv_base + Mathf.FloorToInt(lv_hani*((int)RouteEnemyLV[spot_id]+(int)RouteEnemyLV[spot_id2])/(2*route_num));
						World.SetEnemyLV(i*2+1,j*2,lv);
						if(World.GetLifeXY(i*2+1,j*2)>0){
							World.SetLifeEnemy(spot_id3,Cal.data.GetHP(lv));
							World.SetLifeEnemyMax(spot_id3);
						}
					}
				}
				// The left segment is handled the same way, using the cell to the left.
				if(i >= 1){
					if(World.GetEnemyLV(i*2,j*2+1) < 100){
						spot_id2 = (i-1)*2+1 + (j*2+1)*MapDataWide;
						spot_id3 = i*2+1-1 + (j*2+1)*MapDataWide;
						lv = lv_base + Mathf.FloorToInt(lv_hani*((int)RouteEnemyLV[spot_id]+(int)RouteEnemyLV[spot_id2])/(2*route_num));
						World.SetEnemyLV(i*2,j*2+1,lv);
						if(World.GetLifeXY(i*2,j*2+1)>0){
							World.SetLifeEnemy(spot_id3,Cal.data.GetHP(lv));
							World.SetLifeEnemyMax(spot_id3);
						}
					}
				}
			}
		}
		
		// Passages get their level plus 0–3 and are then scaled by lv_rate. The stored level is
		// capped at lv_max.
		for(int i=0;i<area_id_pos.Count;i++){
			spot_id = (int)area_id_pos[i];
			lv = World.GetEnemyLV_id(spot_id);
			lv = lv + Random.Range(0,4);
			lv = Mathf.FloorToInt(lv*lv_rate);
			World.SetEnemyLV_id(spot_id,lv >= lv_max ? lv_max : lv );
			World.SetLifeEnemy(spot_id,Cal.data.GetHP(lv));
			World.SetLifeEnemyMax(spot_id);
		}
	}
	
	//ランダム
	private ArrayList RandomSpot(ArrayList spot_data){
		// Draws pairs at random until the input is empty. The caller's list is consumed, and only
		// the returned list holds the shuffled coordinates.
		ArrayList res = new ArrayList();
		int ramRes = 0;
		
		while(spot_data.Count != 0){
			ramRes = Random.Range(0,spot_data.Count/2);
			res.Add((int)spot_data[ramRes*2]);
			res.Add((int)spot_data[ramRes*2+1]);
			spot_data.RemoveAt(ramRes*2);
			spot_data.RemoveAt(ramRes*2);
		}
	
		return res;
	}
	
	
	/// <summary>
	/// Fills up to map_area_num spots, one per pass, each time taking the first spot that is empty,
	/// at least start_range from the start, in an area not yet used in this call and not in
	/// ng_area. It returns the placed coordinates, which can be fewer than requested.
	/// </summary>
	private ArrayList SetSpot(int item_id,ArrayList end_spot,ArrayList Area,int map_area_num,int map_size_x,float start_range,ArrayList ng_area){
		ArrayList checkArea = new ArrayList();
		ArrayList res = new ArrayList();
		
		int tmp_x;
		int tmp_y;
		bool remove;
		float dist_pos = 0;
		for(int i=0;i<map_area_num;i++){
			bool placed = false;
			
			for(int j=0;j<end_spot.Count/2;j++){
				tmp_x = (int)end_spot[j*2];
				tmp_y = (int)end_spot[j*2+1];
				//火にしている地点が近すぎたらやめる
				dist_pos = new Vector2(tmp_x-start_pos_x,tmp_y-start_pos_y).magnitude;
				remove = true;
				if(dist_pos < start_range){
					remove = false;
				}
				
				for(int k=0;k<checkArea.Count;k++){
					
					if((int)Area[tmp_x+tmp_y*map_size_x] == (int)checkArea[k]){
						remove = false;
					}
				}
				
				if(ng_area != null){
					for(int k=0;k<ng_area.Count;k++){
						if(tmp_x*2+1 + (tmp_y*2+1)*MapDataWide == (int)ng_area[k]){
							remove = false;
							Debug.Log(tmp_x*2+1 + (tmp_y*2+1)*MapDataWide);
						}
					}
				}

				
				if(!placed && remove && (int)MapData[tmp_x*2+1+(tmp_y*2+1)*MapDataWide] == 0){
					//マップデータ書き換え
					MapData[tmp_x*2+1+(tmp_y*2+1)*MapDataWide] = item_id;	
					checkArea.Add((int)Area[tmp_x+tmp_y*map_size_x]);
					
					res.Add(tmp_x);
					res.Add(tmp_y);
	
					placed = true;
				}
			}
		}
		
		
		return res;
	}
	
	/// <summary>
	/// Places up to item_num items, each on the first spot whose cell is still 0. Marking the cell
	/// makes the next pass skip it.
	/// </summary>
	private ArrayList SetEnd(int item_id,ArrayList end_spot,ArrayList Area,int item_num,int map_size_x,float start_range){
		ArrayList checkArea = new ArrayList();
		ArrayList res = new ArrayList();
		
		int tmp_x;
		int tmp_y;
		bool placed;
		for(int i=0;i<item_num;i++){
			placed = false;
			
			for(int j=0;j<end_spot.Count/2;j++){
				tmp_x = (int)end_spot[j*2];
				tmp_y = (int)end_spot[j*2+1];
												
				//MapDataを確認
				if(!placed && (int)MapData[tmp_x*2+1+(tmp_y*2+1)*MapDataWide] == 0){
					//マップデータ書き換え
					MapData[tmp_x*2+1+(tmp_y*2+1)*MapDataWide] = item_id;
					
					res.Add(tmp_x);
					res.Add(tmp_y);

					placed = true;
				}
			}
		}
		
		return res;
	}
	
	//スタートと一番離れている場所(board)
	private ArrayList SetLastEnd(int item_id,ArrayList end_spot,ArrayList Area,int map_size_x){
		ArrayList res = new ArrayList();
		
		res.Add(start_pos_x);
		res.Add(start_pos_y);
		
		int rouArea = 0;
		int tmp_x;
		int tmp_y;
		bool found = false;
		
		int cheHP = 0;
		int tmp_id = 0;
		
		int cheArea = (int)Area[start_pos_x+start_pos_y*map_size_x];
		
		// The outer loop repeats the same scan, and the result after the first pass does not
		// change.
		for(int j=0;j<end_spot.Count;j++){
			found = false;
			for(int k=0;k<end_spot.Count/2;k++){
				tmp_x = (int)end_spot[k*2];
				tmp_y = (int)end_spot[k*2+1];
				
				if((int)MapData[tmp_x*2+1+(tmp_y*2+1)*MapDataWide] == 0){
					tmp_id = tmp_x*2+1 + (tmp_y*2+1)*MapDataWide;
					
					if(rouArea <= (int)RouteEnemyLV[tmp_id] && cheArea != (int)Area[tmp_x+tmp_y*map_size_x]){
						res[0] = tmp_x;
						res[1] = tmp_y;
						rouArea = (int)RouteEnemyLV[tmp_id];		
						found = true;
					}
				}
			}
		}
		
		//移動先を入力する
		if(found){
			MapData[(int)res[0]*2+1+((int)res[1]*2+1)*MapDataWide] = item_id;
		}
		return res;
	}
	
	
	/// <summary>
	/// Returns true only when the shifted coarse position stays inside max_x by max_y.
	/// </summary>
	private bool CheckNextOK(int pos_x,int pos_y,int add_x,int add_y,int max_x,int max_y){
		bool result = true;
		if(pos_x + add_x >= max_x){
			result = false;
		}
		if(pos_x + add_x < 0){
			result = false;
		}
		if(pos_y + add_y >= max_y){
			result = false;
		}
		if(pos_y + add_y < 0){
			result = false;
		}
		return result;
	}
	
	/// <summary>
	/// Returns false if any of the four segments around the index is WallNor or stronger.
	/// </summary>
	private bool CheckNextNG(int map_id){
		bool result = true;
		if((int)MapData[map_id - MapDataWide] >= WallNor){
			result = false;
		}
		if((int)MapData[map_id + 1] >= WallNor){
			result = false;
		}
		if((int)MapData[map_id + MapDataWide] >= WallNor){
			result = false;
		}
		if((int)MapData[map_id - 1] >= WallNor){
			result = false;
		}
		return result;
	}
	
	/// <summary>
	/// Directions are 0 up (-row), 1 right (+1), 2 down (+row) and 3 left (-1). Returns true only
	/// when that segment is open.
	/// </summary>
	private bool CheckNextOK2(int map_id,int dir){
		bool result = false;
		
		if(dir == 0 && (int)MapData[map_id - MapDataWide] == 0){
			result = true;
		}
		if(dir == 1 && (int)MapData[map_id + 1] == 0){
			result = true;
		}
		if(dir == 2 && (int)MapData[map_id + MapDataWide] == 0){
			result = true;
		}
		if(dir == 3 && (int)MapData[map_id - 1] == 0){
			result = true;
		}
		return result;
	}
	
	/// <summary>
	/// Counts the closed segments around a cell, from 0 to 4.
	/// </summary>
	private int CheckNextOK3(int map_id){
		int result = 0;
		if((int)MapData[map_id - MapDataWide] != 0){
			result++;
		}
		if((int)MapData[map_id + 1] != 0){
			result++;
		}
		if((int)MapData[map_id + MapDataWide] != 0){
			result++;
		}
		if((int)MapData[map_id - 1] != 0){
			result++;
		}
		return result;
	}
	
	/// <summary>
	/// Open neighbour indexes in the order up, right, down, left.
	/// </summary>
	private ArrayList CheckNextOKList(int map_id){
		ArrayList result = new ArrayList();

		if((int)MapData[map_id - MapDataWide] == 0){
			result.Add(map_id - MapDataWide);
		}
		if((int)MapData[map_id + 1] == 0){
			result.Add(map_id + 1);
		}
		if((int)MapData[map_id + MapDataWide] == 0){
			result.Add(map_id + MapDataWide);
		}
		if((int)MapData[map_id - 1] == 0){
			result.Add(map_id - 1);
		}
		return result;

	}
	
	private ArrayList CheckNextNGList(int map_id){
		ArrayList result = new ArrayList();

		if((int)MapData[map_id - MapDataWide] != 0){
			result.Add(map_id - MapDataWide);
		}
		if((int)MapData[map_id + 1] != 0){
			result.Add(map_id + 1);
		}
		if((int)MapData[map_id + MapDataWide] != 0){
			result.Add(map_id + MapDataWide);
		}
		if((int)MapData[map_id - 1] != 0){
			result.Add(map_id - 1);
		}
		return result;
	}
	
	/// <summary>
	/// Later open directions override earlier ones, so left wins over down, right and up.
	/// </summary>
	private int CheckOKDir(int map_id){
		int result = 0;
		if((int)MapData[map_id - MapDataWide] == 0){
			result = 270;
		}
		if((int)MapData[map_id + 1] == 0){
			result = 0;
		}
		if((int)MapData[map_id + MapDataWide] == 0){
			result = 90;
		}
		if((int)MapData[map_id - 1] == 0){
			result = 180;
		}
		return result;
	}
	
	/// <summary>
	/// box_data[i] pairs with box_id[i*3..i*3+2]. A cell listed twice returns both triples, and an
	/// unknown cell returns an empty list.
	/// </summary>
	public ArrayList GetItemData(int map_id){
		ArrayList result = new ArrayList();
		for(int i=0;i<Save.data.box_data.Count;i++){
			if((int)Save.data.box_data[i] == map_id){
				result.Add((int)Save.data.box_id[i*3]);
				result.Add((int)Save.data.box_id[i*3+1]);
				result.Add((int)Save.data.box_id[i*3+2]);
			}
		}
		return result;
	}
	
	/// <summary>
	/// Restores each crystal whose World wall type is 1 to code 98 and clears the flag in its
	/// get_data triple. It then marks the data for saving and resets the dungeon item data.
	/// </summary>
	public void ItemReset(){
		string debug = string.Empty;
		
		debug = debug + "Gaveover " + Save.data.cristal_data.Count + "\n";
		for(int i=0;i<Save.data.cristal_data.Count;i++){
			int spot = (int)Save.data.cristal_data[i];
			debug = debug + spot+ "[" + World.GetMapWallType(spot) + "],";
			if(World.GetMapWallType(spot) == 1){
				World.SetMapData(spot,98);
				for(int j=0;j<Save.data.get_data.Count/3;j++){
					int get_spot = (int)Save.data.get_data[j*3];
					if(get_spot == spot){
						Save.data.get_data[j*3+2] = 0;
						Save.data.GetDataSave = 1;
					}
				}	
			}
		}
		Save.data.ResetDItemData(1);
	}
	
	/// <summary>
	/// Returns the first box in placement order that World reports as closed and whose wall type is
	/// not 1. Returns -1 if there is none.
	/// </summary>
	public int SkillBoxOpen(){
		int result = -1;
		for(int i=0;i<Save.data.box_data.Count;i++){
			int checkid = (int)Save.data.box_data[i];
			if(World.GetMapWallType(checkid) != 1 && World.CheckMapCloseId(checkid) == true && result == -1){
				result = checkid;
			}
		}
		return result;
	}
	
	/// <summary>
	/// Returns the first crystal whose wall type is not 1, or -1.
	/// </summary>
	public int SkillCristalId(){
		int result = -1;
		for(int i=0;i<Save.data.cristal_data.Count;i++){
			int checkid = (int)Save.data.cristal_data[i];
			if(World.GetMapWallType(checkid) != 1 && result == -1){
				result = checkid;
			}
		}
		return result;
	}
	
	public ArrayList SkillSpot(){
		// Offsets of the eight surrounding cells, clockwise from +y.
		int[] check_posXY = new int[16]{0,1 , 1,1 , 1,0 , 1,-1 , 0,-1 , -1,-1 , -1,0 , -1,1};
		ArrayList spot_data = new ArrayList();
		
		int spos_x = 0;
		int spos_y = 0;
		int spot = 0;
		for(int i=0;i<check_posXY.Length/2;i++){
			spos_x = Save.data.player_f_x + check_posXY[i*2];
			spos_y = Save.data.player_f_y + check_posXY[i*2+1];
			spot = spos_x*2+1 + (spos_y*2+1)*MapDataWide;
			Debug.Log(spos_x + "," + spos_y + "/" + MapData.Count + "/" + (MapDataWide-1)/2 + "," + ((MapData.Count/MapDataWide)-1)/2);
			// Skips coordinates outside the cell grid, whose size is recovered from MapData.
			if(spos_x < 0 || spos_x >= (MapDataWide-1)/2 || spos_y < 0 || spos_y >= (MapData.Count/MapDataWide-1)/2){
				continue;
			}
			
			if(World.CheckMapCloseId(spot)){
				spot_data.Add(spot);
				Debug.Log("Add" + spot);
			}
		}

		return spot_data;
	}
	
	/// <summary>
	/// Collects the 1-based row numbers of tutorial rows whose column type equals the floor id+1.
	/// </summary>
	private ArrayList SetTutorialText(int f_id,int type){
		ArrayList tmp_text = new ArrayList();
		for(int i=0;i<TutorialData.Count/TutorialDataWide;i++){
			if((int)TutorialData[i*TutorialDataWide + type] == f_id + 1){
				tmp_text.Add(i+1);
			}
		}
		Debug.Log("text " + tmp_text.Count);
		return tmp_text;
	}
	
	int GetTutorialText(){
		int tmp = -1;
		// On the first call after a reset, tries a picture value instead. GetPictureText never
		// returns -1, so that first value is used even when it is 0, and tutorial rows start from
		// the second call.
		if(walltext_id == -1){
			tmp = GetPictureText(); 
			
			Debug.Log(tmp + "/" + walltext_id);
			walltext_id = 0;
		}
		if(tmp == -1){
			// Hands out tutorial rows in order, then returns 0 once they run out, which leaves a
			// plain WallMax.
			if(walltext.Count > walltext_id ){
				tmp = (int)walltext[walltext_id];
				Debug.Log(tmp + "/" + walltext_id);
				walltext_id++;
			}else{
				tmp = 0;
			}
		}
		return tmp;
	}
	
	private int GetPictureText(){
		int return_id = 0;
		
		for(int i=0;i<PictureData.Count/PictureDataWide;i++){
			// Returns 1–3 at random if any picture row matches the current type and floor and is
			// not yet obtained, and 0 otherwise.
			if((int)PictureData[i*PictureDataWide] == Save.data.p_girls_type && (int)PictureData[i*PictureDataWide+1] == Save.data.player_f_layer && (int)Save.data.get_picture[i*Save.data.get_picture_wide] == 0){
				return_id = Random.Range(1,4);
			}
		}
		
		return return_id;
	}
	
	public void SavePictureData(){
		for(int i=0;i<PictureData.Count/PictureDataWide;i++){
			// Gives the UI every picture that matches the current type and floor and is not yet
			// obtained.
			if((int)PictureData[i*PictureDataWide] == Save.data.p_girls_type && (int)PictureData[i*PictureDataWide+1] == Save.data.player_f_layer && (int)Save.data.get_picture[i*Save.data.get_picture_wide] == 0){
				UI.GetPicture(i);
			}
		}
	}
	
	public ArrayList SkillLine(){
		// Four groups of four offsets: +x, +y, -x and -y, each one to four cells away. The player
		// rotation picks the group, so it must be 0–3.
		int[] check_posXY = new int[32]{1,0 , 2,0 , 3,0 , 4,0 , 0,1 , 0,2 , 0,3 , 0,4 , -1,0 , -2,0 , -3,0 , -4,0 , 0,-1 , 0,-2 , 0,-3 , 0,-4}; 
		ArrayList spot_data = new ArrayList();
		
		int spos_x = 0;
		int spos_y = 0;
		int spot = 0;
		
		int r_z = World.GetPlayerRot2();
		print("Rot" + r_z);
		// Length/8 is 4, the number of steps in one group.
		for(int i=0;i<check_posXY.Length/8;i++){
			spos_x = Save.data.player_f_x + check_posXY[r_z*8 + i*2];
			spos_y = Save.data.player_f_y + check_posXY[r_z*8 + i*2+1];
			spot = spos_x*2+1 + (spos_y*2+1)*MapDataWide;
			Debug.Log(spos_x + "," + spos_y + "/" + (MapDataWide-1)/2 + "," + MapData.Count/MapDataWide);
			if(spos_x < 0 || spos_x >= (MapDataWide-1)/2 || spos_y < 0 || spos_y >= (MapData.Count/MapDataWide-1)/2){
				continue;
			}
			
			if(World.CheckMapCloseId(spot)){
				spot_data.Add(spot);
			}
		}
		
		return spot_data;
	}
	
	public void SetMapCloseId(){
		MapCloseId = new ArrayList();
	
		int wide = (MapDataWide-1)/2;
		int height = (MapData.Count/MapDataWide-1)/2;
		int spot = 0;
		
		// Goes column by column and keeps every cell that World reports as closed.
		for(int i=0;i<wide;i++){
			for(int j=0;j<height;j++){
				spot = i*2+1 + (j*2+1)*MapDataWide;
				
				if(World.CheckMapCloseId(spot)){
					MapCloseId.Add(spot);
				}
			}
		}
	}
	
	public int SkillRandomOpen(){
		int result = -1;
		int ram = -1;
		// Removes a random entry so that it cannot be picked twice. Returns -1 once the list is
		// empty, and needs SetMapCloseId to have run first.
		if(MapCloseId.Count > 0){
			ram = Random.Range(0,MapCloseId.Count);
			result = (int)MapCloseId[ram];
			MapCloseId.RemoveAt(ram);
		}
		return result;
	}

	
}
