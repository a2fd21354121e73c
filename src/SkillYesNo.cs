/*
 * Shows a skill confirm dialog with mana before and after paying the skill cost, and reports which
 * button was pressed.
 */
using UnityEngine;

public class SkillYesNo : MonoBehaviour {
	public Renderer	BackR;
	public Renderer	BaseR;
	public Collider	BaseC;
	public ClickCheck Yes;
	public Renderer	YesR;
	public Collider	YesC;
	public ClickCheck No;
	public Renderer	NoR;
	public Collider	NoC;
	public Renderer	Name;
	public Renderer	SkillPoint;
	public TextMesh	Before;
	public TextMesh	After;
	public Renderer	Minus;

	public Tex Tex;

	void Start(){
		Tex.Set(NoR,1,false,160,56,2);
	}

	public void View(bool view){
		BackR.enabled = view;
		BaseR.enabled = view;
		BaseC.enabled = view;
		YesR.enabled = view;
		YesC.enabled = view;
		NoR.enabled = view;
		NoC.enabled = view;
		Name.enabled = view;
		SkillPoint.enabled = view;
		Before.text = view ? Save.data.player_mp.ToString() : string.Empty;
		// After is current mp minus player_skill_use, and Minus shows only when that falls below
		// zero, e.g. 3 mp with cost 5 gives -2.
		After.text = view ? (Save.data.player_mp-Save.data.player_skill_use).ToString() : string.Empty;
		Minus.enabled = view && Save.data.player_mp-Save.data.player_skill_use < 0;

		Tex.Set(Name,Save.data.p_girls_type,false,256,40,10);
	}

	public string CheckSkill(){
		string ret = "none";
		if(BaseR.enabled){
			ret = "active";
			Yes.BtnOn(0,-1);
			No.BtnOn(0,-1);
			if(Yes.OnCheck()){
				// Both checks run on every call, so if both buttons report a click the later No
				// check wins; "active" means shown but untouched and "none" means hidden.
				ret = "yes";
			}
			if(No.OnCheck()){
				ret = "no";
			}
		}
		return ret;
	}
}
