/*
 * Shows one tower floor reward row: SetData picks an icon tile from the itemId pairs and a floor
 * label, or switches the base to its other tile and hides the icon.
 */
using UnityEngine;

public class TowerTresure : MonoBehaviour {

	public Renderer	Base;
	public Renderer	item1;
	public TextMesh	Num;

	public Tex Tex;

	string data = "1";
	// -1 -1 img1_id img2_id
	int[] itemId = new int[]{
		-1, -1, //img,
		39, 1, //coin
		23, 0, //ball1
		47, 0, //meat1
		22, 0, //stone1
		0, 0, //stone2
		1, 0, //stone3
		2, 0, //stone4
		3, 0, //stone5
		4, 0,
		5, 0,
		-1,-1, //lock
		-1,-1,
	};

    public void View( bool view ) {
		Base.enabled = view;
		item1.enabled = view;
		Num.text = view ? data : "";
	}

    public void View2( bool view ) {
		Tex.Set( Base, view ? 0 : 1, false, 256f, 48f, 2);
		Base.enabled = true;
		item1.enabled = view;
		Num.text = view ? data : "";
	}

    /// <summary>
    /// item1_id indexes 13 pairs, so it must be 0 to 12; the floor equal to chara_layer shows entry
    /// 1's tile instead.
    /// </summary>
    public void SetData( int item1_id, int num, int chara_layer, int max_layer ) {
		if( max_layer < num ) {
			View2( false );
		} else if( itemId[ item1_id * 2 ] == -1 ) {
			View2( false );
		} else {
			data = num.ToString();
			if( chara_layer == num ) {
				item1_id = 1;
			}
			Tex.Set( item1, itemId[ item1_id * 2 ], true, 64, 64, 8 );
			View2( true );
		}
	}
}
