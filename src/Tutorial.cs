/*
 * Shows or hides a tutorial caption strip and picks its row in the sheet by id.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour {
	
	public Tex Tex;

	public Renderer text_data;
	public Renderer base_data;

	public void View( bool view ) {
		text_data.enabled = view;
		base_data.enabled = view;
	}

	public void SetId( int num ) {
		Tex.Set( text_data, num, false, 512, 24, 20);
	}
}
