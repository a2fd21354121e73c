/*
 * Redraws the top status bar (level, attack, crystal icon, experience gauge, skill button) on each
 * View call, hiding it while turned off or during a non-love event. Level and attack changes play
 * a bounce counted from 50 down to -50, and the shown attack counts toward its target in growing
 * steps.
 */
using UnityEngine;

public class Status : MonoBehaviour {
	public TextMesh LV;
	public TextMesh LVBase;
	public TextMesh ATK;
	public Transform Bar;
	public TextMesh LVMax;

	public Renderer	BarR;
	public Renderer	BarBaseR;
	public ClickCheck	Skill;
	public Renderer SkillR;
	public Collider	SkillC;
	public Renderer CristalPower;
	public TalkEvent Event;
	public Battle Battle;
	public Tex Tex;
	/// <summary>
	/// Holds the shown attack times ten, so a step can be smaller than one displayed point.
	/// </summary>
	private int atk_view;
	private int atk_addspeed;
	private int anime = -45;
	private int anime_triger;
	private int anime2 = -45;
	private int lv_view;
	private bool view_off;
	private bool view_town_off;

	public void View(){
		if(view_off || Event.BattleEventNow()){
			BarR.enabled = false;
			BarBaseR.enabled = false;
			CristalPower.enabled = false;
			LV.text = string.Empty;
			LVBase.text = string.Empty;
			ATK.text = string.Empty;
			LVMax.text = string.Empty;

			SkillR.enabled = false;
			SkillC.enabled = false;
		}else{
			BarR.enabled = true;
			BarBaseR.enabled = true;

			// The skill button appears only outside town, outside any event and outside battle;
			// this overrides any earlier SkillView call.
			SkillR.enabled = ( !(view_town_off) && !(Event.EventNow()) && !(this.Battle.CheckBattle()) );
			SkillC.enabled = SkillR.enabled;
			this.Tex.Set(SkillR,Cal.data.CheckSkill()?0:1,true,64,64,8);

			//Lv
			if(Save.data.player_lv != lv_view){
				lv_view = Save.data.player_lv;
				// In town the counter starts at -50, so the level changes with no bounce.
				anime2 = view_town_off ? -50 : 50;
			}
			LVBase.text = "LV";
			LV.text = ((lv_view<10)?" ":string.Empty)+lv_view;
			LVMax.text = ( (Save.data.player_lv>99) ? " " : string.Empty ) + "/" + Save.data.player_lvmax;

			//Lv アニメ
			if(anime2 > -50){
				anime2 -= 4;
				// The factor (0.5-|anime2/100|)*2 is 0 at ±50 and 1 at 0, so over 25 calls the
				// text grows by up to 0.04 and rises by up to 0.28, then settles back.
				LV.transform.localScale = new Vector3(0.007f,0.074f,0.148f) + new Vector3(0,((0.5f-(Mathf.Abs(anime2/100f)))*0.04f)*2,0);
				LV.transform.localPosition = new Vector3(-0.0534f,0.701f,-0.990f) + new Vector3(0,((0.5f-(Mathf.Abs(anime2/100f)))*0.28f)*2,0);
			}

			//Atk
			if((Mathf.FloorToInt(atk_view/10f)) < Cal.data.GetAtkNow() ){
				atk_view += atk_addspeed;
				anime_triger++;
				// The step grows by 1 per call until past 10, then by 10, 100 and 1000 in turn;
				// overshooting the target snaps atk_view to target*10 and starts the bounce.
				atk_addspeed = atk_addspeed > 10 ? atk_addspeed > 100 ? atk_addspeed > 1000 ? atk_addspeed+1000 : atk_addspeed+100 : atk_addspeed +10 : atk_addspeed+1;
				if(Mathf.FloorToInt(atk_view/10f) > Cal.data.GetAtkNow() ){
					atk_view = Cal.data.GetAtkNow();
					anime = 50;
					atk_view = Cal.data.GetAtkNow()*10;
				}
			}else if((Mathf.FloorToInt(atk_view/10f)) > Cal.data.GetAtkNow() ){
				atk_view -= atk_addspeed;
				atk_addspeed = atk_addspeed > 10 ? atk_addspeed > 100 ? atk_addspeed > 1000 ? atk_addspeed+1000 : atk_addspeed+100 : atk_addspeed +10 : atk_addspeed+1;
				anime_triger++;
				if(Mathf.FloorToInt(atk_view/10f) < Cal.data.GetAtkNow() ){
					atk_view = Cal.data.GetAtkNow();
					anime = 50;
					atk_view = Cal.data.GetAtkNow()*10;
				}
			}else{atk_addspeed = 0;}
			// Every third counting step restarts the bounce.
			if(anime_triger>2){anime_triger=0;anime=50;}

			//Atk　アニメ
			if(anime > -50){
				anime -= 5;
				ATK.transform.localScale = new Vector3(0.007f,0.074f,0.148f) + new Vector3(0,((0.5f-(Mathf.Abs(anime/100f)))*0.04f)*2,0);
				ATK.transform.localPosition = new Vector3(0.253f,0.699f,-0.990f) + new Vector3(0,((0.5f-(Mathf.Abs(anime/100f)))*0.28f)*2,0);
			}

			ATK.text = view_town_off ? string.Empty : "ATK" + Mathf.FloorToInt(atk_view/10f);

			//宝集め
			CristalPower.enabled = Save.data.tresure_cristal == 0 ? false : true;
			// With tresure_cristal at 0 the frame index is -1, but the renderer is hidden in that
			// case.
			this.Tex.Set(CristalPower,Save.data.tresure_cristal-1,false,120,36,3);

			//ゲージの増減
			float percent = Save.data.player_exp_next*100 == Save.data.player_exp_pre*100 ? 0 : (1f*(Save.data.player_exp_view-(Save.data.player_exp_pre*100)))/((Save.data.player_exp_next*100)-(Save.data.player_exp_pre*100));
			percent = percent > 1 ? 1 : percent;
			Bar.transform.localScale = new Vector3(percent,1,1);
			Bar.transform.localPosition = new Vector3(-0.499f * (1f-percent),0,-2);
 		}
	}

	public bool CheckSkillOn(){
		bool ret = false;
		if(SkillR.enabled){
			Skill.BtnOn(12,-1);
			ret = Skill.OnCheck();
		}
		return ret;
	}

	public void SetView( bool view ){
		view_off = !view;
	}

	public void SetTownView( bool view ){
		view_town_off = !view;
	}

	public void SkillView(bool view){
		SkillR.enabled = view;
		SkillC.enabled = view;
	}

}
