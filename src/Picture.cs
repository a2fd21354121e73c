/*
 * Shows a grid of picture slots with captions. Make builds the slots and hides them. View fills
 * each slot's texture and two text lines for a chosen target, using the saved get_picture flags
 * and the caption table. CheckBtn reports a close press while the back panel is shown.
 */
using UnityEngine;
using System.Collections;

public class Picture : MonoBehaviour {

	public GameObject PicPfab;
	public Renderer Back;
	public Collider BackCol;
	public ClickCheck BackBtn;
	public Tex Tex;
	
	int PicTextDataWide;
	/// <summary>
	/// Three entries per slot: the picture renderer, then the "text" and "text2" meshes.
	/// </summary>
	ArrayList PicData = new ArrayList();
	ArrayList PicTextData = new ArrayList();
	int target_id_now;
	string[] viewdata = new string[]{"RUK","TIN","UZU","RAN","MIN","SYU","MIK","KAO","TIE","MIL"};

	public void Make (int size_x, int size_y,ArrayList Data,int Wide) {
		PicTextData = Data;
		PicTextDataWide = Wide;
		for(int ii=0;ii<size_y;ii++){
		  for(int i=0;i<size_x;i++){
			GameObject newObject = Instantiate(PicPfab);
			newObject.transform.parent = this.transform;
			newObject.transform.localScale = new Vector3(10.0f,10.0f,1.0f);
			newObject.transform.localEulerAngles = new Vector3(0.0f,180.0f,0.0f);
			// Columns are centred on zero; rows start near the top and step down by 1.25 units.
			newObject.transform.localPosition = new Vector3((i-(size_x-1)/2.0f)*1.25f,(size_y/2.0f-ii-0.75f)*1.25f,0.0f);
			PicData.Add(newObject.GetComponent<Renderer>());
		   	Transform data;
			data = newObject.transform.FindChild("text");
			PicData.Add(data.GetComponent<TextMesh>());
		   	data = newObject.transform.FindChild("text2");
			PicData.Add(data.GetComponent<TextMesh>());
		  }
		}
		View (false,0);
	}

	public void View (bool view,int target_id) {
	   Renderer pict;
	   TextMesh sizedata,scoredata;
	   int dataNo = 0;
	   target_id_now = target_id;
	   for(int i=0;i<PicData.Count/3;i++){
		pict = (Renderer)PicData[i*3];
		sizedata = (TextMesh)PicData[i*3+1];
		scoredata = (TextMesh)PicData[i*3+2];
		pict.enabled = view;
		// Each target's flags sit 80 entries apart in get_picture.
		dataNo = (int)Save.data.get_picture[i*Save.data.get_picture_wide+target_id_now*80];
		// When dataNo is non-zero the atlas index comes from slot and target; for example, slot 9
		// with target 3 gives 1+16+8+80 = 105. A zero dataNo uses index 320.
		Tex.Set(pict,dataNo==0?320:i%8+Mathf.FloorToInt(i/8)*8*2+target_id%2*8+Mathf.FloorToInt(target_id/2)*80,true,96,96,16);
		// Captions appear only when view is on and dataNo is 0. The first value in the slot's row
		// of PicTextData picks a viewdata code, and the second is shown followed by "F".
		sizedata.text = dataNo==0?view?viewdata[(int)PicTextData[i*PicTextDataWide]]:string.Empty:string.Empty;
		scoredata.text = dataNo==0?view?((int)PicTextData[i*PicTextDataWide+1]).ToString()+"F":string.Empty:string.Empty;
	   }
		Back.enabled = view;
		BackCol.enabled = view;
	}


	public string CheckBtn () {
	  // Returns "close" only when the panel is shown and the button fires; otherwise it returns
	  // "none".
	  string ret = "none";
          if(Back.enabled){
 		BackBtn.BtnOn(-1,-1);
		if(BackBtn.OnCheck()){
			ret = "close";
		}
	  }		
	return ret;
	}

	public bool CheckActive () {
	 return Back.enabled;
	}

}
