/*
 * Draws a minimap of the world grid around the player. Make lays out a fixed grid of tile objects.
 * View, meant to be called repeatedly, re-textures each tile from the world cell it covers, places
 * the player and enemy markers, and then runs CheckZoom. CheckZoom turns drags into panning and
 * short taps into zoom toggles, and eases the camera size toward the target that SetZoom picks.
 */
using UnityEngine;
using System.Collections;

public class MiniMap : MonoBehaviour {

	public GameObject MapPfab;
	public Transform Base;
	public World World;
	public Transform Player,PlayerRot,Enemy;
	public ClickCheck Zoom;
	public Camera MapCamera;
	public Renderer ZoomR;
	Tex Tex;
	int size_x;
	int size_y;
	bool view_on;

	Vector3 pos,pos2,pos3,pos4,pos_map;
	Vector3 slide_map = new Vector3(0.0f,0.0f,0.0f);
	Vector3 slide_map_add = new Vector3(0.0f,0.0f,0.0f);
	Vector3 slide_map_add_pre = new Vector3(0.0f,0.0f,0.0f);
	float slide_long;

	/// <summary>
	/// Holds two entries per tile, the map renderer then the item renderer, in row-major order, so
	/// Count/2 is the tile count and a tile's pair starts at (column + row*size_x)*2.
	/// </summary>
	ArrayList Maps = new ArrayList();

	float zoom_size=6.0f;	
	float zoom_size_now=6.0f;	

	void Awake () {
		Tex = this.GetComponent<Tex>();
	}

	public void Make (int x, int y) {
		size_x = x;
		size_y = y;
		for(int ii=0;ii<size_y;ii++){
		  for(int i=0;i<size_x;i++){
			GameObject newObject = Instantiate(MapPfab);
			newObject.transform.parent = Base.transform;
			newObject.transform.localScale = new Vector3(1.7f,1.7f,1.0f);
			newObject.transform.localEulerAngles = new Vector3(0.0f,180.0f,0.0f);
			// Offsets use x/2 for the column and y/2 for the row, so the grid is centred.
			newObject.transform.localPosition = new Vector3((i-Mathf.FloorToInt(x/2)),(Mathf.FloorToInt(y/2)-ii),0.0f);
			Transform data;
			data = newObject.transform.FindChild("map");
			// Adding map before item keeps the pair layout that SetView and View index into.
			Maps.Add(data.GetComponent<Renderer>());
			data = newObject.transform.FindChild("item");
			Maps.Add(data.GetComponent<Renderer>());
		  }
		}
	}

	public void SetView(bool view) {
		view_on = view;
		for(int i=0;i<Maps.Count/2;i++){
			Renderer map = (Renderer)Maps[i*2];
			Renderer item = (Renderer)Maps[i*2+1];
			// Every tile is hidden here; View re-enables only tiles that have data, and only while
			// view_on is true.
			map.enabled = false;
			item.enabled = false;
		}
		ZoomR.enabled = view;
		// SetZoom runs after View (and its CheckZoom), so a new zoom target only starts easing on
		// the next View call.
		View ();
		SetZoom ();
	}

   public void View () {
	int[] StandardPos = new int[]{Save.data.player_f_x,Save.data.player_f_y};
	Renderer map,item;
	int x=0,y=0,enemy_data;
	int tgx = Save.data.enemy_f_x*2+1;
	int tgy = Save.data.enemy_f_y*2+1;
	int tgx2 = Save.data.enemy_f_to_x*2+1;
	int tgy2 = Save.data.enemy_f_to_y*2+1;
	Vector3 girlpos = new Vector3(0.0f,2.0f,0.0f);
	Vector3 masterpos = new Vector3(0.0f,view_on?0:2,0.0f);
      for(int i=0;i<size_x;i++){
	for(int ii=0;ii<size_y;ii++){
	
		map = (Renderer)Maps[(i+ii*size_x)*2];
		item = (Renderer)Maps[(i+ii*size_x)*2+1];
		// World cells sit on odd coordinates. For example, with size_x 5 and player_f_x 10, column
		// 0 gives (10+0-2)*2+1 = 17. The even coordinates between cells are what GetData reads as
		// neighbours.
		x=(StandardPos[0]+i-Mathf.FloorToInt(size_x/2))*2+1;
		y=(StandardPos[1]+ii-Mathf.FloorToInt(size_y/2))*2+1;
		int data = GetData(x,y);
		enemy_data = World.GetEnemyDataXY(x,y);

		if(data!=-1&&view_on){
			Tex.Set(map,data,true,64,64,4);
			// The item texture index counts down from 98 as enemy_data rises, and the item only
			// shows for values of 75 or more.
			Tex.Set(item,98-enemy_data,true,64,64,6);
			map.enabled = true;
			item.enabled = enemy_data>=75;

			// The enemy marker stays lifted by 2 unless the enemy's current or target cell is
			// among the drawn tiles; the step after this keeps it lifted whenever p_girls_job
			// isn't 5.
			girlpos = (tgx==x&&tgy==y)?new Vector3(0.0f,0.0f,0.0f):girlpos;
			girlpos = (tgx2==x&&tgy2==y)?new Vector3(0.0f,0.0f,0.0f):girlpos;
			girlpos = Save.data.p_girls_job!= 5?new Vector3(0.0f,2.0f,0.0f):girlpos;
		}else{
			map.enabled = false;
			item.enabled = false;
		}
	}
      }
	Base.transform.localEulerAngles = new Vector3(90.0f,0.0f,90.0f);
	PlayerRot.transform.localEulerAngles = new Vector3(270.0f,180.0f+World.GetPlayerRot(),0.0f);
	Enemy.transform.localEulerAngles = new Vector3(0.0f,World.GetEnemyGirlRot(World.EnemyGirl),0.0f);
	// With zoom_on 0 the map follows the player. Otherwise the map holds still relative to the map
	// centre, pos4 carries the player's offset from that centre, and pan offsets apply.
	if(Save.data.zoom_on==0){
		pos3 = World.GetPlayerPos();
		pos4 = new Vector3(0.0f,0.0f,0.0f);
		pos_map = new Vector3(0.0f,0.0f,0.0f);
	}else{
		pos3 = new Vector3(Save.data.player_f_y-World.GetMapSizeY()/2,0.0f,Save.data.player_f_x-World.GetMapSizeX()/2);
		pos4 = pos3-World.GetPlayerPos();
		pos_map = slide_map+slide_map_add;
	}
	// While the camera size is still easing, positions move halfway to their targets on each call,
	// in step with the zoom easing.
	if(zoom_size_now!=zoom_size){
		pos = (pos+pos3)/2;
		pos2 = (pos2+pos4)/2;
	}else{
		pos = pos3;
		pos2 = pos4;
	}

	// The 0.4*5 factor scales world positions by 2 into map space.
	Base.transform.localPosition = pos_map+pos*0.4f*5;
	Player.transform.localPosition = new Vector3(0.0f,1.0f,0.0f)+pos_map+masterpos+pos2*0.4f*5;
	Enemy.transform.localPosition = (World.GetEnemyGirlPos(World.FieldEnemy,World.EnemyGirl)+pos2+World.GetPlayerPos())*0.4f*5+pos_map+masterpos+girlpos;
	CheckZoom ();
   }


   int GetData(int x,int y){
	int data = World.GetData(x,y,true);
	int u = World.GetData(x,y-1,false)%10;
	int d = World.GetData(x,y+1,false)%10;
	int r = World.GetData(x+1,y,false)%10;
	int l = World.GetData(x-1,y,false)%10;
	int ret = -1;
	if(data!=-1){
		// Bits 1, 2, 4 and 8 mark the up, down, right and left neighbours whose value mod 10 is 0
		// or below. For example, open up and right gives 1+4 = 5, which is used as the tile's
		// texture index.
		ret = (u<=0?1:0)+(d<=0?2:0)+(r<=0?4:0)+(l<=0?8:0);
	}
	return ret;
   }


   void CheckZoom () {
 	Zoom.BtnOn(-1,-1);
	if(Zoom.OnDrag()){
		// A zero slide_map_add marks the start of a new drag; slide_long starts at 0.01 so that
		// drag end can tell a drag happened.
		if(slide_map_add==new Vector3(0.0f,0.0f,0.0f)){
			// Drag Y maps to the negated x axis and drag X to z, scaled by 0.75*zoom_size so
			// panning keeps pace with the zoom.
			slide_map_add = new Vector3(Zoom.GetDragPosY()*-1,0,Zoom.GetDragPosX())*0.75f*zoom_size;
			slide_map_add_pre = new Vector3(Zoom.GetDragPosY()*-1,0,Zoom.GetDragPosX())*0.75f*zoom_size;
			slide_long = 0.01f;
		}else{
			slide_map_add = new Vector3(Zoom.GetDragPosY()*-1,0,Zoom.GetDragPosX())*0.75f*zoom_size;
			slide_long += (slide_map_add-slide_map_add_pre).magnitude;
			slide_map_add_pre = new Vector3(Zoom.GetDragPosY()*-1,0,Zoom.GetDragPosX())*0.75f*zoom_size;
		}
	}
	if(Zoom.OnDrugEnd()&&slide_long!=0){
		// A total drag length over 1 commits the pan into slide_map. A shorter drag counts as a
		// tap: it drops the pan, toggles zoom_on, flags the player data for saving and picks the
		// new zoom target.
		if(slide_long>1){
			slide_map+=slide_map_add;
			slide_map_add = new Vector3(0.0f,0.0f,0.0f);
		}else{
			slide_long=0.0f;
			slide_map_add = new Vector3(0.0f,0.0f,0.0f);
			Save.data.zoom_on = (Save.data.zoom_on+1)%2;
			Save.data.PlayerDataSave = 1;
			SetZoom();
		}
	}
	if(zoom_size_now!=zoom_size){
		// Halves the gap on each call and snaps once it is within 0.1. Going from 6 toward 13
		// gives 9.5, 11.25, 12.125 and so on.
		zoom_size_now = (zoom_size_now+zoom_size)/2;
		zoom_size_now = Mathf.Abs(zoom_size_now-zoom_size)<0.1f?zoom_size:zoom_size_now;
		MapCamera.orthographicSize = zoom_size_now;
	}
   }


   void SetZoom () {
	if(Save.data.zoom_on==0){
		// 6 is the close view and 13 the wide one; both are used as orthographic camera sizes.
		zoom_size = 6.0f;
	}else{
		zoom_size = 13.0f;
	}
	Debug.Log("zoom"+zoom_size+"/"+World.GetMapSizeY()+","+World.GetMapSizeX());
   }

}
