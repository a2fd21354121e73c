/*
 * Tints three plates with one of four fixed colours picked by id.
 */
using UnityEngine;

public class Shade : MonoBehaviour {
	public Renderer	Plate1;
	public Renderer	Plate2;
	public Renderer	Plate3;

	public void SetColor( int id ){
		Color color = new Color(0.0f,0.0f,0.0f,0.0f);
		// Ids 2 and 3 use white with the same alphas as ids 0 and 1 (69/255 and 130/255); any
		// other id leaves fully transparent black.
		if(id == 0){color = new Color(36f/255f,7f/255f,47f/255f,69f/255f);}
		else if(id == 1){color = new Color(35f/255f,10f/255f,54f/255f,130f/255f);}
		else if(id == 2){color = new Color(1.0f,1.0f,1.0f,0.27058825f);}
		else if(id == 3){color = new Color(1.0f,1.0f,1.0f,0.50980395f);}
		Plate1.material.color = color;
		Plate2.material.color = color;
		Plate3.material.color = color;
	}
}
