/*
 * Runs a grid-based first-person field. It lays out a square of Map tiles around the player, keeps
 * the level grid (MapData) and a parallel per-entry state list (MapDataLife), and redraws the
 * tiles from the player's cell and facing. The grid uses doubled coordinates: cell (x, y) sits at
 * index (2x+1) + (2y+1)·MapDataWide, and the entries between cells hold walls and wall-placed
 * enemies. Player steps and turns are started by PlayerMove, PlayerSlide or PlayerTurn, animated
 * per frame by MoveAnime and CameraTurnAnime, and committed by MoveFix, which updates Save.data
 * and calls View. A single roaming enemy girl is driven by CheckEnemyMove, using a breadth-first
 * distance map from CheckRoute, while SetTownChara places town characters from CharaPos. Make must
 * run before View, and SetData before any lookup, since every accessor indexes Maps, MapData or
 * MapDataLife.
 */
using UnityEngine;
using System.Collections;

public class World : MonoBehaviour 
{
	public Transform	CameraRoot;
	public Transform	FieldMap;
	public Transform	FieldEnemy;
	public Transform	Player;
	public Transform	PlayerCam;
	public Girl			EnemyGirl;
	public TalkEvent	Event;
	public UI			UI;
	public Shade		shade1;
	public Shade		shade2;
	public Shade		shade3;
	public Shade		shade4;
	public Shade		shade5;
	public Shade		shade6;
	public Shade		shade7;
	public Shade		shade8;
	public Map			MapPfab;

	/// <summary>
	/// Level grid in doubled coordinates with row width MapDataWide; each int splits into wall
	/// (value / 100) and type (value % 100), so 305 is wall 3, type 5.
	/// </summary>
	private ArrayList	MapData;
	/// <summary>
	/// Six ints per MapData entry, in order: current HP, max HP, open mask (1 open), monster id (−1
	/// none), enemy visual, level; entry k starts at k · MapDataLifeWide.
	/// </summary>
	private ArrayList	MapDataLife;
	private int			MapDataLifeWide = 6;
	/// <summary>
	/// Cell counts derived in SetData from the doubled grid; a width of 21 gives (21 − 1)/2 = 10
	/// cells across.
	/// </summary>
	private int			MapSizeX;
	private int			MapSizeY;
	private int			MapDataWide;
	private int			size_x;
	private int			size_z;
	/// <summary>
	/// Set by CheckRoute to one above the deepest route level it labelled.
	/// </summary>
	private int			route_lv;
	/// <summary>
	/// Index into CharaPos of the character on the player's own cell facing the same way, or −1;
	/// set by SetTownChara.
	/// </summary>
	private int			chara_target;

	/// <summary>
	/// Number of walls around the player found holding an enemy by the last AppearEvent.
	/// </summary>
	private int			encount_counter;
	/// <summary>
	/// Grows by one per AppearEvent up to 20 and drops to 0 on contact; a higher value narrows
	/// Random.Range(0, 25 − encount_rate), so arming an encounter grows likelier the longer none
	/// happens.
	/// </summary>
	private int			encount_rate;
	/// <summary>
	/// Smallest relative angle (0, 90, 180 or 270) of an enemy wall found by AppearEvent, or 360
	/// when none was found.
	/// </summary>
	private int			enemy_rot;
	/// <summary>
	/// Level for each wall value 0–5, read by SetData; wall values must stay within those six
	/// entries.
	/// </summary>
	private	int[]		map_lv_set = {0,5,100,200,999,999};
	/// <summary>
	/// Set when AppearEvent's roll passes; a later call with battle_ok spawns enemies, and waking a
	/// dormant enemy clears it.
	/// </summary>
	private bool		encount_on;
	/// <summary>
	/// Angle added to Rot by the last FrontCol (0), BackCol (180) or SlideCol (90 or 270);
	/// AppearEvent's direction loops start from that side.
	/// </summary>
	private int			front_check;
	/// <summary>
	/// Appearance countdown for the enemy girl: CheckEnemyMove lowers it every call, values above 0
	/// play the rise, and AppearEvent restarts it at 100 only once it is below −100.
	/// </summary>
	private int			enemy_appear_time = -1;
	/// <summary>
	/// Raised when SetMakeId changes an open flag and cleared by AddExp, which reports it.
	/// </summary>
	private bool 		exp_get;
	/// <summary>
	/// Palette row of the wall last read by GetMapView; GetMapColor depends on it, so GetMapView
	/// must run first.
	/// </summary>
	private int			color_id;

	/// <summary>
	/// Current and previous mode string; the code tests for "Dungeon" and "Town", and both start as
	/// "Tittle".
	/// </summary>
	private string		field_mode = "Tittle";
	private string		field_mode_pre = "Tittle";
	/// <summary>
	/// Marker id found on the centre tile by View, or −1.
	/// </summary>
	private int			fukidashi_id = -1;
	/// <summary>
	/// Prompt chosen at the end of View; MapAnime passes it to the centre tile.
	/// </summary>
	private string		fukidashi_action = "none";
	/// <summary>
	/// Tiles created by Make, read back as Maps[i + j · size_x].
	/// </summary>
	private ArrayList	Maps = new ArrayList();

	private bool		move;
	/// <summary>
	/// Set when a step completes; read by CheckMoveEndOnce and cleared by MoveEndOnceOFF.
	/// </summary>
	private bool		move_once;
	private bool		attack;
	/// <summary>
	/// Step progress from 0 to 1; MoveAnime scales the FieldMap offset by it. An attack sets it to
	/// 0.3 and winds it back to 0.
	/// </summary>
	private float		moveAnime;
	/// <summary>
	/// At 0.08 per frame a move passes 1.0 on the 13th frame; at 0.05 an attack empties 0.3 in 6
	/// frames.
	/// </summary>
	private float		move_speed = 0.08f;
	private float		move_speed_attack = 0.05f;
	private float		moveLong = 1.0f;
	private int			move_step;
	/// <summary>
	/// Frames MoveAnime waits before animating; PlayerAttack and SetPlayerPos set it to 5.
	/// </summary>
	private int			action_wait;

	/// <summary>
	/// Target facing in degrees, a multiple of 90; PlayerTurn can take it outside 0–359 and
	/// CameraTurnAnime folds it back.
	/// </summary>
	private int			Rot;
	private int			Rot_add;
	/// <summary>
	/// Extra heading for the step: 0 forward, 180 back, 90 or 270 sideways; MoveFix and MoveFixPre
	/// add it to Rot.
	/// </summary>
	private int			Rot_slide;
	private float		turn_speed = 30.0f;
	private float		rate;
	/// <summary>
	/// Non-zero while a turn animates; collision and enemy lookups return nothing during it.
	/// </summary>
	private int			turnWait;

	/// <summary>
	/// Pairs of (world position, treasure id) gathered by View; tresure_num counts the valid pairs
	/// of the last redraw.
	/// </summary>
	private ArrayList	TresureData = new ArrayList();
	private int			TresureDataWide = 2;
	private int			tresure_num;
	/// <summary>
	/// Flat vector from the player to the nearest treasure matching Save.data.tresure_id, set by
	/// SetTresurePos.
	/// </summary>
	private Vector3		tresure_pos = new Vector3(0.0f,0.0f,0.0f);

	private int			e_action_wait;
	/// <summary>
	/// Frames since the enemy's last decision; CheckEnemyMove decides again once it passes 30.
	/// </summary>
	private int			enemy_wait;
	/// <summary>
	/// search_right_turn blocks a second right turn before the next step; search_right_num counts
	/// steps that ended with a wall on the enemy's right.
	/// </summary>
	private bool		search_right_turn;
	private int			search_right_num;
	private bool		e_move;
	private float		e_moveAnime;
	private float		e_move_speed = 0.005f;
	private float		e_moveLong = 1.0f;
	private int			e_move_step;
	/// <summary>
	/// Enemy facing, kept like Rot; at 6 degrees per call a 90-degree turn snaps on the 15th call.
	/// </summary>
	private int			e_Rot;
	private float		e_turn_speed = 6.0f;
	private float		e_rate;
	private int			e_turnWait;
	/// <summary>
	/// Cooldown of 25 frames between contact-damage rolls.
	/// </summary>
	private int			boss_damage_wait;

	/// <summary>
	/// Passability source for CheckRoute in setup mode, supplied by SetMapSize.
	/// </summary>
	private ArrayList	OpenRoute = new ArrayList();
	/// <summary>
	/// Route levels from the last CheckRoute(false); GetLongPos reads them.
	/// </summary>
	private ArrayList	LongRoute = new ArrayList();
	/// <summary>
	/// Cell counts from SetMapSize; CheckRoute's row width is get_size_x · 2 + 1, so it has to
	/// equal MapDataWide.
	/// </summary>
	private int			get_size_x;
	private int			get_size_y;

	/// <summary>
	/// Player cell recorded when an appearance starts; the enemy is placed there during the second
	/// half of the countdown.
	/// </summary>
	private int			appear_x;
	private int			appear_y;

	/// <summary>
	/// 48 map ids filled by SetTownChara: checked cells at (i + j·6)·2 plus the walls beside them;
	/// −1 disables a slot.
	/// </summary>
	private ArrayList	CheckPos = new ArrayList();
	/// <summary>
	/// Records of CharaPosNum ints: map id, girl type, job, facing.
	/// </summary>
	public ArrayList	CharaPos = new ArrayList();
	public int			CharaPosNum = 4;
	/// <summary>
	/// Four facings × 12 (dx, dy) cell offsets, 24 ints per facing, read by SetTownChara as a block
	/// 3 wide and 4 deep.
	/// </summary>
	private int[]		PosAdd = {
							-1,-3,0,-3,1,-3,
							-1,-2,0,-2,1,-2,
							-1,-1,0,-1,1,-1,
							-1, 0,0, 0,1, 0,
							 3,-1,3, 0,3, 1,
							 2,-1,2, 0,2, 1,
							 1,-1,1, 0,1, 1,
							 0,-1,0, 0,0, 1,
							 1, 3,0, 3, -1,3, 1,
							 2, 0,2, -1, 2,1,
							 1, 0,1, -1, 1,1,
							 0, 0,0, -1, 0,
							 -3, 1,-3, 0,-3, -1,
							-2, 1,-2, 0,-2,-1,
							-1, 1,-1, 0,-1,-1,
							 0, 1, 0, 0, 0, -1
						};
	/// <summary>
	/// Four facings × two (dx, dy) wall offsets, used to find the walls beside each checked cell.
	/// </summary>
	private int[]		PosAdd2 = {1,0,0,1,0,1,-1,0,-1,0,0,-1,0,-1,1,0};

	/// <summary>
	/// Instantiates size_x × size_z tiles under FieldMap, centred on the origin and scaled by 1.93,
	/// then sizes TresureData. A second call adds more tiles without clearing Maps.
	/// </summary>
	public void Make(int x,int z)
	{
		size_x = x;
		size_z = z;
		for( int i = 0 ; i < size_x ; i++ )
		{
			for( int j = 0 ; j < size_z ; j++ )
			{
				Map C	=	Instantiate
								(
									MapPfab
								);
				C.transform.parent	=	FieldMap.transform;
				C.transform.localScale	=	new Vector3(1.0f,1.0f,1.0f) * 1.93f;
				// Integer division centres the grid: for x = 7, i = 0..6 gives positions −3..3.
				C.transform.localPosition	=	new Vector3
													(
														i - Mathf.FloorToInt(x / 2),
														0,
														j - Mathf.FloorToInt(z / 2)
													);
				C.View(null,i + j * size_x,0,false,false);
				Maps.Add(C);
			}
		}
		// Each pass adds a position and an id, giving size_x · size_z · 2 pairs, enough for View's
		// up to two markers per tile.
		for( int i = 0 ; i < (size_x * size_z * 2) ; i++ )
		{
			TresureData.Add(new Vector3( 0.0f , 0.0f , 0.0f  ));
			TresureData.Add(0);
		}
	}

	/// <summary>
	/// Takes the level grid and builds MapDataLife with six ints per entry; load_mode reuses the
	/// saved list instead.
	/// </summary>
	public void SetData(ArrayList getMapData,int datawide,int enemy_visual,bool full_open,bool load_mode)
	{
		MapDataLife	=	new ArrayList();
		MapData		=	getMapData;
		MapDataWide	=	datawide;
		// With 231 entries and width 21: MapSizeX = 10, MapSizeY = (11 − 1)/2 = 5.
		MapSizeX	=	(MapDataWide-1)/2;
		MapSizeY	=	(MapData.Count/MapDataWide-1)/2;
		int wall	=	0;
		int map_lv	=	0;
		// Loading takes the saved list as it is, so it must match the grid's length.
		if( load_mode )
		{
			MapDataLife	=	Save.data.life_data;
			Debug.Log("set load life");
		}
		else
		{
			for( int i = 0 ; i < MapData.Count ; i++ )
			{
				wall	=	GetMapWall(i);
				// Walls above 0 get HP from their level and start closed; all other entries get
				// zero HP, level 1 and an open flag only when full_open.
				if( wall > 0 )
				{
					map_lv	=	map_lv_set[wall];
					MapDataLife.Add(Cal.data.GetHP(map_lv));
					MapDataLife.Add(Cal.data.GetHP(map_lv));
					MapDataLife.Add(0);
					MapDataLife.Add(-1);
					MapDataLife.Add(enemy_visual);
					MapDataLife.Add(map_lv);
				}
				else
				{
					MapDataLife.Add(0);
					MapDataLife.Add(0);
					MapDataLife.Add(full_open ? 1 : 0);
					MapDataLife.Add(-1);
					MapDataLife.Add(enemy_visual);
					MapDataLife.Add(1);
				}
			}
		}
	}

	/// <summary>
	/// Writes a raw grid value by index; the private three-argument SetMapData instead adds to wall
	/// HP.
	/// </summary>
	public void SetMapData(int id , int data)
	{
		MapData[id]	=	data;
	}

	/// <summary>
	/// Hundreds part of the grid value: 305 gives 3.
	/// </summary>
	public int GetMapWall(int id)
	{
		return Mathf.FloorToInt((int)MapData[id]/100);
	}

	public int GetMapWallType(int id)
	{
		return (int)MapData[id]%100;
	}

	/// <summary>
	/// Snaps an index to the cell centre of its two-by-two block: with width 21, index 45 (row 2,
	/// column 3) gives x = 3, y = 3, so 66.
	/// </summary>
	int GetMainId(int id)
	{
		int y	=	Mathf.FloorToInt((id / (MapDataWide*2))) * 2 + 1;
		int x	=	Mathf.FloorToInt((id%MapDataWide)/2 ) * 2 + 1;
		return	x + y * MapDataWide;
	}

	/// <summary>
	/// Uses the same block centre (x, y) and returns (2i − x) + (2j − y)·MapDataWide for the
	/// index's column i and row j; index 45 with width 21 gives 3 + 21 = 24.
	/// </summary>
	int GetMainId2(int id)
	{
		int y	=	Mathf.FloorToInt((id / (MapDataWide*2))) * 2 + 1;
		int x	=	Mathf.FloorToInt((id%MapDataWide)/2 ) * 2 + 1;

		int j	=	Mathf.FloorToInt((id / (MapDataWide)));
		int i	=	id%(MapDataWide);

		return	i*2-x + (j*2-y) * MapDataWide;
	}

	/// <summary>
	/// For every cell, reads the cell's enemy number and, each with a 1-in-6 chance, places it in
	/// the wall at y − 1 and the wall at x − 1; SetEnemyData rejects walls with HP or numbers
	/// outside 0–49.
	/// </summary>
	public void _MakeEnemy()
	{
		for( int i = 0 ; i < MapSizeX ; i++ )
		{
			for( int j = 0 ; j < MapSizeY ; j++ )
			{
				int x	=	i * 2 + 1;
				int y	=	j * 2 + 1;
				int num	=	GetEnemyData( x + y * MapDataWide );
				int r	=	Random.Range(0,6);
				if( r == 0 )
				{
					SetEnemyData( x , y - 1 , num );
				}
				r	=	Random.Range(0,6);
				if( r == 0 )
				{
					SetEnemyData( x - 1 , y , num );
				}
			}
		}
	}

	/// <summary>
	/// Enemy visual slot of the entry at doubled (pos_x, pos_y).
	/// </summary>
	public int	GetEnemyType(int pos_x,int pos_y)
	{
		int map_id	=	pos_x + pos_y * MapDataWide;
		return	(int)MapDataLife[map_id * MapDataLifeWide +4];
	}

	/// <summary>
	/// Tens digit of the visual slot: 37 gives 3.
	/// </summary>
	public int	GetEnemyZokusei(int map_id)
	{
		return	Mathf.FloorToInt((int)MapDataLife[map_id * MapDataLifeWide +4] / 10);
	}

	/// <summary>
	/// Places an enemy only on an entry with zero HP and a number in 0–49, records it through
	/// Cal.data.SaveAct and returns whether it did.
	/// </summary>
	bool SetEnemyData(int pos_x , int pos_y , int enemy_data)
	{
		int map_life	=	GetLifeXY(pos_x,pos_y);
		int map_id		=	pos_x + pos_y * MapDataWide;
		bool rt_judge	=	false;
		if( map_life == 0 && enemy_data >= 0 && enemy_data < 50 )
		{
			SetEnemyDataBase(map_id , enemy_data );
			Cal.data.SaveAct("Enemy",-1,-1,map_id,enemy_data);
			rt_judge	=	true;
		}
		return	rt_judge;
	}

	/// <summary>
	/// Leaves the enemy dormant: SetLifeEnemy stores HP −1 and the level's HP as max, and
	/// AppearEvent later turns −1 into full HP.
	/// </summary>
	public void SetEnemyDataBase(int map_id , int enemy_data )
	{
		SetMonster( map_id , enemy_data );
		SetLifeEnemy( map_id , Cal.data.GetHP(GetEnemyLV_id(map_id)) );
	}

	/// <summary>
	/// Reports an odd enemy type on the wall at check_rot from the player's cell; during a turn, or
	/// for angles that are not 0–270 mod 360, type stays 0 and the result is false.
	/// </summary>
	public bool CheckBoss(int check_rot)
	{
		int pos_x	=	Save.data.player_f_x*2+1;
		int pos_y	=	Save.data.player_f_y*2+1;
		int type	=	0;
		if( turnWait != 0 )
		{
		}
		else if( check_rot % 360 == 0 )
		{
			type	=	GetEnemyType(pos_x+1,pos_y);
		}
		else if( check_rot % 360 == 90 )
		{
			type	=	GetEnemyType(pos_x,pos_y+1);
		}
		else if( check_rot % 360 == 180 )
		{
			type	=	GetEnemyType(pos_x-1,pos_y);
		}
		else if( check_rot % 360 == 270 )
		{
			type	=	GetEnemyType(pos_x,pos_y-1);
		}
		return type % 2 == 1;
	}

	/// <summary>
	/// Refills AP on cells numbered 75 or 95, may arm or spawn random encounters, may start the
	/// enemy girl's appearance on cell 76, then wakes dormant enemies in the four walls and counts
	/// every enemy wall. Returns true only when a dormant enemy was woken.
	/// </summary>
	public bool AppearEvent(bool battle_ok)
	{
		bool rt_judge	=	false;
		int pos_x		=	Save.data.player_f_x*2+1;
		int pos_y		=	Save.data.player_f_y*2+1;
		int map_id		=	pos_x + pos_y * MapDataWide;
		int enemy_id		=	GetEnemyVisual(map_id);
		int enemy_data		=	GetEnemyData(map_id);
		// The cap of 20 keeps the range at 0–4 or wider: a roll of 0 has a 1-in-25 chance at rate
		// 0 and 1 in 5 at rate 20.
		int	rand =	Random.Range(0,25 - encount_rate);
		// These cells restore AP, play a sound only when AP was below max, and become the save
		// point; no encounter is rolled on them.
		if( enemy_data == 75 ||	enemy_data == 95 )
		{
			if( Save.data.player_ap != Save.data.player_apmax )
			{
				Save.data.player_ap = Save.data.player_apmax;
				SE.data.Play(7);
			}
			Save.data.save_f_x	=	Save.data.player_f_x;
			Save.data.save_f_y	=	Save.data.player_f_y;
		}
		else if( rand == 0 && encount_rate >= 2 )
		{
			encount_on	=	true;
		}
		else if(encount_on && battle_ok)
		{
			bool set_ok	=	false;
			int	map_draw_id	=	Save.data.player_f_x + Save.data.player_f_y * MapDataWide;
			rand	=	0;
			// Each turn of the loop starts again from the player's cell and tries the wall on one
			// side. rand becomes nonzero with a 1 in 2 chance after a successful placement, which
			// stops any further spawns.
			for( int i = 0 ; i < 4 ; i++ )
			{
				pos_x	=	Save.data.player_f_x*2+1;
				pos_y	=	Save.data.player_f_y*2+1;
				if( ( Rot + front_check + i * 90 ) % 360 == 0 )
				{
					pos_x ++;
				}
				else if( ( Rot + front_check + i * 90 ) % 360 == 90 )
				{
					pos_y ++;
				}
				else if( ( Rot + front_check + i * 90 ) % 360 == 180 )
				{
					pos_x --;
				}
				else if( ( Rot + front_check + i * 90 ) % 360 == 270 )
				{
					pos_y --;
				}
				if(rand == 0)
				{
					// Skips the wall stored in boss_data[1] and the ids ±1 and ±MapDataWide from
					// map_draw_id.
					if((int)Save.data.boss_data[1] != pos_x + pos_y * MapDataWide && map_draw_id + 1 != pos_x + pos_y * MapDataWide && map_draw_id - 1 != pos_x + pos_y * MapDataWide && map_draw_id + MapDataWide != pos_x + pos_y * MapDataWide && map_draw_id - MapDataWide != pos_x + pos_y * MapDataWide)
					{
						set_ok	=	SetEnemyData(pos_x,pos_y,enemy_id);
					}
					if( set_ok )
					{
						rand	=	Random.Range(0,2);
					}
				}
			}
		}
		// Starts a 100-frame appearance only when the enemy's target cell is more than 3 route
		// levels away and the countdown has fallen below −100; GetLongPos gives 999 when there is
		// no enemy.
		if( enemy_data == 76 && GetLongPos(Save.data.enemy_f_to_x,Save.data.enemy_f_to_y) > 3 && enemy_appear_time < -100)
		{
			enemy_appear_time	=	100;
			appear_x	=	Save.data.player_f_x;
			appear_y	=	Save.data.player_f_y;
		}

		encount_rate	=	encount_rate < 20 ? encount_rate + 1 : encount_rate;
		encount_counter	=	0;
		enemy_rot		=	360;
		// Sides are taken relative to Rot + front_check, so which side comes first depends on the
		// last collision check.
		for( int i = 0 ; i < 4 ; i++ )
		{
			int px	=	Save.data.player_f_x*2+1;
			int py	=	Save.data.player_f_y*2+1;
			if( ( Rot + front_check + i * 90 ) % 360 == 0 )
			{
				px ++;
			}
			else if( ( Rot + front_check + i * 90 ) % 360 == 90 )
			{
				py ++;
			}
			else if( ( Rot + front_check + i * 90 ) % 360 == 180 )
			{
				px --;
			}
			else if( ( Rot + front_check + i * 90 ) % 360 == 270 )
			{
				py --;
			}
			int draw_id		=	px + py * MapDataWide;
			// HP −1 marks a dormant enemy: it is woken to full HP, counted, and arming ends.
			if( GetLifeXY(px,py) == -1 )
			{
				SetLifeEnemyMax( draw_id );
				// Keeps the smallest relative angle: enemies at 90 and 270 leave enemy_rot at 90.
				enemy_rot		=	enemy_rot > ( front_check + i * 90 ) % 360 ? ( front_check + i * 90 ) % 360 : enemy_rot;
				rt_judge	=	true;
				encount_counter	++;
				encount_rate	=	0;
				encount_on		=	false;
			}
			else if( GetLifeXY(px,py) > 0 && GetMonsterData(draw_id) != -1)
			{
				enemy_rot		=	enemy_rot > ( front_check + i * 90 ) % 360 ? ( front_check + i * 90 ) % 360 : enemy_rot;
				encount_counter	++;
				encount_rate	=	0;
			}
		}
		return	rt_judge;
	}

	public int	GetEnemyNum()
	{
		return	encount_counter;
	}

	public void	ResetEnemyNum()
	{
		encount_counter	=	0;
	}

	public int	GetEnemyRot()
	{
		return	enemy_rot;
	}

	/// <summary>
	/// Returns grid value % 100 − 1, so 176 gives 75; out-of-range ids, and ids where id % 2 and
	/// the row's parity are both 1, give 0.
	/// </summary>
	public int GetEnemyData(int id)
	{
		int rt_data = 0;
		int mod_id	=	id % 2;
		int div_id	=	Mathf.FloorToInt(id / MapDataWide) % 2;
		if( id >= 0 && id < MapData.Count && (mod_id + div_id) != 2 )
		{
			rt_data	=	(int)MapData[id]%100 - 1;
		}
		return	rt_data ;
	}

	/// <summary>
	/// Hundreds part of the grid value, 0 for an index outside MapData.
	/// </summary>
	int GetEventData(int id)
	{
		int rt_data = 0;
		if( id >= 0 && id < MapData.Count )
		{
			rt_data	=	Mathf.FloorToInt((int)MapData[id]/100);
		}
		return	rt_data ;
	}

	public int GetEnemyDataXY(int x,int z)
	{
		return	GetEnemyData(x + z * MapDataWide);
	}

	public bool CheckTresure()
	{
		bool rt_judge	=	false;

		return	rt_judge;
	}

	/// <summary>
	/// Sets front_check to 0 and reports whether the wall ahead blocks: GetCol of 1 or more means a
	/// wall with HP or a monster. Nothing is looked up during a turn. C# keeps the sign of %, so
	/// −90 % 360 is −90 and matches no branch.
	/// </summary>
	public bool FrontCol(bool enemy_check)
	{
		int col_data	=	0;
		bool enemy_attack	=	false;
		int x	=	Save.data.player_f_x*2+1;
		int z	=	Save.data.player_f_y*2+1;
		front_check	=	0;
		if( turnWait != 0 )
		{
		}
		else if( ( Rot ) % 360 == 0 )
		{
			col_data	=	GetCol(x+1,z);
		}
		else if( ( Rot ) % 360 == 90 )
		{
			col_data	=	GetCol(x,z+1);
		}
		else if( ( Rot ) % 360 == 180 )
		{
			col_data	=	GetCol(x-1,z);
		}
		else if( ( Rot ) % 360 == 270 )
		{
			col_data	=	GetCol(x,z-1);
		}
		return	col_data >= 1 || ( enemy_attack && enemy_check) ;
	}

	/// <summary>
	/// Same test toward Rot + 180; leaving front_check at 180 makes AppearEvent's loops start from
	/// behind.
	/// </summary>
	public bool BackCol(bool enemy_check)
	{
		int col_data	=	0;
		bool enemy_attack	=	false;
		int x	=	Save.data.player_f_x*2+1;
		int z	=	Save.data.player_f_y*2+1;
		front_check	=	180;
		if( turnWait != 0 )
		{
		}
		else if( ( Rot + front_check ) % 360 == 0 )
		{
			col_data	=	GetCol(x+1,z);
		}
		else if( ( Rot + front_check ) % 360 == 90 )
		{
			col_data	=	GetCol(x,z+1);
		}
		else if( ( Rot + front_check ) % 360 == 180 )
		{
			col_data	=	GetCol(x-1,z);
		}
		else if( ( Rot + front_check ) % 360 == 270 )
		{
			col_data	=	GetCol(x,z-1);
		}
		return	col_data >= 1 || ( enemy_attack && enemy_check) ;
	}

	/// <summary>
	/// right adds 90 to Rot, left adds 270.
	/// </summary>
	public bool SlideCol(bool right,bool enemy_check)
	{
		int col_data	=	0;
		bool enemy_attack	=	false;
		int x	=	Save.data.player_f_x*2+1;
		int z	=	Save.data.player_f_y*2+1;
		front_check	=	right ? 90 : 270 ;
		if( turnWait != 0 )
		{
		}
		else if( ( Rot + front_check ) % 360 == 0 )
		{
			col_data	=	GetCol(x+1,z);
		}
		else if( ( Rot + front_check ) % 360 == 90 )
		{
			col_data	=	GetCol(x,z+1);
		}
		else if( ( Rot + front_check ) % 360 == 180 )
		{
			col_data	=	GetCol(x-1,z);
		}
		else if( ( Rot + front_check ) % 360 == 270 )
		{
			col_data	=	GetCol(x,z-1);
		}
		return	col_data >= 1 || ( enemy_attack && enemy_check) ;
	}

	/// <summary>
	/// True when the player's cell shifted by (pos_x, pos_y) is the enemy's target cell and the
	/// appearance countdown is below 0.
	/// </summary>
	bool CheckEnemyPos(int pos_x,int pos_y)
	{
		bool rt_judge	=	Save.data.player_f_x + pos_x == Save.data.enemy_f_to_x	&& Save.data.player_f_y + pos_y == Save.data.enemy_f_to_y ;
		return	rt_judge && enemy_appear_time < 0;
	}

	/// <summary>
	/// Collects six ways the player and enemy can meet: sharing a cell while the enemy stands
	/// still, or current or target cells overlapping while they face each other (CheckDirFront) or
	/// share a heading with the enemy ahead (CheckDirEqual). All are ignored while the countdown is
	/// 0 or above.
	/// </summary>
	bool CheckEnemyPosTo(Transform EnemyT)
	{
		bool enemy_move	=	Mathf.Abs(Save.data.enemy_f_x-Save.data.enemy_f_to_x) + Mathf.Abs(Save.data.enemy_f_y-Save.data.enemy_f_to_y) > 0;
		bool rt_judge		=	Save.data.player_f_x == Save.data.enemy_f_x
								&& Save.data.player_f_y == Save.data.enemy_f_y
								&& !enemy_move;
		bool rt_judge2	=	Save.data.player_f_x == Save.data.enemy_f_to_x
								&& Save.data.player_f_y == Save.data.enemy_f_to_y
								&& CheckDirFront(EnemyT);
		bool rt_judge3	=	Save.data.player_f_to_x == Save.data.enemy_f_x
								&& Save.data.player_f_to_y == Save.data.enemy_f_y
								&& CheckDirFront(EnemyT);
		bool rt_judge4	=	Save.data.player_f_to_x == Save.data.enemy_f_x
								&& Save.data.player_f_to_y == Save.data.enemy_f_y
								&& CheckDirEqual(EnemyT)
								;
		bool rt_judge5	=	Save.data.player_f_to_x == Save.data.enemy_f_to_x
								&& Save.data.player_f_to_y == Save.data.enemy_f_to_y
								&& CheckDirEqual(EnemyT)
								;
		bool rt_judge6	=	Save.data.player_f_to_x == Save.data.enemy_f_to_x
								&& Save.data.player_f_to_y == Save.data.enemy_f_to_y
								&& CheckDirFront(EnemyT)
								;
		return
		(
			rt_judge
			||
			rt_judge2
			||
			rt_judge3
			||
			rt_judge4
			||
			rt_judge5
			||
			rt_judge6
		 )
		 && enemy_appear_time < 0
		;
	}

	/// <summary>
	/// True when the player's current or target cell is the enemy's current cell; CheckEnemyMove
	/// then holds the enemy still.
	/// </summary>
	bool CheckEnemyPosFix()
	{
		bool rt_judge	=	Save.data.player_f_x == Save.data.enemy_f_x && Save.data.player_f_y == Save.data.enemy_f_y ;
		bool rt_judge2	=	Save.data.player_f_to_x == Save.data.enemy_f_x && Save.data.player_f_to_y == Save.data.enemy_f_y ;
		return	( rt_judge || rt_judge2 );
	}

	/// <summary>
	/// True when the enemy stands still on the player's cell; CheckEnemyMove rolls contact damage
	/// on it.
	/// </summary>
	public bool	CheckEnemyPosFixEnd()
	{
		bool enemy_move	=	Mathf.Abs(Save.data.enemy_f_x-Save.data.enemy_f_to_x) + Mathf.Abs(Save.data.enemy_f_y-Save.data.enemy_f_to_y) > 0;
		bool rt_judge	=	Save.data.player_f_x == Save.data.enemy_f_to_x
							&& Save.data.player_f_y == Save.data.enemy_f_to_y
							&& !enemy_move;
		return	rt_judge;
	}

	/// <summary>
	/// Headings must differ by exactly 180, signed by position: when the camera has a greater x or
	/// z than the enemy, Rot − e_Rot must be 180 (Rot 180, e_Rot 0), otherwise −180.
	/// </summary>
	public bool CheckDirFront(Transform EnemyT)
	{
		float chk	=	Rot - e_Rot;
		float x	=	PlayerCam.position.x - EnemyT.position.x;
		float y	=	PlayerCam.position.z - EnemyT.position.z;
		bool play_neg	=	x > 0 || y > 0;
		return	play_neg ? chk == 180 : chk == -180 ;
	}

	/// <summary>
	/// Same heading, plus more than 2 units between camera and enemy along the axis tested for that
	/// heading; facing 0 needs the camera's z more than 2 below the enemy's.
	/// </summary>
	public bool CheckDirEqual(Transform EnemyT)
	{
		float chk	=	Rot - e_Rot;
		float x	=	PlayerCam.position.x - EnemyT.position.x;
		float y	=	PlayerCam.position.z - EnemyT.position.z;
		bool play_neg	=	false;
		if( ( Rot ) % 360 == 0 )
		{
			play_neg	=	y < -2;
		}
		else if( ( Rot ) % 360 == 90 )
		{
			play_neg	=	x < -2;
		}
		else if( ( Rot ) % 360 == 180 )
		{
			play_neg	=	y > 2;
		}
		else if( ( Rot ) % 360 == 270 )
		{
			play_neg	=	x > 2;
		}
		return	chk == 0 && play_neg ;
	}

	/// <summary>
	/// Adds data to the HP of the wall ahead unless the player is on the save cell; the private
	/// SetMapData skips walls that don't block, yet the result is true whenever a facing matched.
	/// Redraws in every case.
	/// </summary>
	public bool SetFrontCol(int data)
	{
		bool ret_judge				=	false;
		int	x						=	Save.data.player_f_x*2+1;
		int	y						=	Save.data.player_f_y*2+1;
		if( Save.data.player_f_x == Save.data.save_f_x && Save.data.player_f_y == Save.data.save_f_y )
		{
		}
		else
		{
			if( turnWait != 0 )
			{
			}
			else if( ( Rot ) % 360 == 0 )
			{
				SetMapData(x+1 , y , data );
				ret_judge	=	true;
			}
			else if( ( Rot ) % 360 == 90 )
			{
				SetMapData(x , y+1 , data );
				ret_judge	=	true;
			}
			else if( ( Rot ) % 360 == 180 )
			{
				SetMapData(x-1 , y , data );
				ret_judge	=	true;
			}
			else if( ( Rot ) % 360 == 270 )
			{
				SetMapData(x , y-1 , data );
				ret_judge	=	true;
			}
		}
		View(false);
		return	ret_judge;
	}

	/// <summary>
	/// Records the old mode and switches palettes for Dungeon (0) and Town (1); other modes keep
	/// the current palette, and repeating the current mode changes nothing.
	/// </summary>
	public void ChangeMode(string mode)
	{
		if( field_mode != mode )
		{
			field_mode_pre	=	field_mode;
			if( mode == "Dungeon" )
			{
				SetShadeColor(0);
			}
			if(mode == "Town")
			{
				SetShadeColor(1);
			}
			field_mode = mode;
		}
	}

	public bool GetFieldMode(string mode)
	{
		return	field_mode == mode;
	}

	public bool GetFieldModePre(string mode)
	{
		return	field_mode_pre == mode;
	}

	public void SetFieldModePre(string mode)
	{
		field_mode_pre	=	mode;
	}

	/// <summary>
	/// Shades 1–5 take one colour index and 6–8 the next: 0 and 1 for id 0, 2 and 3 for id 1.
	/// </summary>
	public void SetShadeColor(int id)
	{
		if( id == 0)
		{
			shade1.SetColor(0);
			shade2.SetColor(0);
			shade3.SetColor(0);
			shade4.SetColor(0);
			shade5.SetColor(0);
			shade6.SetColor(1);
			shade7.SetColor(1);
			shade8.SetColor(1);
		}
		else if( id == 1 )
		{
			shade1.SetColor(2);
			shade2.SetColor(2);
			shade3.SetColor(2);
			shade4.SetColor(2);
			shade5.SetColor(2);
			shade6.SetColor(3);
			shade7.SetColor(3);
			shade8.SetColor(3);
		}
	}

	/// <summary>
	/// Builds an 18-entry table for the mode and returns entry num + 3, so num runs from −3 to 14.
	/// Only Town and Dungeon fill the table, so callers need one of those modes.
	/// </summary>
	public Color GetColor(int num)
	{
		ArrayList ret_data = new ArrayList();
		if( GetFieldMode("Town") )
		{
			ret_data.Add(new Color(0.7f,0.7f,0.7f));
			ret_data.Add(new Color(0.7f,0.7f,0.7f));
			ret_data.Add(new Color(0.7f,0.7f,0.7f));
			ret_data.Add(new Color(0.7f,0.7f,0.7f));
			ret_data.Add(new Color(0.7f,0.7f,0.7f));
			ret_data.Add(new Color(0.7f,0.7f,0.7f));
			ret_data.Add(new Color(0.7f,0.7f,0.7f));
			ret_data.Add(new Color(0.7f,0.7f,0.7f));
			ret_data.Add(new Color(0.7f,0.7f,0.7f));
			ret_data.Add(new Color(0.7f,0.7f,0.7f));
			ret_data.Add(new Color(0.7f,0.7f,0.7f));
			ret_data.Add(new Color(0.7f,0.7f,0.7f));
			ret_data.Add(new Color(0.7f,0.7f,0.7f));
			ret_data.Add(new Color(0.7f,0.7f,0.7f));
			ret_data.Add(new Color(0.7f,0.7f,0.7f));
			ret_data.Add(new Color(0.7f,0.7f,0.7f));
			ret_data.Add(new Color(0.7f,0.7f,0.7f));
			ret_data.Add(new Color(0.7f,0.7f,0.7f));
		}
		else
		{
			if( GetFieldMode("Dungeon"))
			{
				ret_data.Add(new Color(0.2f,0.2f,0.2f));
				ret_data.Add(new Color(0.2f,0.2f,0.2f));
				ret_data.Add(new Color(0.2f,0.2f,0.2f));
				ret_data.Add(new Color(0.89f,0.85f,0.81f));
				ret_data.Add(new Color(0.89f,0.85f,0.81f));
				ret_data.Add(new Color(0.71f,0.68f,0.65f));
				ret_data.Add(new Color(0.89f,0.85f,0.81f));
				ret_data.Add(new Color(0.89f,0.85f,0.81f));
				ret_data.Add(new Color(0.89f,0.85f,0.81f));
				ret_data.Add(new Color(0.89f,0.85f,0.81f));
				ret_data.Add(new Color(0.89f,0.85f,0.81f));
				ret_data.Add(new Color(0.89f,0.85f,0.81f));
				ret_data.Add(new Color(0.89f,0.85f,0.81f));
				ret_data.Add(new Color(0.67f,0.80f,0.47f));
				ret_data.Add(new Color(0.61f,0.72f,0.42f));
				ret_data.Add(new Color(0.89f,0.85f,0.81f));
				ret_data.Add(new Color(0.5f,0.5f,0.5f));
				ret_data.Add(new Color(0.5f,0.5f,0.5f));
			}
		}
		return	(Color)ret_data[num + 3];
	}

	/// <summary>
	/// Redraws the tiles in range around the player: per tile it fills six eight-slot blocks,
	/// passes them to Map.View and collects treasure markers, then picks fukidashi_action from the
	/// centre marker and the wall ahead.
	/// </summary>
	public void View(bool turn_on)
	{
		if(GetFieldMode("Town"))
		{
			SetTownChara();
		}
		int x		=	Save.data.player_f_x;
		int z		=	Save.data.player_f_y;
		Map Map;
		int	wall_x	=	0 , wall_z = 0;
		ArrayList pos_data	=	new ArrayList();
		int data_num	=	0;
		tresure_num		=	0;
		fukidashi_id	=	-1;
		// Six blocks of eight: [0] wall view code, [1–3] colours, [4] tint, [5] monster or −1, [6]
		// enemy number and [7] event number of the cell. SetMapColor overwrites them per tile.
		pos_data.Add(0);
		pos_data.Add(new Color(0,0,0));
		pos_data.Add(new Color(0,0,0));
		pos_data.Add(new Color(0,0,0));
		pos_data.Add(new Color(0,0,0));
		pos_data.Add(0);
		pos_data.Add(0);
		pos_data.Add(0);
		pos_data.Add(0);
		pos_data.Add(new Color(0,0,0));
		pos_data.Add(new Color(0,0,0));
		pos_data.Add(new Color(0,0,0));
		pos_data.Add(new Color(0,0,0));
		pos_data.Add(0);
		pos_data.Add(0);
		pos_data.Add(0);
		pos_data.Add(0);
		pos_data.Add(new Color(0,0,0));
		pos_data.Add(new Color(0,0,0));
		pos_data.Add(new Color(0,0,0));
		pos_data.Add(new Color(0,0,0));
		pos_data.Add(0);
		pos_data.Add(0);
		pos_data.Add(0);
		pos_data.Add(0);
		pos_data.Add(new Color(0,0,0));
		pos_data.Add(new Color(0,0,0));
		pos_data.Add(new Color(0,0,0));
		pos_data.Add(new Color(0,0,0));
		pos_data.Add(0);
		pos_data.Add(0);
		pos_data.Add(0);
		pos_data.Add(0);
		pos_data.Add(new Color(0,0,0));
		pos_data.Add(new Color(0,0,0));
		pos_data.Add(new Color(0,0,0));
		pos_data.Add(new Color(0,0,0));
		pos_data.Add(0);
		pos_data.Add(0);
		pos_data.Add(0);
		pos_data.Add(0);
		pos_data.Add(new Color(0,0,0));
		pos_data.Add(new Color(0,0,0));
		pos_data.Add(new Color(0,0,0));
		pos_data.Add(new Color(0,0,0));
		pos_data.Add(0);
		pos_data.Add(0);
		pos_data.Add(0);
		// Facing limits the loop to tiles not behind the player: with size_x = 7, Rot 0 covers i =
		// 2..6 and Rot 180 covers i = 0..4; skipped tiles keep their previous content.
		int data_max_x	=	(Rot + 360) % 360 == 180 ? (size_x - 1) / 2 + 2 : size_x;
		int data_max_z	=	(Rot + 360) % 360 == 270 ? (size_z - 1) / 2 + 2 : size_z;
		int data_min_x	=	(Rot + 360) % 360 == 0 ? (size_x - 1) / 2 - 1 : 0;
		int data_min_z	=	(Rot + 360) % 360 == 90 ? (size_z - 1) / 2 - 1 : 0;
		for( int i = data_min_x  ; i < data_max_x ; i++ )
		{
			for(int j = data_min_z ; j < data_max_z ; j++ )
			{
				Map				=	(Map)Maps[i + j * size_x ];
				// Tile i maps to doubled column (x + i − size_x/2)·2 + 1; size 7, player x = 5, i
				// = 0 gives 5.
				wall_x			=	( x + i - Mathf.FloorToInt(size_x / 2)) * 2 + 1;
				wall_z			=	( z + j - Mathf.FloorToInt(size_z / 2)) * 2 + 1;
				data_num			=	0;
				// Only the walls at z − 1 and x + 1 carry monster ids; the last two blocks read
				// the cell itself with colour −1.
				SetMapColor( pos_data , data_num , wall_x , 0 , wall_z , -1 , 0 , 1 , 2 , 1 );
				data_num	+=	8;
				SetMapColor( pos_data , data_num , wall_x , 0 , wall_z ,  1 , 0 , 1 , 2 , 0 );
				data_num	+=	8;
				SetMapColor( pos_data , data_num , wall_x , 1 , wall_z ,  0 , 0 , 1 , 2 , 1 );
				data_num	+=	8;
				SetMapColor( pos_data , data_num , wall_x , -1 , wall_z ,  0 , 0 , 1 , 2 , 0 );
				data_num	+=	8;
				SetMapColor( pos_data , data_num , wall_x , 0 , wall_z ,  0 , -1 , -1 , -1 , 0 );
				data_num	+=	8;
				SetMapColor( pos_data , data_num , wall_x , 0 , wall_z ,  0 , -1 , -1 , -1 , 0 );
				Map.View(pos_data,i + j * size_x ,GetPlayerRot(),turn_on,GetFieldMode("Town"));

				// Up to two markers per tile; a zero vector means none. Only the centre tile sets
				// fukidashi_id.
				for( int l = 0 ; l < 2 ; l++ )
				{
					ArrayList pos	=	Map.GetMesPos();
					if( (Vector3)pos[l*2] != new Vector3(0f,0f,0f))
					{
						TresureData[tresure_num * TresureDataWide	]	=	(Vector3)pos[l*2];
						TresureData[tresure_num * TresureDataWide + 1	]	=	Map.GetTresureID();
						tresure_num ++;
						if(i == (size_x-1)/2 && j == (size_z-1)/2)
						{
							fukidashi_id	=	(int)pos[l*2 + 1];
						}
					}
				}
			}
		}

		// Priority: a character to talk to, then markers 95, 92 or 90 (acted on only when the wall
		// ahead blocks), then a level-999 wall ahead, whose picture 1–4 allows a search. FrontCol
		// here also resets front_check to 0.
		fukidashi_action	=	"none";
		if(GetCharaId() != -1)
		{
			fukidashi_action	=	"girls_talk";
		}
		else if	(fukidashi_id == 95)
		{
			if( FrontCol(false) )
			{
				fukidashi_action	=	"gate_down";
			}
			else
			{
				fukidashi_action	=	"gate_none";
			}
		}
		else if	(fukidashi_id == 92)
		{
			if( FrontCol(false) )
			{
				fukidashi_action	=	"gate_up";
			}
			else
			{
				fukidashi_action	=	"gate_none";
			}
		}
		else if	(fukidashi_id == 90)
		{
			if( FrontCol(false) )
			{
				fukidashi_action	=	"return_world";
			}
			else
			{
				fukidashi_action	=	"gate_none";
			}
		}
		else if	(GetEnemyLVFront() == 999)
		{
			if(GetWallPictureFront() > 0 && GetWallPictureFront() <=4)
			{
				fukidashi_action	=	"search";
			}
			else
			{
				fukidashi_action	=	"end_wall";
			}
		}
	}

	public int	GetFukidashiId()
	{
		return	fukidashi_id;
	}

	public string GetFukidashiAction()
	{
		return	fukidashi_action;
	}

	public void ResetFukidashiAction()
	{
		fukidashi_action	=	"none";
	}

	/// <summary>
	/// Animates the centre tile's cell layer with the current prompt, then four wall slots: slots 1
	/// and 2 of the centre tile, slot 1 of the tile at j + 1 and slot 2 of the tile at i − 1. Only
	/// the slot matching GetPlayerRot2 gets the attack strength; each also learns whether it holds
	/// an odd-type enemy.
	/// </summary>
	public void MapAnime(bool attack , bool critical,int fukidashi_anime)
	{
		Map Map;
		float	playerRot	=	GetPlayerRot();

		Map				=	(Map)Maps[Mathf.FloorToInt(size_x / 2) + Mathf.FloorToInt(size_z / 2) * size_x ];
		Map.Anime(0,0,playerRot,fukidashi_anime , fukidashi_action,false);
		Map.Anime(1, GetPlayerRot2() == 3 ? CheckAttack(attack,critical) : 0 , playerRot , 0 , "none" , CheckBoss(270));
		Map.Anime(2, GetPlayerRot2() == 0 ? CheckAttack(attack,critical) : 0, playerRot , 0 , "none" , CheckBoss(0) );

		Map				=	(Map)Maps[Mathf.FloorToInt(size_x / 2) + (Mathf.FloorToInt(size_z / 2)+1) * size_x ];
		Map.Anime(1, GetPlayerRot2() == 1 ? CheckAttack(attack,critical) : 0 , playerRot , 0 , "none" , CheckBoss(90));

		Map				=	(Map)Maps[Mathf.FloorToInt(size_x / 2)-1 + Mathf.FloorToInt(size_z / 2) * size_x ];
		Map.Anime(2, GetPlayerRot2() == 2 ? CheckAttack(attack,critical) : 0 , playerRot , 0 , "none" , CheckBoss(180));
	}

	/// <summary>
	/// 0 without attack, 4 for an attack, 8 for a critical one.
	/// </summary>
	private int CheckAttack(bool attack,bool critical)
	{
		return	( attack ? 4 : 0 ) + ( critical && attack ? 4 : 0 );
	}

	/// <summary>
	/// GetData runs first because GetMapView sets color_id for that wall, which the three
	/// GetMapColor calls then use; the mask comes from the cell, not the wall.
	/// </summary>
	private void SetMapColor(ArrayList data,int id ,int x , int addx , int z , int addz , int color1 , int color2 , int color3 ,int monster)
	{
		int mask	=	GetMask(x + z * MapDataWide);
		data[id]						=	GetData(x+addx , z+addz , false);
		data[id+1]						=	GetMapColor(color1,mask);
		data[id+2]						=	GetMapColor(color2,mask);
		data[id+3]						=	GetMapColor(color3,mask);
		data[id+4]						=	mask == 0 ? new Color(0.2f,0.2f,0.2f) : new Color(1.0f,1.0f,1.0f);
		data[id+5]						=	monster == 1 ? GetMonster( x + addx , z + addz ) : -1;
		data[id+6]						=	GetEnemyData(x + z * MapDataWide);
		data[id+7]						=	GetEventData(x + z * MapDataWide);
	}

	/// <summary>
	/// Wall between the player's cell and the next one ahead: with width 21, cell (1, 1) facing 0
	/// gives 4 + 3·21 = 67.
	/// </summary>
	public int	GetMapIdFront()
	{
		int x						=	Save.data.player_f_x*2+1;
		int z						=	Save.data.player_f_y*2+1;
		if( ( Rot ) % 360 == 0 )
		{
			x	++;
		}
		else if( ( Rot ) % 360 == 90 )
		{
			z	++;
		}
		else if( ( Rot ) % 360 == 180 )
		{
			x	--;
		}
		else if( ( Rot ) % 360 == 270 )
		{
			z	--;
		}
		int draw_id	=	x + z * MapDataWide;
		return	draw_id;
	}

	/// <summary>
	/// View code of an entry, −1 outside MapData; mask_on hides closed entries.
	/// </summary>
	public int GetData(int pos_x , int pos_z , bool mask_on)
	{
		int ret_data	= -1;
		int id_temp		=	pos_x;
		int id_temp2	=	pos_z * MapDataWide;
		if( id_temp + id_temp2 >= 0 && id_temp + id_temp2 < MapData.Count )
		{
			ret_data	=	GetMapView(id_temp + id_temp2 , mask_on);
		}
		return	ret_data;
	}

	public int GetCol(int pos_x,int pos_z)
	{
		return	GetColBase(pos_x , 0 , pos_z , 0 , false);
	}

	/// <summary>
	/// Blocking value of the entry at the offset: a monster gives its id + 1, otherwise the view
	/// code's ones digit (0 open, 2 wall with HP, −1 none or outside). Enemy mode ignores monsters
	/// and tests the cell two steps along instead: numbers 75 and 95 return 1, so the enemy treats
	/// those cells as blocked.
	/// </summary>
	public int GetColBase(int pos_x,int pos_x_add,int pos_z,int pos_z_add,bool enemy_mode)
	{
		int col_ret		=	-1;
		int col_data	=	-1;
		int id_temp		=	pos_x + pos_x_add;
		int id_temp2	=	(pos_z + pos_z_add) * MapDataWide;
		int id_temp3	=	pos_x + pos_x_add * 2;
		int id_temp4	=	(pos_z + pos_z_add * 2) * MapDataWide;
		if( id_temp + id_temp2 >= 0 && id_temp + id_temp2 < MapData.Count )
		{
			col_ret			=	GetMapView(id_temp + id_temp2 , false) % 10;
			if( enemy_mode )
			{
				if( GetEnemyData(id_temp3 + id_temp4) == 75 || GetEnemyData(id_temp3 + id_temp4) == 95 )
				{
					col_data	=	0;
				}
				else
				{
					col_data	=	-1;
				}
			}
			else
			{
				col_data		=	GetMonsterView(id_temp + id_temp2);
			}
		}
		return	col_data == -1 ? col_ret : col_data + 1;
	}

	/// <summary>
	/// Visible monster id, −1 when none or outside MapData.
	/// </summary>
	public int GetMonster(int pos_x,int pos_z)
	{
		int ret_data	=	-1;
		int id_temp		=	pos_x;
		int id_temp2	=	pos_z * MapDataWide;
		if( id_temp + id_temp2 >= 0 && id_temp + id_temp2 < MapData.Count )
		{
			ret_data	=	GetMonsterView(id_temp + id_temp2);
		}
		return	ret_data;
	}

	public int CheckMonster()
	{
		return (int)MapDataLife[GetMapIdFront() * MapDataLifeWide + 3];
	}

	/// <summary>
	/// Changes HP only for in-range entries that currently block.
	/// </summary>
	private void SetMapData(int pos_x,int pos_z,int add)
	{
		int id_temp		=	pos_x;
		int id_temp2	=	pos_z * MapDataWide;
		if( id_temp + id_temp2 >= 0 && id_temp + id_temp2 < MapData.Count && GetCol(pos_x,pos_z) > 0 )
		{
			SetLife(id_temp + id_temp2 , add);
		}
	}

	/// <summary>
	/// Clamps at 0: HP 5 with add −8 becomes 0.
	/// </summary>
	private void SetLife(int map_id , int add)
	{
		int data	=	(int)MapDataLife[map_id * MapDataLifeWide];
		MapDataLife[map_id * MapDataLifeWide]	=	data + add < 0 ? 0 : data + add;
	}

	public void SetLifeZero(int map_id)
	{
		int data	=	(int)MapDataLife[map_id * MapDataLifeWide];
		MapDataLife[map_id * MapDataLifeWide]	=	0;
	}


	/// <summary>
	/// Raises the level by add_lv and refills both HP and max HP from the new level.
	/// </summary>
	public void SetLifeCristalWall(int map_id , int add_lv)
	{
		int	map_lv	=	GetEnemyLV_id(map_id) + add_lv;
		SetEnemyLV_id(map_id , map_lv);
		MapDataLife[map_id * MapDataLifeWide]	=	Cal.data.GetHP(map_lv);
		MapDataLife[map_id * MapDataLifeWide + 1]	=	Cal.data.GetHP(map_lv);
	}

	/// <summary>
	/// HP −1 with a stored max marks a dormant enemy that AppearEvent wakes.
	/// </summary>
	public void SetLifeEnemy(int map_id , int data)
	{
		MapDataLife[map_id * MapDataLifeWide]		=	-1;
		MapDataLife[map_id * MapDataLifeWide + 1]	=	data;
	}

	public void SetLifeEnemyMax(int map_id)
	{
		MapDataLife[map_id * MapDataLifeWide]		=	(int)MapDataLife[map_id * MapDataLifeWide + 1];
	}

	/// <summary>
	/// Replaces the grid value only when it is exactly 2 and reports whether it did.
	/// </summary>
	public bool SetFukidashi(int map_id , int data)
	{
		bool ret_judge	=	false;
		if( map_id >= 0 && map_id < MapData.Count )
		{
			if( (int)MapData[map_id] == 2)
	    		{
				MapData[map_id]	=	data;
				ret_judge	=	true;
	    		}
		}
		return	ret_judge;
	}

	/// <summary>
	/// Writes the grid value whenever the index is in range; the result is false in every case.
	/// </summary>
	public bool SetFukidashiDelete(int map_id , int data)
	{
		bool ret_judge	=	false;
		if( map_id >= 0 && map_id < MapData.Count )
		{
	    		MapData[map_id]	=	data;
	    	}
		return	ret_judge;
	}

	public int GetMapIdNow()
	{
		int x						=	Save.data.player_f_x*2+1;
		int z						=	Save.data.player_f_y*2+1;
		int draw_id					=	x + z * MapDataWide;
		return	draw_id;
	}

	public int GetTresureIDNow()
	{
		Map Map						=	(Map)Maps[Mathf.FloorToInt(size_x / 2) + Mathf.FloorToInt(size_z / 2) * size_x ];
		return	Map.GetTresureID();
	}

	public int GetEventIDNow()
	{
		Map Map						=	(Map)Maps[Mathf.FloorToInt(size_x / 2) + Mathf.FloorToInt(size_z / 2) * size_x ];
		return	Map.GetEventID();
	}

	/// <summary>
	/// Open flag of the entry, 0 outside MapDataLife.
	/// </summary>
	private int GetMask(int map_id)
	{
		int mask	=	0;
		int id	=	map_id * MapDataLifeWide+2;
		if( id >= 0 && id < MapDataLife.Count )
		{
			mask	=	(int)MapDataLife[id];
		}
		return	mask;
	}

	public void SetMake(int set_open)
	{
		int x	=	Save.data.player_f_x*2+1;
		int z	=	Save.data.player_f_y*2+1;
		int map_id	=	x + z * MapDataWide;
		SetMakeId( map_id , set_open );
	}

	/// <summary>
	/// Only a real change raises exp_get, so repeated calls with the same value report nothing to
	/// AddExp.
	/// </summary>
	public void SetMakeId(int map_id , int set_open)
	{
		int mask	=	(int)MapDataLife[map_id * MapDataLifeWide+2];
		if( mask != set_open )
		{
		    	MapDataLife[map_id * MapDataLifeWide+2]	=	set_open;
		    	exp_get		=	true;
		}
	}

	public void SetMakeIdOne(int map_id)
	{
		SetMakeId( map_id , 1 );
	}

	public bool CheckMapCloseId(int map_id)
	{
		return !( (int)MapDataLife[map_id * MapDataLifeWide+2] == 1 );
	}

	/// <summary>
	/// Returns and clears exp_get, so each change is reported once.
	/// </summary>
	public bool AddExp()
	{
		bool exp_before	=	exp_get;
		exp_get	=	false;
		return	exp_before;
	}

	/// <summary>
	/// HP slot at doubled (x, z): 0 empty, −1 dormant enemy, above 0 a wall or awake enemy.
	/// </summary>
	public int GetLifeXY(int x , int z)
	{
		int map_id	=	x + z * MapDataWide;
		return	(int)MapDataLife[map_id * MapDataLifeWide ];
	}

	/// <summary>
	/// Max HP of the wall ahead, found the same way as GetMapIdFront.
	/// </summary>
	public int GetLifeMax()
	{
		int x	=	Save.data.player_f_x*2+1;
		int z	=	Save.data.player_f_y*2+1;
		if( ( Rot ) % 360 == 0 )
		{
			x	++;
		}
		else if( ( Rot ) % 360 == 90 )
		{
			z	++;
		}
		else if( ( Rot ) % 360 == 180 )
		{
			x	--;
		}
		else if( ( Rot ) % 360 == 270 )
		{
			z	--;
		}
		int map_id	=	x + z * MapDataWide;
		return	(int)MapDataLife[map_id * MapDataLifeWide +1];
	}

	/// <summary>
	/// Wall type (value % 100) of the wall ahead.
	/// </summary>
	public int GetJobType()
	{
		int x	=	Save.data.player_f_x*2+1;
		int z	=	Save.data.player_f_y*2+1;
		if( ( Rot ) % 360 == 0 )
		{
			x	++;
		}
		else if( ( Rot ) % 360 == 90 )
		{
			z	++;
		}
		else if( ( Rot ) % 360 == 180 )
		{
			x	--;
		}
		else if( ( Rot ) % 360 == 270 )
		{
			z	--;
		}
		int map_id	=	x + z * MapDataWide;
		return	GetMapWallType(map_id);
	}

	public void SetEnemyVisual(int x , int z , int data)
	{
		int draw_id	=	x + z * MapDataWide;
		MapDataLife[draw_id * MapDataLifeWide +4]	=	data;
	}

	public void SetEnemyVisual_id(int map_id , int data)
	{
		MapDataLife[map_id * MapDataLifeWide +4]	=	data;
	}

	public int GetEnemyVisual(int map_id)
	{
		return	(int)MapDataLife[map_id * MapDataLifeWide +4];
	}

	public void SetEnemyLV(int x , int z , int lv)
	{
		int draw_id	=	x + z * MapDataWide;
		MapDataLife[draw_id * MapDataLifeWide +5]	=	lv;
	}

	public void SetEnemyLV_id(int map_id , int lv)
	{
		MapDataLife[map_id * MapDataLifeWide +5]	=	lv;
	}

	public int GetEnemyLV(int x , int z)
	{
		int draw_id	=	x + z * MapDataWide;
		return	(int)MapDataLife[draw_id * MapDataLifeWide +5];
	}

	public int GetEnemyLV_id(int map_id)
	{
		return	(int)MapDataLife[map_id * MapDataLifeWide +5];
	}

	public int GetEnemyLVFront()
	{
		return	(int)MapDataLife[GetMapIdFront() * MapDataLifeWide +5];
	}

	public int GetWallPictureFront()
	{
		return	(int)MapData[GetMapIdFront()] % 100;
	}

	/// <summary>
	/// Turns an entry into a view code: −1 when masked with mask_on or when wall is −1, 0 for a
	/// monster, wall 0 or a wall with no HP, 2 for a wall with HP; codes from 0 add wall type × 10,
	/// so type 3 with HP gives 32. Also stores the wall's palette row in color_id.
	/// </summary>
	private int GetMapView(int map_id , bool mask_on)
		{
	int wall		=	GetMapWall(map_id);
	int wall_type	=	GetMapWallType(map_id);
	int hp			=	(int)MapDataLife[map_id * MapDataLifeWide];
	int mask		=	(int)MapDataLife[map_id * MapDataLifeWide +2];
	int monster		=	(int)MapDataLife[map_id * MapDataLifeWide +3];
	int rt_data	=	-1;

	if( mask == 0 && mask_on )
	{
		rt_data	=	-1;
	}
	else
	{
		if( monster != -1 )	//　モンスター
		{
			rt_data	=	0;
		}
		else if( wall == -1 )	//　壁が無い＝表示しない
		{
			rt_data	=	-1;
		}
		else if( wall == 0 )	//　ただの通路（壁が有り）
		{
			rt_data	=	0;
		}
		else if( hp > 0 )
		{
			rt_data	=	2;
		}
		else
		{
			rt_data	=	0;
		}
	}
	rt_data	=	rt_data != -1 ?  rt_data + wall_type*10 : -1 ;
	color_id	=	wall > 0 ? wall-1 : 0;
	return rt_data;
}

	/// <summary>
	/// num −1 gives entry 0 when open; otherwise color_id·3 + num when open and −3 + num when
	/// closed. color_id 1, num 2, open gives GetColor(5), table entry 8.
	/// </summary>
	private Color GetMapColor(int num , int mask)
	{
		return GetColor(num == -1 ? ( mask == 1 ? 0 : -3 ) : ( mask == 1 ? color_id*3 : -3 ) + num);
	}

	/// <summary>
	/// Monster id while HP is above 0, −1 otherwise.
	/// </summary>
	private int GetMonsterView(int map_id)
	{
		int hp		=	(int)MapDataLife[map_id * MapDataLifeWide];
		int hpmax	=	(int)MapDataLife[map_id * MapDataLifeWide+1];
		int monster	=	(int)MapDataLife[map_id * MapDataLifeWide+3];
		int ret		=	-1;

		if( monster == -1 )
		{
			ret			=	-1;
		}
		else if( hp > hpmax*0.91f )
		{
			ret			=	monster;
		}
		else if( hp > 0 )
		{
			ret			=	monster;
		}
		else
		{
			ret			=	-1;
		}
		return	ret;
	}

	private void SetMonster( int map_id, int num)
	{
		MapDataLife[map_id * MapDataLifeWide+3]	=	num;
	}

	private int GetMonsterData( int map_id)
	{
		return	(int)MapDataLife[map_id * MapDataLifeWide+3];
	}

	/// <summary>
	/// Hands the state list to Save.data and sets LifeDataSave to 1; SetData with load_mode reads
	/// it back.
	/// </summary>
	public void SaveMapDataLife()
	{
		Save.data.life_data	=	MapDataLife;
		Save.data.LifeDataSave	=	1;
	}

	/// <summary>
	/// Per frame: waits out action_wait, winds an attack back or advances a move, and offsets
	/// FieldMap along the step direction by moveAnime. Returns true only on the frame a move
	/// completes, when the offset drops back to 0.
	/// </summary>
	public bool MoveAnime()
	{
		bool ret_judge	=	false;
		if( action_wait == 0 )
		{
			if( moveAnime > 0.0f && attack && !move && turnWait == 0 )
			{
				moveAnime	-=	move_speed_attack;
				if( moveAnime <= 0 )
				{
					moveAnime = 0;
					attack	=	false;
					move	=	false;
				}
			}
			if( moveAnime < 1.0f && move && !attack && turnWait == 0 )
			{
				float	move_add	=	move_speed;
				moveAnime	+=	move_add;
				if( moveAnime >= 1.0f )
				{
					moveAnime = 0;
					ret_judge	=	true;
					move	=	false;
					move_once	=	true;
					attack	=	false;
				}
			}
			// Angle 270 − (Rot + Rot_slide): at Rot 0 forward this gives (0, 0, −moveAnime),
			// moving the map toward −z.
			FieldMap.transform.localPosition	=	new Vector3(
							moveLong * Mathf.Cos((270 -Rot - Rot_slide) * Mathf.PI / 180),
							0,
							moveLong * Mathf.Sin((270 - Rot - Rot_slide) * Mathf.PI / 180))
							* moveAnime;
		}
		else
		{
			action_wait --;
		}
		return	ret_judge;
	}

	public void ResetMoveSpeed()
	{
		move_step	=	0;
	}

	public int GetStep()
	{
		return	move_step;
	}

	/// <summary>
	/// When move is true, commits the step along Rot + Rot_slide and shifts FieldEnemy the other
	/// way, keeping the enemy in place on the recentred map; the target is synced and the cell
	/// opened either way. Then redraws, counts the step and, in dungeon mode, rebuilds the route
	/// map.
	/// </summary>
	public void MoveFix(bool move)
	{
		Transform EnemyT = FieldEnemy;
		if ((Rot + Rot_slide) % 360 == 0)
		{
			if( move )
			{
				Save.data.player_f_x++;
				EnemyT.localPosition	-=	new Vector3(0,0,1);
			}
			Save.data.player_f_to_x	=	Save.data.player_f_x;
			SetMake( 1 );
		}
		else if ((Rot + Rot_slide) % 360 == 90)
		{
			if( move )
			{
				Save.data.player_f_y++;
				EnemyT.localPosition	-=	new Vector3(1,0,0);
			}
			Save.data.player_f_to_y	=	Save.data.player_f_y;
			SetMake( 1 );
		}
		else if ((Rot + Rot_slide) % 360 == 180)
		{
			if( move )
			{
				Save.data.player_f_x--;
				EnemyT.localPosition	+=	new Vector3(0,0,1);
			}
			Save.data.player_f_to_x	=	Save.data.player_f_x;
			SetMake( 1 );
		}
		else if ((Rot + Rot_slide) % 360 == 270)
		{
			if( move )
			{
				Save.data.player_f_y--;
				EnemyT.localPosition	+=	new Vector3(1,0,0);
			}
			Save.data.player_f_to_y	=	Save.data.player_f_y;
			SetMake( 1 );
		}
		View(false);
		move_step	++;
		if( GetFieldMode("Dungeon") )
		{
			SetLongMap();
		}
	}

	/// <summary>
	/// Advances only the target cell, so checks on player_f_to see the destination during the
	/// animation.
	/// </summary>
	public void MoveFixPre()
	{
		if ((Rot + Rot_slide) % 360 == 0)
		{
			Save.data.player_f_to_x	++;
		}
		else if ((Rot + Rot_slide) % 360 == 90)
		{
			Save.data.player_f_to_y	++;
		}
		else if ((Rot + Rot_slide) % 360 == 180)
		{
			Save.data.player_f_to_x	--;
		}
		else if ((Rot + Rot_slide) % 360 == 270)
		{
			Save.data.player_f_to_y	--;
		}
	}

	/// <summary>
	/// Rot may leave 0–359 here (turning left from 0 gives −90); CameraTurnAnime folds it back and
	/// clears turnWait.
	/// </summary>
	public void PlayerTurn(bool right)
	{
		Rot_add	=	90 * (right ? 1 : -1 );
		Rot		=	Rot + Rot_add;
		Rot_slide	=	0;
		turnWait	=	10;
		rate		=	0.5f;
		action_wait	=	0;
		Save.data.player_f_rot	=	Rot;
	}

	public void PlayerMove(bool forward)
	{
		Rot_slide		=	forward ? 0 : 180;
		// Only the first call of a step moves the target; repeating it mid-step would push the
		// target a second cell.
		if( !move )
		{
			MoveFixPre();
		}
		move			=	true;
		attack			=	false;
		action_wait		=	0;
	}

	public void PlayerSlide(bool right)
	{
		Rot_slide		=	right ? 90 : 270;
		if( !move )
		{
			MoveFixPre();
		}
		move			=	true;
		attack			=	false;
		action_wait		=	0;
	}

	/// <summary>
	/// Starts a lunge at 0.3 that MoveAnime winds back to 0 after 5 waiting frames.
	/// </summary>
	public void PlayerAttack()
	{
		moveAnime		=	0.3f;
		Rot_slide		=	0;
		attack			=	true;
		move			=	false;
		action_wait		=	5;
	}

	public bool CheckTurnEnd()
	{
		return	turnWait == 0;
	}

	public bool CheckMoveEnd()
	{
		return	move == false;
	}

	public bool CheckMoveEndOnce()
	{
		return	move_once;
	}

	public void MoveEndOnceOFF()
	{
		move_once	=	false;
	}

	public bool CheckActionStart()
	{
		return	action_wait == 0;
	}

	/// <summary>
	/// Cell (2, 3) with width 21 gives 5 + 7·21 = 152.
	/// </summary>
	public int GetMapIdPos(int x , int y)
	{
		return	( x * 2 + 1 ) + ( y * 2 + 1 ) * MapDataWide;
	}

	public Vector3 GetPlayerPos()
	{
		return FieldMap.localPosition;
	}

	public float GetPlayerRot()
	{
		return CameraRoot.localEulerAngles.y;
	}

	/// <summary>
	/// Camera yaw as a quarter 0–3: 270 gives (3 + 4) % 4 = 3.
	/// </summary>
	public int GetPlayerRot2()
	{
		return Mathf.FloorToInt(CameraRoot.localEulerAngles.y/90 + 4) % 4;
	}

	public float GetEnemyGirlRot(Girl EGirl)
	{
		return	EGirl.transform.localEulerAngles.y;
	}

	/// <summary>
	/// FieldEnemy offset plus the girl's step offset, raised to 0.5.
	/// </summary>
	public Vector3 GetEnemyGirlPos(Transform EnemyT , Girl EGirl)
	{
		Vector3 vec_gird	=	EnemyT.localPosition + EGirl.transform.localPosition;
		vec_gird.y		=	0.5f;
		return vec_gird;
	}

	/// <summary>
	/// Turns the camera 30 degrees per call toward Rot and snaps once within 30, ending the turn
	/// and redrawing. Turning left from 0 sets Rot −90: the first call moves the camera to 330, the
	/// second folds Rot to 270 and moves to 300, the third snaps.
	/// </summary>
	public void CameraTurnAnime()
	{
		float camera_rot	=	CameraRoot.transform.localEulerAngles.y;

		if( camera_rot >= 0 && camera_rot < 180 && Rot >= 360)
		{
			Rot	=	Rot%360;
			Save.data.player_f_rot	=	Rot;
		}
		if( camera_rot > 180 && camera_rot < 360 && Rot <= 0)
		{
			Rot	=	(360 + Rot) % 360;
			Save.data.player_f_rot	=	Rot;
		}
		if(Mathf.Abs(camera_rot - Rot ) > turn_speed)
		{
			if( camera_rot < Rot )
			{
				CameraRoot.transform.localEulerAngles	+=	new Vector3(0 , turn_speed , 0);
			}
			else if( camera_rot > Rot )
			{
				CameraRoot.transform.localEulerAngles	-=	new Vector3(0 , turn_speed , 0);
			}
		rate	*=	0.95f;
		}
		else
		{
			CameraRoot.transform.localEulerAngles	=	new Vector3(CameraRoot.transform.localEulerAngles.x , Rot , CameraRoot.transform.localEulerAngles.z);
			if(turnWait != 0)
			{
				turnWait	=	0;
				rate	=	0.0f;
				View(false);
			}
		}
	}

	/// <summary>
	/// Town forces 2000, giving (−1500 + 1600)/7000 ≈ 0.014.
	/// </summary>
	public void SetCameraY(int pos_y)
	{
		pos_y	=	GetFieldMode("Town") ? 2000 : pos_y;
		CameraRoot.transform.localPosition	=	new Vector3(0,(-1500 + (pos_y * 0.80f))/7000,0);
	}

	/// <summary>
	/// Jumps to a cell: shifts FieldEnemy by the difference (grid y on x, grid x on z), syncs
	/// current and target cells, pauses MoveAnime for 5 frames, opens the cell and redraws.
	/// </summary>
	public void SetPlayerPos(int pos_x , int pos_y)
	{
		Transform EnemyT = FieldEnemy;
		EnemyT.localPosition	+=	new Vector3(Save.data.player_f_y - pos_y , 0 , Save.data.player_f_x - pos_x );
		Save.data.player_f_x		=	pos_x;
		Save.data.player_f_y		=	pos_y;
		Save.data.player_f_to_x		=	pos_x;
		Save.data.player_f_to_y		=	pos_y;
		move_step		=	0;
		action_wait		=	5;
		moveAnime = 0;
		SetMake( 1 );
		View(false);
	}

	/// <summary>
	/// Sets facing and camera together with no turn animation.
	/// </summary>
	public void SetPlayerRot(int rot)
	{
		Rot					=	rot;
		CameraRoot.transform.localEulerAngles	=	new Vector3
													(
														CameraRoot.transform.localEulerAngles.x
														,Rot
														,CameraRoot.transform.localEulerAngles.z
													);
		Save.data.player_f_rot	=	rot;
	}

	/// <summary>
	/// Starts from (100, 0, 100) as nothing found, keeps the shortest vector from Player to a
	/// stored position whose id matches, then removes the map's step offset and the height.
	/// </summary>
	public void SetTresurePos()
	{
		tresure_pos	=	new Vector3(100.0f,0.0f,100.0f);
		for( int i = 0 ; i < tresure_num ; i++ )
		{
			Vector3 vec		=	(Vector3)TresureData[i * TresureDataWide] - Player.position;
			int tresure_id	=	(int)TresureData[i * TresureDataWide + 1];

			if( tresure_pos.magnitude > vec.magnitude && tresure_id == Save.data.tresure_id )
			{
				tresure_pos	=	vec;
			}
		}
		tresure_pos	-=	FieldMap.transform.localPosition;
		tresure_pos	-=	new Vector3(0 , tresure_pos.y , 0);
	}

	/// <summary>
	/// Bearing of the treasure vector from +z in degrees, minus camera yaw; 0 within 2 units.
	/// </summary>
	public float GetCompassDir()
	{
		float ret_rot	=	Mathf.Atan2(tresure_pos.x,tresure_pos.z) * 180 / Mathf.PI;

		return	tresure_pos.magnitude < 2.0f ? 0 : ret_rot - CameraRoot.transform.localEulerAngles.y;
	}

	public bool GetCompassRenge()
	{
		return	tresure_pos.magnitude <= Save.data.compass_renge;
	}

	public bool GetCompassNext()
	{
		return	tresure_pos.magnitude <= Save.data.compass_next;
	}

	/// <summary>
	/// Per frame for the enemy girl. An enemy at (−1, −1) does nothing; a positive countdown plays
	/// the appearance; otherwise a finished step is committed, and once enemy_wait passes 30 the
	/// enemy turns right once after a wall on its right, turns left when blocked ahead, or steps
	/// unless the player holds its cell. Contact damage is rolled separately.
	/// </summary>
	public void CheckEnemyMove(Transform EnemyT , Girl EGirl)
	{
		EnemyTurnAnime(EGirl);
		enemy_appear_time --;
		if( Save.data.enemy_f_x == -1 && Save.data.enemy_f_y == -1 )
		{

		}
		else if( enemy_appear_time > 0 )
		{
			// Countdown 100–51 raises the girl from 0 toward 10 (20 − t/5); 50–1 lowers her from
			// 10 to 0.2 while placing her at the recorded cell facing Rot + 180.
			if(enemy_appear_time > 50 )
			{
				EGirl.SetAppearY(20 - enemy_appear_time/5f);
			}
			else
			{
				EGirl.SetAppearY(enemy_appear_time/5f);
				SetEnemyPos(appear_x,appear_y,FieldEnemy,EnemyGirl);
				EGirl.transform.localEulerAngles	=	new Vector3(0,((Rot + 180) % 360),0);
				e_Rot	=	Mathf.FloorToInt(EGirl.transform.localEulerAngles.y);
			}
		}
		else if( EnemyMoveAnime(EGirl) )
		{
			EnemyMoveFix(EnemyT);
			search_right_turn	=	false;
			// Counts steps that end with the right side blocked; a later open right side then
			// allows one right turn.
			if( EnemyFrontCol(90) )
			{
				search_right_num	++;
			}
		}
		else if(enemy_wait > 30)
		{
			if(!EnemyFrontCol(90) && search_right_num != 0 && !search_right_turn )
			{
				e_Rot	+=	90;
				e_turnWait	=	10;
				enemy_wait	=	0;
				search_right_turn	=	true;
			}
			else if(EnemyFrontCol(0))
			{
				if(!EnemyFrontCol(90))
				{
					search_right_num	=	0;
				}
				e_Rot	+=	-90;
				e_turnWait	=	10;
				enemy_wait	=	0;
			}
			else if(!CheckEnemyPosFix())
			{
				if( !e_move )
				{
					EnemyMoveFixPre();
				}
				enemy_wait	=	0;
				e_move		=	true;
			}
		}
		else
		{
			enemy_wait ++;
		}
		// Every 25 frames while the enemy stands still on the player, AP remains and no event
		// runs, a 0–999 roll at or above agi_per costs the player 1 AP and gives the enemy 1
		// (capped at 100): agi_per 300 hits 70% of rolls. The cooldown restarts on a miss too.
		if(boss_damage_wait > 0)
		{
			boss_damage_wait --;
		}
		else if(CheckEnemyPosFixEnd() && enemy_appear_time < 0 && Save.data.player_ap > 0 && !Event.EventNow())
		{
			int rand	=	Random.Range(0,1000);
			if(Save.data.agi_per <= rand)
			{
				Save.data.player_ap	=	Save.data.player_ap > 1 ? Save.data.player_ap-1 : 0;
				Save.data.enemy_ap	=	Save.data.enemy_ap < 100 ? Save.data.enemy_ap+1 : 100;
				EGirl.SetGirlDataNow(true,true);
			}
			boss_damage_wait	+=	25;
		}
	}

	/// <summary>
	/// Commits the enemy's step along e_Rot and moves FieldEnemy the same way (grid x on z, grid y
	/// on x).
	/// </summary>
	public void EnemyMoveFix(Transform EnemyT)
	{
		if ((e_Rot) % 360 == 0)
		{
			Save.data.enemy_f_x++;
			Save.data.enemy_f_to_x	=	Save.data.enemy_f_x;
			EnemyT.localPosition	+=	new Vector3(0,0,1);
		}
		else if ((e_Rot) % 360 == 90)
		{
			Save.data.enemy_f_y++;
			Save.data.enemy_f_to_y	=	Save.data.enemy_f_y;
			EnemyT.localPosition	+=	new Vector3(1,0,0);
		}
		else if ((e_Rot) % 360 == 180)
		{
			Save.data.enemy_f_x--;
			Save.data.enemy_f_to_x	=	Save.data.enemy_f_x;
			EnemyT.localPosition	-=	new Vector3(0,0,1);
		}
		else if ((e_Rot) % 360 == 270)
		{
			Save.data.enemy_f_y--;
			Save.data.enemy_f_to_y	=	Save.data.enemy_f_y;
			EnemyT.localPosition	-=	new Vector3(1,0,0);
		}
	}

	/// <summary>
	/// Advances only the enemy's target cell, like MoveFixPre.
	/// </summary>
	public void EnemyMoveFixPre()
	{
		if ((e_Rot) % 360 == 0)
		{
			Save.data.enemy_f_to_x	++;
		}
		else if ((e_Rot) % 360 == 90)
		{
			Save.data.enemy_f_to_y	++;
		}
		else if ((e_Rot) % 360 == 180)
		{
			Save.data.enemy_f_to_x	--;
		}
		else if ((e_Rot) % 360 == 270)
		{
			Save.data.enemy_f_to_y	--;
		}
	}

	/// <summary>
	/// Enemy-mode block test toward e_Rot + rot_add (0 ahead, 90 right); false while turning.
	/// </summary>
	public bool EnemyFrontCol(int rot_add)
	{
		int col_data	=	0;
		int	x						=	Save.data.enemy_f_x*2+1;
		int	y						=	Save.data.enemy_f_y*2+1;
		if( e_turnWait != 0 )
		{
		}
		else if( ( e_Rot + rot_add ) % 360 == 0 )
		{
			col_data			=	GetColBase( x,1,y,0,true);
		}
		else if( ( e_Rot + rot_add ) % 360 == 90 )
		{
			col_data			=	GetColBase(x,0,y,1, true);
		}
		else if( ( e_Rot + rot_add ) % 360 == 180 )
		{
			col_data			=	GetColBase(x,-1,y,0,true);
		}
		else if( ( e_Rot + rot_add ) % 360 == 270 )
		{
			col_data			=	GetColBase(x,0,y,-1,true);
		}
		return col_data >= 1;
	}

	/// <summary>
	/// Adds 0.005 × (1 + e_move_step/10) per frame, about 200 frames per cell at step 0, and
	/// returns true on the frame it reaches 1. The offset follows 90 − e_Rot, so e_Rot 0 moves
	/// toward +z, as EnemyMoveFix does.
	/// </summary>
	public bool EnemyMoveAnime(Girl EGirl)
	{
		bool ret_judge	=	false;
		if( e_action_wait == 0 )
		{
			if( e_moveAnime < 1.0f && e_move && e_turnWait == 0 )
			{
				float	move_add	=	e_move_speed * ( e_move_step == 0 ? 1.0f : 1.0f + e_move_step/10.0f);
				e_moveAnime	+=	move_add;
				if( e_moveAnime >= 1.0f )
				{
					e_moveAnime = 0;
					ret_judge	=	true;
					e_move	=	false;
				}
			}
			EGirl.transform.localPosition	=	new Vector3(
							e_moveLong * Mathf.Cos((90 -e_Rot) * Mathf.PI / 180),
							0,
							e_moveLong * Mathf.Sin((90 - e_Rot) * Mathf.PI / 180))
							* e_moveAnime;
		}
		else
		{
			e_action_wait --;
		}
		return	ret_judge;
	}

	/// <summary>
	/// FieldEnemy goes to the enemy's grid offset from the player, the step is cancelled and one
	/// EnemyMoveAnime call clears the girl's offset unless e_action_wait is counting.
	/// </summary>
	public void SetEnemyPos(int pos_x , int pos_y , Transform EnemyT , Girl EGirl)
	{
		Save.data.enemy_f_x 		=	pos_x;
		Save.data.enemy_f_y 		=	pos_y;
		Save.data.enemy_f_to_x		=	pos_x;
		Save.data.enemy_f_to_y		=	pos_y;
		e_moveAnime	=	0;
		e_move		=	false;
		EnemyT.localPosition		=	new Vector3(Save.data.enemy_f_y - Save.data.player_f_y , 0 , Save.data.enemy_f_x - Save.data.player_f_x );
		EnemyMoveAnime(EGirl);
	}

	public void SetEnemyRot(int rot , Girl EGirl)
	{
		e_Rot					=	rot;
		EGirl.transform.localEulerAngles	=	new Vector3(
										EGirl.transform.localEulerAngles.x
										,e_Rot
										,EGirl.transform.localEulerAngles.z
												);
	}

	/// <summary>
	/// Same fold-and-snap as CameraTurnAnime at 6 degrees per call; the fold test needs a yaw
	/// strictly above 0.
	/// </summary>
	public void EnemyTurnAnime(Girl EGirl)
	{
		float enemy_rot	=	EGirl.transform.localEulerAngles.y;

		if( enemy_rot > 0 && enemy_rot < 180 && e_Rot >= 360)
		{
			e_Rot	=	e_Rot%360;
		}
		if( enemy_rot > 180 && enemy_rot < 360 && e_Rot <= 0)
		{
			e_Rot	=	(360 + e_Rot) % 360;
		}
		if(Mathf.Abs(enemy_rot - e_Rot ) > e_turn_speed)
		{
			if( enemy_rot < e_Rot )
			{
				EGirl.transform.localEulerAngles	+=	new Vector3(0 , e_turn_speed , 0);
			}
			else if( enemy_rot > e_Rot )
			{
				EGirl.transform.localEulerAngles	-=	new Vector3(0 , e_turn_speed , 0);
			}
		e_rate *=	0.95f;
		}
		else
		{
			EGirl.transform.localEulerAngles	=	new Vector3(EGirl.transform.localEulerAngles.x , e_Rot , EGirl.transform.localEulerAngles.z);
			if(e_turnWait != 0)
			{
				e_turnWait	=	0;
				e_rate	=	0.0f;
			}
		}
	}

	/// <summary>
	/// Needed before CheckRoute: it sets the width for route indices and the list read in setup
	/// mode.
	/// </summary>
	public void SetMapSize(ArrayList map_data , int get_x , int get_y)
	{
		get_size_x	=	get_x;
		get_size_y	=	get_y;
		OpenRoute	=	map_data;
	}

	/// <summary>
	/// Breadth-first labelling from the player's cell: each while pass handles the pairs queued at
	/// its start, labels unlabelled cells with route_lv and queues neighbours behind open walls;
	/// duplicates are dropped when popped. The player's cell gets 1, its open neighbours 2.
	/// Unreached cells stay −1; the loop stops when the queue empties or count reaches get_size_x ·
	/// get_size_y.
	/// </summary>
	public ArrayList CheckRoute(bool setup_mode)
	{
		ArrayList ret_data = new ArrayList();
		ArrayList rwait = new ArrayList();
		// Steps (0,−1), (1,0), (0,1), (−1,0); map_id2 is the wall one step out and map_id3 the
		// cell two steps out.
		int[]	roadA			=	{0,-1,1,0,0,1,-1,0};
		int	add_id				=	1;
		int	count				=	1;
		int map_id;
		int map_id2;
		int map_id3;
		int	draw_map_id			=	get_size_x * 2 + 1;
		int data  = 0;

		route_lv	=	1;
		for(int i = 0 ; i < (get_size_x * 2 + 1) * (get_size_y * 2 + 1) ; i++)
		{
			ret_data.Add(-1);
		}
		rwait.Add(Save.data.player_f_x);
		rwait.Add(Save.data.player_f_y);
		string debug_text = string.Empty;
		while(count < get_size_x * get_size_y && rwait.Count > 0)
		{
			add_id	=	Mathf.FloorToInt(rwait.Count/2);
			for(int i = 0 ; i < add_id ; i++ )
			{
			    map_id			=	(int)rwait[0] * 2 + 1 + ((int)rwait[1] * 2 + 1) * draw_map_id;
			    if((int)ret_data[map_id] == -1)
			    {
					ret_data[map_id]	=	route_lv;
					count ++ ;
					debug_text	+=	map_id;
					for(int j = 0 ; j < 4 ; j++)
					{
						map_id2		=	map_id + roadA[j*2] + (roadA[j*2+1] * draw_map_id);
						map_id3		=	map_id + ( roadA[j*2] + roadA[j*2+1] * draw_map_id ) * 2;
						// Setup mode treats OpenRoute values under 100 as open; otherwise only
						// view code 0 is open, so entries with a nonzero wall type count as
						// closed.
						data		=	setup_mode ? (int)OpenRoute[map_id2] < 100 ? 0 : 1 : GetMapView(map_id2,false);
						if(data == 0 && (int)ret_data[map_id3] == -1)
						{
						    rwait.Add((int)rwait[0] + roadA[j*2]);
						    rwait.Add((int)rwait[1] + roadA[j*2+1]);
						}
					}
			    }
			    rwait.RemoveAt(0);
			    rwait.RemoveAt(0);
			    debug_text += ",";
			}
			debug_text += "[" + count + "]\n";
			route_lv ++;
		}
		return ret_data;
	}

	public int	GetRouteLVMax()
	{
		return	route_lv;
	}

	public void SetLongMap()
	{
		LongRoute	=	CheckRoute(false);
	}

	/// <summary>
	/// Route level of a cell from the last SetLongMap; 999 when there is no enemy, the index is
	/// past the list or the cell was not reached.
	/// </summary>
	public int GetLongPos(int pos_x , int pos_y)
	{
		int ret_num		=	-1;
		int	draw_id	=	pos_x*2+1 + (pos_y*2+1) * ( get_size_x * 2 + 1);

		if( Save.data.enemy_f_x == -1 && Save.data.enemy_f_y == -1 )
		{

		}
		else if( LongRoute.Count > 0 && LongRoute.Count > draw_id )
		{
			ret_num	=	(int)LongRoute[draw_id];
		}
		return	ret_num == -1 ? 999 : ret_num;
	}

	/// <summary>
	/// Fills CheckPos and CharaPos once each. CharaPos gets 20 records: six at listed cells, the
	/// rest at cell (0, 10).
	/// </summary>
	public void SetupChara()
	{
		if(CheckPos.Count == 0)
		{
			for(int i = 0 ; i < 48 ; i ++)
			{
				CheckPos.Add(-1);
			}
		}
		if(CharaPos.Count == 0)
		{
			CharaPos.Add(GetMapIdPos(1,2));
			CharaPos.Add(0);
			CharaPos.Add(0);
			CharaPos.Add(180);
			CharaPos.Add(GetMapIdPos(2,1));
			CharaPos.Add(4);
			CharaPos.Add(1);
			CharaPos.Add(270);
			CharaPos.Add(GetMapIdPos(2,3));
			CharaPos.Add(1);
			CharaPos.Add(2);
			CharaPos.Add(90);
			CharaPos.Add(GetMapIdPos(6,1));
			CharaPos.Add(8);
			CharaPos.Add(3);
			CharaPos.Add(270);
			CharaPos.Add(GetMapIdPos(6,3));
			CharaPos.Add(2);
			CharaPos.Add(4);
			CharaPos.Add(90);
			CharaPos.Add(GetMapIdPos(4,1));
			CharaPos.Add(9);
			CharaPos.Add(5);
			CharaPos.Add(270);
			CharaPos.Add(GetMapIdPos(0,10));
			CharaPos.Add(3);
			CharaPos.Add(0);
			CharaPos.Add(0);
			CharaPos.Add(GetMapIdPos(0,10));
			CharaPos.Add(5);
			CharaPos.Add(0);
			CharaPos.Add(0);
			CharaPos.Add(GetMapIdPos(0,10));
			CharaPos.Add(6);
			CharaPos.Add(0);
			CharaPos.Add(0);
			CharaPos.Add(GetMapIdPos(0,10));
			CharaPos.Add(7);
			CharaPos.Add(0);
			CharaPos.Add(0);
			CharaPos.Add(GetMapIdPos(0,10));
			CharaPos.Add(7);
			CharaPos.Add(0);
			CharaPos.Add(0);
			CharaPos.Add(GetMapIdPos(0,10));
			CharaPos.Add(7);
			CharaPos.Add(0);
			CharaPos.Add(0);
			CharaPos.Add(GetMapIdPos(0,10));
			CharaPos.Add(7);
			CharaPos.Add(0);
			CharaPos.Add(0);
			CharaPos.Add(GetMapIdPos(0,10));
			CharaPos.Add(7);
			CharaPos.Add(0);
			CharaPos.Add(0);
			CharaPos.Add(GetMapIdPos(0,10));
			CharaPos.Add(7);
			CharaPos.Add(0);
			CharaPos.Add(0);
			CharaPos.Add(GetMapIdPos(0,10));
			CharaPos.Add(7);
			CharaPos.Add(0);
			CharaPos.Add(0);
			CharaPos.Add(GetMapIdPos(0,10));
			CharaPos.Add(7);
			CharaPos.Add(0);
			CharaPos.Add(0);
			CharaPos.Add(GetMapIdPos(0,10));
			CharaPos.Add(7);
			CharaPos.Add(0);
			CharaPos.Add(0);
			CharaPos.Add(GetMapIdPos(0,10));
			CharaPos.Add(7);
			CharaPos.Add(0);
			CharaPos.Add(0);
			CharaPos.Add(GetMapIdPos(0,10));
			CharaPos.Add(7);
			CharaPos.Add(0);
			CharaPos.Add(0);
		}
	}

	/// <summary>
	/// Scans CheckPos.Count / CharaPosNum = 12 records and returns the last match. In town mode a
	/// record matches e_girls_type or, failing that, p_girls_type; otherwise only p_girls_type.
	/// </summary>
	public int GetGirlsType(bool town_mode)
	{
		int ret_id	=	-1;
		for(int i = 0 ; i < CheckPos.Count/CharaPosNum ; i ++)
		{
			if( town_mode && Save.data.e_girls_type == (int)CharaPos[i*CharaPosNum+1])
				{
					ret_id	=	i;
				}
			else if(Save.data.p_girls_type == (int)CharaPos[i*CharaPosNum+1])
			{
				ret_id	=	i;
			}
		}
		return	ret_id;
	}

	/// <summary>
	/// Girl type of record num.
	/// </summary>
	public int GetGirlTypeId(int num)
	{
		int ret_id	=	-1;
		for(int i = 0 ; i < CheckPos.Count/CharaPosNum ; i ++)
		{

		}
		return	(int)CharaPos[num*CharaPosNum+1];
	}

	/// <summary>
	/// In town mode, finds which cells in a 3 × 4 block ahead are not hidden by walls, finds
	/// characters on them and places the enemy girl model on the last one found with its type, job
	/// and facing. With none found the enemy goes to (−1, −1), which CheckEnemyMove treats as
	/// absent.
	/// </summary>
	public void SetTownChara()
	{
		int x,z,y;
		// Facing as a PosAdd row: Rot 0 gives 1, 90 gives 2, 180 gives 3, 270 or −90 gives 0.
		int ty	=	(Rot + 360 + 90)%360/90;
		int draw_num	=	0;
		string debug		=	string.Empty;
		if(CharaPos.Count != 0 && GetFieldMode("Town") )
		{
			for(int j = 0 ; j < 4 ; j ++)
			{
				for(int i = 0 ; i < 3 ; i ++)
				{
					x		=	Save.data.player_f_x*2+1 + PosAdd[ty*24 + (i+j*3)*2] * 2;
					z		=	Save.data.player_f_y*2+1 + PosAdd[ty*24 + (i+j*3)*2+1] * 2;
					// Each of the 12 spots stores its cell at (i + j·6)·2 and two side walls at +1
					// and +6 from it, offset by PosAdd2 for the facing.
					CheckPos[(i+j*6)*2]		=	x + z*MapDataWide;
					CheckPos[(i+j*6)*2+1]	=	x + PosAdd2[ty*4] +(z + PosAdd2[ty*4+1])*MapDataWide;
					CheckPos[(i+j*6)*2+6]	=	x + PosAdd2[ty*4+2] +(z + PosAdd2[ty*4+3])*MapDataWide;
				}
			}
			// The four outer corner spots are dropped; the tests below hide cells behind walls
			// whose grid value is 100 or more.
			CheckPos[0]	=	-1;
			CheckPos[4]	=	-1;
			CheckPos[36]	=	-1;
			CheckPos[40]	=	-1;
			if(CP(8) >= 100)
			{
				CheckPos[2]	=	-1;
			}
			if(CP(20) >= 100)
			{
				CheckPos[2]	=	-1;
				CheckPos[14]	=	-1;
			}
			if(CP(32) >= 100)
			{
				CheckPos[2]	=	-1;
				CheckPos[12]	=	-1;
				CheckPos[14]	=	-1;
				CheckPos[16]	=	-1;
				CheckPos[26]	=	-1;
			}
			if(CP(34) >= 100 || CP(39) >= 100)
			{
				CheckPos[28]	=	-1;
			}
			if(CP(30) >= 100 || CP(37) >= 100)
			{
				CheckPos[24]	=	-1;
			}
			if(CP(27) >= 100 || CP(22) >= 100)
			{
				CheckPos[16]	=	-1;
			}
			if(CP(25) >= 100 || CP(18) >= 100)
			{
				CheckPos[12]	=	-1;
			}

			// Player's own cell index, held in y.
			y				=	Save.data.player_f_x*2+1 + (Save.data.player_f_y*2+1) * MapDataWide;
			chara_target	=	-1;
			x				=	-1;
			z				=	-1;
			for(int j = 0 ; j < 4 ; j ++)
			{
				for(int i = 0 ; i < 3 ; i ++)
				{
					draw_num	=	(int)CheckPos[(i+j*6)*2];
					debug		=	debug + draw_num.ToString("000") + ",";
					for(int k = 0 ; k < CharaPos.Count/CharaPosNum ; k ++)
					{
						// Only characters whose girls_data entry is not negative appear; one on
						// the player's cell whose facing equals Rot mod 360 becomes the talk
						// target.
						if( (int)CharaPos[k*CharaPosNum] == draw_num && (int)Save.data.girls_data[k*Save.data.girls_data_wide] >= 0)
						{
							if( draw_num == y && ( Rot - (int)CharaPos[k*CharaPosNum+3] + 360 ) % 360 == 0)
							{
								chara_target	=	k;
							}
							// Back to cell coordinates: with width 21, index 152 gives x = (5 −
							// 1)/2 = 2 and z = 149/2/21 = 3.
							x	=	( draw_num % MapDataWide - 1)/2;
							z	=	Mathf.FloorToInt( ( draw_num - x - 1 ) / 2 / MapDataWide );
							// Each match overwrites the saved girl data, so the last character
							// found wins; the level is set to the maximum.
							Save.data.e_girls_type	=	(int)CharaPos[k*CharaPosNum+1];
							Save.data.e_girls_job	=	(int)CharaPos[k*CharaPosNum+2];
							Save.data.p_girls_type	=	Save.data.e_girls_type;
							Save.data.p_girls_job	=	Save.data.e_girls_job;
							Save.data.player_lvmax	=	Cal.data.GetLVMax();
							Save.data.player_lv	=	Save.data.player_lvmax;
							SetEnemyRot((int)CharaPos[k*CharaPosNum+3] , EnemyGirl);
						}
					}
				}
			debug	+=	"\n";
			}
			SetEnemyPos(x , z , FieldEnemy , EnemyGirl);
			EnemyGirl.SetGirlDataNow(true,true);
			EnemyGirl.ModelAnime(true);
			UI.StatusView(chara_target != -1);
			UI.MoneyView(chara_target != -1);

		}
	}

	/// <summary>
	/// Grid value at CheckPos[id], 0 when the stored index is −1 or outside MapData.
	/// </summary>
	private int	CP(int id)
	{
		int draw_num	=	(int)CheckPos[id];
		return	draw_num >= 0 && draw_num < MapData.Count ? (int)MapData[draw_num] : 0;
	}

	public int GetCharaId()
	{
		return	chara_target;
	}

	public void ResetCharaId()
	{
		chara_target	=	-1;
	}

	/// <summary>
	/// Inverse of GetMapIdPos: 152 with width 21 gives x = 2, and GetMapIdY gives y = (7 − 1)/2 =
	/// 3.
	/// </summary>
	public int GetMapIdX(int map_id)
	{
		return	(map_id % MapDataWide-1)/2 ;
	}

	public int GetMapIdY(int map_id)
	{
		return	( Mathf.FloorToInt( map_id / MapDataWide ) - 1)/2 ;
	}

	public int GetMapSizeX()
	{
		return	MapSizeX;
	}

	public int GetMapSizeY()
	{
		return	MapSizeY;
	}
}
