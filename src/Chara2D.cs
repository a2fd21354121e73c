/*
 * Shows a character's body and face textures on two renderers, sets its horizontal place, and
 * bounces it. JumpStart arms a bounce of a given number of hops, and each Anime call advances it
 * until it settles back at the stored position.
 */
using UnityEngine;

public class Chara2D : MonoBehaviour {

	public Tex Tex;
	public Renderer Base;
	public Renderer Face;

	public Transform Target;

	private float time=0;
	private float time_max=0;
	private Vector3 defult_pos=new Vector3(0,-3.6f,6.0f);

	public void View(bool view){
		Base.enabled=view;
		Face.enabled=view;
	}

	public void SetChara(int num){
		Tex.Set(Base,num,true,512,512,3);
	}
	public void SetFace(int num){
		Tex.Set(Face,num,false,192,192,16);
	}

	public void SetPosX(float pos_x){
		transform.localPosition=new Vector3(-1.11f,-0.8f,6.0f)+new Vector3(pos_x,0,0);
		defult_pos=transform.localPosition;
	}

	public float GetPosX(){
		return transform.position.x;
	}
	
	public void Anime(){
		if(time<time_max){
			time+=0.3f;
			transform.localPosition=(defult_pos+new Vector3(0,0.3f,0)*Mathf.Abs(Mathf.Sin(time)));
		}else{
			transform.localPosition=defult_pos;
		}
	}
	public void JumpStart(int count){
		time=0;
		// Each hop is one half period of |sin|, about 10.5 Anime calls at 0.3 per call.
		time_max=Mathf.PI*count;
	}

	public Vector3 GetTargetPos(){
		return Target.position;
	}
}
