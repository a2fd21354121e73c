/*
 * Moves a renderer's main texture offset to pick one cell of a 2048-pixel sheet.
 */
using UnityEngine;

public class Tex : MonoBehaviour {

	private float size = 2048;

	public void Set( Renderer Obj , int num , bool right_turn , float n_x , float n_y , int length ){
		Vector2 tex;
		int ato = 0;
		if(right_turn){
			if(num<0){
				// Negative indices wrap into the row above: num -1 with length 8 gives column 7
				// and row -1.
				ato = Mathf.CeilToInt(num*(-1f)/length);
				num += length*ato;
			}
			tex = new Vector2((n_x/size)*(num%length) , -1*(n_y/size)*(Mathf.FloorToInt(num/length)-ato));
		}else{
			tex = new Vector2((n_x/size)*Mathf.FloorToInt(num/length) , -1*(n_y/size)*(num%length));
		}

		Obj.material.SetTextureOffset("_MainTex",tex);
	}
}
