/*
 * Shows a message panel whose text is one frame from one of two 252-frame texture sheets, chosen
 * by message number; View reapplies the stored message so the visible text renderer follows the
 * panel.
 */
using UnityEngine;

public class Message : MonoBehaviour {

	public Renderer Base;
	public Renderer Target;
	public Renderer Text;
	public Renderer Text2;
	public Collider Cal;
	public ClickCheck Btn;
	
	public Tex Tex;
	
	private bool view_text;
	int mes_id;
	
	#region mes
	
	
	public void View(bool view){
		Base.enabled = view;
		Cal.enabled = view;
		view_text = view;
		Target.enabled = view;
		SetMes(mes_id);
	}
	
	public void SetMesTarget(float pos_x){
		Target.transform.position = new Vector3(pos_x,Target.transform.position.y,Target.transform.position.z);
	}
	
	public bool CheckBtn(){
		Btn.BtnOn(1,-1);
		return Btn.OnCheck();
	}
	
	public void SetMes(int num){
		mes_id = num;
		// num/252 is integer division, so 300 gives t=1 and frame 48 on Text2; from 504 up neither
		// renderer changes.
		int t = Mathf.CeilToInt(num/252);
		if(t == 0){
							Tex.Set(Text, num%252, false,324f, 48f, 42);
			Text.enabled = view_text;
			Text2.enabled = false;
		}
		if(t == 1){
							Tex.Set(Text2, num%252, false,324f, 48f, 42);
			Text.enabled = false;
			Text2.enabled = view_text;
		}
	}
	
	#endregion mes
}
