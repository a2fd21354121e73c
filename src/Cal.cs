/*
 * Holds the game's formulas and the save updates tied to them: level, attack, HP, experience and
 * gold values, AP and MP changes, critical rolls, and the stone inventory kept in the flat
 * Save.data.item_data list. The first instance registers itself as Cal.data in Awake, and the
 * methods read and write the save through Save.data, often calling each other through that static.
 * Stone records are written by SetStoneItemOne and removed by DelStoneItemOne. After a removal,
 * CheckStoneAll rebuilds the stone bonus totals that the gold, experience, AP and drop formulas
 * read. Map actions are logged with SaveAct and replayed onto the world by ResumeAct.
 */
using UnityEngine;
using System.Collections;

public class Cal : MonoBehaviour {

	public static Cal data;
	public World World;
	public DungeonMake DungeonMake;
	public UI UI;
	public Menu Menu;

	private int action_num=5;
	private float lvup_battle_num=16f;
	private float battle_gold_num=24f;
	private bool no_use;
	private bool critical_on;
	private bool cri_next_on;
	/// <summary>
	/// Sell price table read as sell[id*5+rarity], twelve rows of five rarities.
	/// </summary>
	private int[] sell=new int[]{100,250,500,1000,1500,100,250,500,1000,1500,100,250,500,1000,1500,100,250,500,1000,1500,100,250,500,1000,1500,100,250,500,1000,1500,100,250,500,1000,1500,100,250,500,1000,1500,100,250,500,1000,1500,100,250,500,1000,1500,100,250,500,1000,1500,100,250,500,1000,1500};
	private bool jobtype_on=true;
	/// <summary>
	/// Bonus per stone, read as para_up[id*5+rarity]. Each of the twelve rows of five feeds one
	/// Save.data total in SetStoneParam.
	/// </summary>
	private int[] para_up=new int[]{
		50,100,250,500,1000,
		100,250,500,1000,1500,
		100,150,250,500,1000,
		100,150,250,500,1000,
		100,150,200,250,500,
		100,150,200,250,500,
		10,20,30,40,50,
		10,20,30,40,50,
		10,20,30,40,50,
		10,20,30,40,50,
		10,20,30,40,50,
		10,20,30,40,50
	};
	
	/// <summary>
	/// Pairs indexed by rare_base*2: the first stone's rarity, then the second stone's rarity or -1
	/// when there is no second stone. For example, rare_base 7 gives (2,0).
	/// </summary>
	private int[] rare_data=new int[]{
		0,-1,   1,-1,   2,-1,   3,-1,	4,-1,//N
		0,0,    1,0,    2,0,    3,0,	4,0,//R
		0,1,    1,1,    2,1,    3,1,	4,1,//N+
		0,2,    1,2,    2,2,    3,2,	4,2 //R+
	};

	void Awake(){
		// Only the first instance becomes the shared Cal.data; later instances leave it unchanged.
		if(data==null){data=this;}
	}

	//EXP

	public int GetEXP(int lv){//全体経験値
		
		// Total experience for a level is its cube, so level 5 needs 125.
		return lv*lv*lv;
	}
	public int GetClearExp_Add(int exp){
		
		// The bonus is in thousandths. With expup_all 200, 10 exp becomes ceil(10*1.2)=12.
		return Mathf.CeilToInt(exp*(1000+Save.data.expup_all)/1000f);
	}
	public int GetNewAreaExp_Add(){
		int exp=GetNewAreaExp();
		// expup_new_area is added in tenths after the percentage bonus.
		return Mathf.CeilToInt(exp*(1000+Save.data.expup_all)/1000f)+Save.data.expup_new_area/10;
	}
	
	//LV

	public int GetLVMax(){//最大
		
		return 10+GetLVGirl(World.GetFieldMode("Town"));
	}
	public int GetLVGirl(bool town_mode){
		// A girl value of -1 marks one not yet met (see CheckNewGirl), so the clamp below makes it
		// count as 0 levels. A GetGirlsType result of -1 also gives 0.
		int rt=0;
		int id=World.GetGirlsType(town_mode);
		if(id==-1){
		}else if(Save.data.girls_data.Count>0){rt=(int)Save.data.girls_data[id*Save.data.girls_data_wide];
			}
		if(rt<0){
			rt=0;
		}
		return rt;
	}

	//ATK

	public int GetATK(int lv){//基準
		// The per-level factor steps up by 10 every five levels: level 4 gives 4*5=20, and level 7
		// gives 7*(5+10)=105.
		return lv*(5+Mathf.FloorToInt(lv/5f)*10);
	}
	public int GetATKALL(int lv){
		return Mathf.CeilToInt(GetATK(lv)*(1000+Save.data.atkup_all)/1000f);
	}

	//AP

	public int GetAPMax(){
		return 20+Save.data.t_ap_stone;
	}

	//その他

	public int GetNewAreaExp(){//探索経験値
		// Layer 3 with 10 opened areas gives 2*5 + ceil(4*10/6f) = 10+7 = 17.
		return (Save.data.player_f_layer-1)*5+Mathf.CeilToInt((Save.data.player_f_layer+1)*Save.data.player_open_num/6f);
	}

	//受けた被害＝HP 減り方
	public int GetHP(int lv){
		// The HP budget is one level's attack times action_num (5), so level 7 gives 525.
		return lv>=1 ? GetATK(lv)*action_num : 0;
	}

	//Exp 増え方
	public int GetClearExp(int lv){
		// The exp between this level and the last, spread over about 16 battles. For level 5,
		// (125-64)/16=3.81 rounds up to 4.
		return lv<=1 ? 1 : Mathf.CeilToInt((float)(1f*(GetEXP(lv)-GetEXP(lv-1)))/lvup_battle_num);
	}
	public int GetClearGold(int lv){//戦闘金額
		// Level 10 gives ceil(100/24)=5 before bonuses. goldup_all then scales it in thousandths,
		// and goldup_battle adds in tenths.
		int rt=lv<=1 ? 1 : Mathf.CeilToInt((float)(10f*lv/battle_gold_num));
		return Mathf.FloorToInt(rt*(1000f+Save.data.goldup_all)/1000f)+Save.data.goldup_battle/10;
	}
	public int GetBoxGold(){
		// The layer term is multiplied by zero, so the base is 50 on every layer.
		int rt=Mathf.CeilToInt(50+Save.data.player_f_layer*0);
		return Mathf.FloorToInt(rt*(1000f+Save.data.goldup_all)/1000f);
	}
	public int GetNextFloorGold(){
		// Layer 3 gives 300, and with goldup_all 100 the result is 330.
		int rt=Mathf.CeilToInt(150+Save.data.player_f_layer*50);
		return Mathf.FloorToInt(rt*(1000f+Save.data.goldup_all)/1000f);
	}

	public int GetSellStoneGold(int id){
		// Field 2 packs the first stone as rarity*100+id, so r is the id and l the rarity. An
		// absent second stone is stored as -101, which gives r2 and l2 both -1, and the r2>=0
		// check leaves it out.
		int r1=(int)Save.data.item_data[id*Save.data.item_data_wide+2]%100;
		int l1=((int)Save.data.item_data[id*Save.data.item_data_wide+2]-r1)/100;
		int r2=(int)Save.data.item_data[id*Save.data.item_data_wide+3]%100;
		int l2=((int)Save.data.item_data[id*Save.data.item_data_wide+3]-r2)/100;
		int add=sell[r1*5+l1]+(r2>=0 ? sell[r2*5+l2] : 0);
		return Mathf.FloorToInt(add*(1000f+Save.data.goldup_all)/1000f);
	}

	public int GetValue(int lv) {//通行料金
		
		// Level 2: floor(30+1.96)=31, then 31/2+59=74.5, rounded up to 75, times 5 gives 375.
		return 5*Mathf.CeilToInt((Mathf.FloorToInt(lv*15+Mathf.Pow(1.4f,lv))/2f+59f));
	}

	public void SetGirlAdd(int id){
		// Only an unmet girl (-1) is set to 0. An id of -1 passes CheckNewGirl but is skipped
		// here.
		if(CheckNewGirl(id) && id!=-1){
			Save.data.girls_data[id*Save.data.girls_data_wide]=0;
			Save.data.GirlsDataSave=1;
		}
		return;
	}
	public bool CheckNewGirl(int id){
		bool rt=true;
		if(id!=-1){
			rt=(int)Save.data.girls_data[id*Save.data.girls_data_wide]==-1;
		}
		return rt;
	}
	public void SetGirlLove(int add){
		int id=World.GetGirlsType(true);
		Save.data.girls_data[id*Save.data.girls_data_wide]=(int)Save.data.girls_data[id*Save.data.girls_data_wide]+add;
		Save.data.GirlsDataSave=1;
		return;
	}
	public int GetLoveNum(){
		int id=World.GetGirlsType(true);
		return (int)Save.data.girls_data[id*Save.data.girls_data_wide];
	}

	public void Action(int num){
		no_use=false;
		// ap_zero_per is a chance out of 1000 that the action costs no AP. Callers read CheckNoUse
		// after this call to learn whether that happened.
		int r=UnityEngine.Random.Range(0,1000);
		if(r>=Save.data.ap_zero_per){
			Save.data.player_ap=Save.data.player_ap-num>=0 ? Save.data.player_ap-num : 0;
		}else{
			no_use=true;
		}
	}
	public bool CheckNoUse(){
		return no_use;
	}
	public void ActionAdd(int num){
		Save.data.player_ap=Save.data.player_ap+num>=Save.data.player_apmax ?  Save.data.player_apmax : Save.data.player_ap+num;
	}

	public bool HealAp(){
		// heal_up is a chance out of 1000 to heal 10 instead of 5.
		int r=UnityEngine.Random.Range(0,1000)<Save.data.heal_up ? 10 : 5;
		// Decided before healing, so true means AP was below max when the call began.
		bool rt=Save.data.player_ap != Save.data.player_apmax ? true : false;
		Save.data.player_ap+=r;
		Save.data.player_ap=Save.data.player_ap>Save.data.player_apmax ? Save.data.player_apmax : Save.data.player_ap;
		return rt;
	}

	public void StockMp(){
		Save.data.player_mp++;
		Save.data.player_mp=Save.data.player_mp>Save.data.player_mpmax ? Save.data.player_mpmax : Save.data.player_mp;
		Save.data.QuickDataSave=1;
	}

	public bool CheckSkill(){
		return Save.data.player_mp>=Save.data.player_skill_use;
	}
	public void UseSkill(){
		Save.data.player_mp-=Save.data.player_skill_use;
	}

	//Critical

	public void SetCritircal(){
		// Both rolls must be made before GetCritical or GetDamageNow are read, since those only
		// return the stored results. Range(1,1000) yields 1 to 999.
		critical_on=UnityEngine.Random.Range(1,1000)<Save.data.player_critical+Save.data.cri_per_battle;
		cri_next_on=UnityEngine.Random.Range(1,1000)<Save.data.player_cri_next;
	}

	public bool GetCritical(){
		return critical_on;
	}
	public bool GetCriNext(){
		return cri_next_on;
	}

	public bool CheckPenalty(){
		return Save.data.player_ap < (Save.data.player_apmax*0.5f);
	}

	//ATK
	public int GetAtkNow(){
		return GetJobTypeOK() ? GetAtkCristal(Save.data.player_atk) : 0;
	}
	public int GetAtkCristal(int atk){
		// Full crystals make the attack four times as strong. With 2 of 4 crystals, 100 becomes
		// ceil(100*2.5)=250.
		return Mathf.CeilToInt(atk*(1f+3f*Save.data.tresure_cristal/Save.data.t_cristal_max));
	}

	public int GetDamageNow(bool battle){
		// atkup_enemy is counted in tenths and applies only in battle. A critical then triples the
		// whole sum.
		int add=battle ? GetAtkNow()+Save.data.atkup_enemy/10 : GetAtkNow();
		return GetCritical() ?  Mathf.FloorToInt(add*3) : add;
	}

	public bool GetJobTypeOK(){return jobtype_on;}
	public void CheckJobType(int job_id) {
		// Job 0 always matches. Otherwise a mismatch makes GetAtkNow return 0 until the next
		// check.
		jobtype_on=job_id==0 ? true : job_id==Save.data.p_girls_job;
	}

	//HPdel
	public void SetHPdel(int del){
		Save.data.field_HP= Save.data.field_HP-del >0 ?  Save.data.field_HP-del : 0 ;
	}


	//Stone

	public void CheckStoneAll(){
		int r=0,l=0;
		int r1=0,l1=0;
		int r2=0,l2=0;
		int rg=0,lg=0;
		// SetStoneParam adds with +=, so without this reset every rebuild would add each stone's
		// bonus again on top of the old totals.
		ResetStoneParam();
		for(int i=0;i<Save.data.item_data_num;i++){
			// Empty slots hold -1, and -1%10 is -1, so they fail the r>=0 test below.
			r=(int)Save.data.item_data[i*Save.data.item_data_wide]%10;
			lg=(int)Save.data.item_data[i*Save.data.item_data_wide+1]%10;
			rg=((int)Save.data.item_data[i*Save.data.item_data_wide+1]-lg)/10;
			r1=(int)Save.data.item_data[i*Save.data.item_data_wide+2]%100;
			l1=((int)Save.data.item_data[i*Save.data.item_data_wide+2]-r1)/100;
			r2=(int)Save.data.item_data[i*Save.data.item_data_wide+3]%100;
			l2=((int)Save.data.item_data[i*Save.data.item_data_wide+3]-r2)/100;
			if(r>=0){
				SetStoneParam(r1,l1);
				// An absent second stone unpacks to id -1, which matches no branch in
				// SetStoneParam and adds nothing.
				SetStoneParam(r2,l2);
				Save.data.stone_get_num++;
			}
		}
		ParamView();
	}

	void ParamView(){
		string d="";
		d+="expup_new_area "+ Save.data.expup_new_area+"\n";
		d+="expup_all     　"+Save.data.expup_all+"\n";
		d+="atkup_enemy   　"+Save.data.atkup_enemy+"\n";
		d+="atkup_all　　　　"+Save.data.atkup_all+"\n";

		d+="goldup_battle  "+Save.data.goldup_battle+"\n";
		d+="goldup_all  　　"+Save.data.goldup_all+"\n";
		d+="cri_per_battle "+Save.data.cri_per_battle+"\n";
		d+="agi_per        "+Save.data.agi_per	+"\n";

		d+="drop_n_per     "+Save.data.drop_n_per+"\n";
		d+="drop_r_per     "+Save.data.drop_r_per+"\n";
		d+="ap_zero_per    "+Save.data.ap_zero_per+"\n";
		d+="heal_up        "+Save.data.heal_up+"\n";
		d+="/total"+Save.data.stone_get_num;
		Debug.Log(d);
	}

	/// <summary>
	/// id picks the total and add is the rarity, which is used as the column in para_up.
	/// </summary>
	public void SetStoneParam(int id,int add){
		if(id==0){
			Save.data.expup_new_area+=para_up[id*5+add];
		}
		if(id==1){
			Save.data.expup_all+=para_up[id*5+add];
		}

		if(id==2){
			Save.data.atkup_enemy+=para_up[id*5+add];
		}
		if(id==3){
			Save.data.atkup_all+=para_up[id*5+add];
		}

		if(id==4){
			Save.data.goldup_battle+=para_up[id*5+add];
		}
		if(id==5){
			Save.data.goldup_all+=para_up[id*5+add];
		}

		if(id==6){
			Save.data.cri_per_battle+=para_up[id*5+add];
		}
		if(id==7){
			Save.data.agi_per+=para_up[id*5+add];
		}

		if(id==8){
			Save.data.drop_n_per+=para_up[id*5+add];
		}
		if(id==9){
			Save.data.drop_r_per+=para_up[id*5+add];
		}

		if(id==10){
			Save.data.ap_zero_per+=para_up[id*5+add];
		}
		if(id==11){
			Save.data.heal_up+=para_up[id*5+add];
		}
	}
	void ResetStoneParam(){
			Save.data.expup_new_area=0;
			Save.data.expup_all=0;
			Save.data.atkup_enemy=0;
			Save.data.atkup_all=0;

			Save.data.goldup_battle=0;
			Save.data.goldup_all=0;
			Save.data.cri_per_battle=0;
			Save.data.agi_per=0;

			Save.data.drop_n_per=0;
			Save.data.drop_r_per=0;
			Save.data.ap_zero_per=0;
			Save.data.heal_up=0;

			Save.data.stone_get_num=0;
	}

	public ArrayList GetStoneData(int id,int rare_base){//id=0-11,rare 0-19
 		// The index is capped at 19, the table's last rare_base. The result is
 		// {id*2, rarity1, id*2+1 or -1, rarity2}.
 		rare_base=rare_base>19 ? 19 : rare_base;
		ArrayList st=new ArrayList();
		st.Add(id*2);
		st.Add(rare_data[rare_base*2]);
		st.Add(rare_data[rare_base*2+1]==-1 ? -1 : id*2+1);
		st.Add(rare_data[rare_base*2+1]);
		return st;
	}

	public void SetStoneItemOne(int s_id,int s_rare,int z_id,int z_rare,int s1_id,int s1_rare,int s2_id,int s2_rare,bool over){//transtone
		// Finds the lowest slot whose first field is -1. The loop runs downward but keeps the
		// smallest index.
		int fmin=Save.data.item_data_num;

		for(int i=Save.data.item_data_num-1;i>=0;i--){
			if((int)Save.data.item_data[i*Save.data.item_data_wide]==-1){fmin=fmin>i ? i : fmin;}
		}
		// Packing: fields 0 and 1 hold rarity*10+id, and the stone fields hold rarity*100+id,
		// matching the unpacking in CheckStoneAll and GetSellStoneGold.
		Save.data.item_data[fmin*Save.data.item_data_wide]=s_rare*10+s_id;
		Save.data.item_data[fmin*Save.data.item_data_wide+1]=z_rare*10+z_id;
		Save.data.item_data[fmin*Save.data.item_data_wide+2]=s1_rare*100+s1_id;
		Save.data.item_data[fmin*Save.data.item_data_wide+3]=s2_rare*100+s2_id;

		if(over){
			Save.data.stone_over++;
			Debug.Log("over");
		}
		Save.data.ItemDataSave=1;
		Save.data.PlayerDataSave=1;
		return;
	}

	public ArrayList SetStoneItemOneQuick(float luck,float luck2,int zokusei_id,int l_trsure_per_rare,int l_trsure_n,int l_trsure_n_low,int l_trsure_n_high,
		                                      int l_trsure_r,int l_trsure_r_low,int l_trsure_r_high){//transtone

		int id=0;
		int rare=0;
		int rare_base=0;
		int rare_type=0;

		int s0_id=0;int s0_rare=0;int s1_id=0;int s1_rare=0;
		ArrayList stone_data;
		ArrayList item_data=new ArrayList();
		// luck is 0 to 999. With per_rare 5 and drop_r_per 200 the threshold is 60, so rolls of 0
		// to 60 take the R branch.
		if(luck>(l_trsure_per_rare*10*(1000f+Save.data.drop_r_per)/1000f)){
			id=l_trsure_n;
			// luck2 arrives cubed, so results lean toward the low end. Low 0, high 16 and a raw
			// roll of 0.5 give floor(16*0.125)=2.
			rare_base=Mathf.FloorToInt(l_trsure_n_low*(1-luck2)+l_trsure_n_high*luck2);
			// Each seven steps of rare_base raise the shown rarity by one, so 15 gives 2.
			rare=Mathf.FloorToInt(rare_base/7f);
			rare_type=0;
			Debug.Log("N"+luck+","+(l_trsure_per_rare*10*(1000f+Save.data.drop_r_per)/1000f));
		}else{
			id=l_trsure_r;
			rare_base=Mathf.FloorToInt(l_trsure_r_low*(1-luck2)+l_trsure_r_high*luck2);
			rare=Mathf.FloorToInt(rare_base/7f);
			rare_type=1;
			Debug.Log("R"+luck+","+(l_trsure_per_rare*10*(1000f+Save.data.drop_r_per)/1000f));
		}
		stone_data=data.GetStoneData(id,rare_base);
		s0_id=(int)stone_data[0];
		s0_rare=(int)stone_data[1];
		s1_id=(int)stone_data[2];
		s1_rare=(int)stone_data[3];
		item_data.Add(id);
		item_data.Add(rare);
		item_data.Add(zokusei_id);
		item_data.Add(rare_type);
		item_data.Add(s0_id);
		item_data.Add(s0_rare);
		item_data.Add(s1_id);
		item_data.Add(s1_rare);
		// The order is id, rarity, attribute, N or R type, then the two stones' id and rarity.
		return item_data;
	}

	public void AddStoneShuffle(int layer,ArrayList l_clearT_data){//transtone

		ArrayList tresure=DungeonMake.GetClearTData(layer,l_clearT_data);
		if(tresure.Count>0){
			int luck=UnityEngine.Random.Range(0,1000);
			float luck2=UnityEngine.Random.Range(0,1000)/1000f;
			int zokusei=UnityEngine.Random.Range(0,7);
			luck2=luck2*luck2*luck2;//f(x)=x^3
			// tresure[0] supplies the id for both the N and the R branch. The last flag is true
			// once owned stones reach stone_stock.
			UI.GetStone(data.SetStoneItemOneQuick(luck,luck2,zokusei,(int)tresure[1],(int)tresure[0],(int)tresure[2],(int)tresure[3],
				(int)tresure[0],(int)tresure[4],(int)tresure[5]),
				    (Save.data.stone_stock<=Save.data.stone_get_num));

			Debug.Log("get_stone");
		}
		return;
	}

	public void StoneGacya(int type){//transtone

		int max=Menu.GetMaxLayerID(type);
		int id=Menu.GetLayer(max);
		// Range with ints excludes max, so the random layer comes from indices 0 to max-1, while
		// id uses max itself.
		int layer=Menu.GetLayer(UnityEngine.Random.Range(0,max));

		Debug.Log("Gacya type"+type+" "+layer+"/"+id);

		AddStoneShuffle(layer,DungeonMake.SetClearTresure(id,type));
		return;
	}


	public void DelStoneItemOne(int id){//TransStone
		if((int)Save.data.item_data[id*Save.data.item_data_wide]!=-1){
			// Gold and the attribute tally are taken while the record is still in place.
			Save.data.money+=data.GetSellStoneGold(id);
			Save.data.QuickDataSave=1;
			data.AddSellZokusei(id);
			for(int i=0 ; i<Save.data.item_data_wide; i++){
				// Each pass removes the record's first remaining value and appends -1. Later
				// records shift down one slot, an empty record lands at the end, and the list
				// length stays the same.
				Save.data.item_data.RemoveAt(id*Save.data.item_data_wide);
				Save.data.item_data.Add(-1);
			}
			if(Save.data.stone_over>0){Save.data.stone_over--;}
			CheckStoneAll();
			Save.data.ItemDataSave=1;
			Save.data.PlayerDataSave=1;
		}
		return;
	}

	public void AddSellZokusei(int id){
		int r1=(int)Save.data.item_data[id*Save.data.item_data_wide]%10;
		int l1=((int)Save.data.item_data[id*Save.data.item_data_wide]-r1)/10;
		int r2=((int)Save.data.item_data[id*Save.data.item_data_wide+1])%10;
		int l2=((int)Save.data.item_data[id*Save.data.item_data_wide+1]-r2)/10;
		// Field 0 holds the stone rarity in its tens and field 1 holds rarity*10+attribute. For 23
		// and 14, attribute 4 gains 1+2+1=4.
		AddSellZokuseiDiret(r2,1+l1+l2);
	}
	public void AddSellZokuseiDiret(int zokusei,int add){
		Save.data.sell_zokusei[zokusei]=(int)Save.data.sell_zokusei[zokusei]+add;
		Save.data.SellZokuseiSave=1;
	}

	public void SetStoneAPOne(){//TransAC
		Save.data.t_ap_stone++;
		Save.data.player_apmax=data.GetAPMax();
	}

	public int GetStoneId(int id,int slot){
		return (int)Save.data.item_data[id*Save.data.item_data_wide+2+slot]%100;
	}
	public int GetStoneRare(int id,int slot){
		return Mathf.FloorToInt(((int)Save.data.item_data[id*Save.data.item_data_wide+2+slot]/100));
	}
	public int GetStonePram(int id,int slot){
		// Integer division by 10, so 250 becomes 25.
		return Mathf.FloorToInt(para_up[GetStoneId(id,slot)*5+GetStoneRare(id,slot)]/10);
	}

	//LOG
	public void NewArea(){
		Save.data.player_open_num++;
		Save.data.player_exp+=data.GetNewAreaExp_Add();
		Save.data.QuickDataSave=1;
		SaveAct("NewArea",Save.data.player_f_x,Save.data.player_f_y,-1,-1);
	}

	public void NewAreaMapId(int map_id){
		Save.data.player_open_num++;
		Save.data.player_exp+=data.GetNewAreaExp_Add();
		Save.data.QuickDataSave=1;
		SaveAct("NewArea",-1,-1,map_id,-1);
	}

	public void SaveAct(string act,int pos_x,int pos_y,int map_id_input,int data){
		// A map id of -1 means the id is looked up from the x,y position.
		int id=map_id_input==-1 ? World.GetMapIdPos(pos_x,pos_y) : map_id_input;
		if(act=="NewArea"){
			Save.data.AddAct(0,id);//New
		}else if(act=="Break"){
			Save.data.AddAct(1,id);//Breake
		}else if(act=="Enemy"){
			// Enemy entries pack map id*100 plus the enemy value, so that value must stay below
			// 100 to unpack correctly in ResumeAct.
			Save.data.AddAct(2,id*100+data);//Enemy
		}
		return;
	}
	public void ResumeAct(){
		Debug.Log("_resume total["+Save.data.ActDataId+"]");
		ArrayList act_data;
		// Packs 0 through ActDataId inclusive are replayed in saved order, so later actions apply
		// after earlier ones.
		for(int p=0;p<=Save.data.ActDataId;p++){
			act_data=(ArrayList)Save.data.act_data_pack[p];
			Debug.Log("_resume pack"+p+"/num"+act_data.Count/Save.data.act_data_wide);
			for(int i=0;i<act_data.Count/Save.data.act_data_wide;i++){
				Debug.Log("resume "+i+"/id"+(int)act_data[i*Save.data.act_data_wide]+"/map"+(int)act_data[i*Save.data.act_data_wide+1]);
				if((int)act_data[i*Save.data.act_data_wide]==0){
					int map_id=(int)act_data[i*Save.data.act_data_wide+1];
					World.SetMakeIdOne(map_id);//only_make
				}
				if((int)act_data[i*Save.data.act_data_wide]==1){
					int map_id=(int)act_data[i*Save.data.act_data_wide+1];
					World.SetLifeZero(map_id);
				}
				if((int)act_data[i*Save.data.act_data_wide]==2){//transtone
					int map_id=Mathf.FloorToInt((int)act_data[i*Save.data.act_data_wide+1]/100);
					int enemy_data=(int)act_data[i*Save.data.act_data_wide+1]%100;
					World.SetEnemyDataBase(map_id,enemy_data);
				}
			}
		}
		return;
	}

	public void ResumeGetItem(){
		int id=0;
		// get_data is read in triples of id, map id and flag. Only flag 1 removes the bubble.
		for(int i=0;i<Save.data.get_data.Count/3;i++){
			id=(int)Save.data.get_data[i*3];
			if((int)Save.data.get_data[i*3+2]==1){
				int map_id=(int)Save.data.get_data[i*3+1];
				World.SetFukidashiDelete(id,1);
			}
		}
		return;
	}

	public void SaveTime(int time){
		// Saves only once at least `time` units of DateTimeMinute have passed since the last
		// stamp.
		if(Save.data.time_stamp+time<=Time.data.DateTimeMinute()){
			Save.data.time_stamp=Time.data.DateTimeMinute();
			Save.data.AddQDataSave=1;
		}
	}
}
