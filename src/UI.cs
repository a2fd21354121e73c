/*
 * Sits between game logic and the individual UI components. Callers drive it each frame through
 * CheckAction, which polls buttons and returns an action string, and through ViewAnime, which
 * advances every panel's animation. Most methods forward straight to one component. The extra
 * logic lives in the love purchase flow, the talk mode layouts, the pickup handlers that update
 * save data and start TopStatus's item animation, the gacha draw loop and back key release
 * detection.
 */
using UnityEngine;
using System.Collections;

public class UI : MonoBehaviour {

	public Control		Control;
	public HPBar		HPBar;
	public Status 		Status;
	public MiniMap 		MiniMap;
	public Compass 		Compass;
	public TopStatus 	TopStatus;
	public Damage 		Damage;
	public Message 		Message;
	public MapBack 		MapBack;
	public MapFront 	MapFront;
	public Girl 		UIGirl;
	public Girl 		UIGirl2;
	public Girl 		EnemyGirl;
	public Chara2D 		Chara2D;
	public ItemList		ItemList;
	public World		World; 
	public Menu			Menu;
	public DungeonMake	DungeonMake;
	public SkillYesNo	SkillYesNo;

	public Renderer LoadingBlack;
	public Renderer LoadingBlack2;
	public Picture Picture;
	public Gacya Gacya;

	/// <summary>
	/// Button read by the last CheckAction; GetMainBtn clears it after one match and keeps it in
	/// main_btn_pre.
	/// </summary>
	string main_btn="";
	string main_btn_pre="";
	/// <summary>
	/// Result of SkillYesNo.CheckSkill; "none" means no answer this frame.
	/// </summary>
	string SkillActive="";
	int talk_mode_now=-1;
	int check_time;
	
	bool present_ok;

	int talk_mode;
	int talk_chara;
	int talk_face;
	
	int compass_talk = 3;
	
	/// <summary>
	/// True for talk modes 1 to 3; it decides whether TalkTarget and SetPosAnime use the map
	/// figures or Chara2D.
	/// </summary>
	bool map_use = false;
	
	// key
	bool BackKey = false;

	/// <summary>
	/// Order matters: later checks overwrite ActionEvent, so a love result replaces a skill answer
	/// from the same call. A positive Save.data.stone_over reopens the item list on every call
	/// until it drops to zero.
	/// </summary>
	public string CheckAction() {		
		// control
		main_btn = Control.CheckBtn();
		
		// action
		string ActionEvent = "";

			// menu
			if( CheckMenu() ) {
				MenuView( true );
			}
			
			// itembox
			if( CheckItemBox() ) {
				ItemList.View( true );
			}

			// pstn
			if( Save.data.stone_over > 0 ) {
				ItemList.View( true );
			}
			
			// SkillYesNo
			SkillActive = SkillYesNo.CheckSkill();
			if( Status.CheckSkillOn() ) {
				SkillYesNo.View( true );
			}
			// Any skill answer other than "none" is returned as the action; "no" also closes the
			// dialog, while "yes" leaves it open here.
			if( SkillActive != "none" ) {
				ActionEvent = SkillActive;
			}
			if( SkillActive == "yes" ) {
			} else if( SkillActive == "no" ) {
				SkillYesNo.View( false );
			}

		// back
		if( BackBtnCheck() ) {
			Menu.View( true );
			MoneyView( true );
		}

		// love
		if( TopStatus.CheckLove() ) {
			TopStatus.LoveYesNoView( true );

		}
		// The love count is column 0 of the girl's girls_data row. If its price fits in the money,
		// the love rises and the money is deducted. The level cap is then recomputed and the level
		// set to it, and a quick save is flagged. Otherwise AddLove(0) plays the short animation.
		if( TopStatus.CheckLoveYes() ) {
			int girls_slot = World.GetGirlsType( true );
			int love = (int)Save.data.girls_data[ girls_slot * Save.data.girls_data_wide ];
			if( Cal.data.GetValue( love ) <= Save.data.money ) {
				TopStatus.AddLove( 1 );
				Save.data.money -= Cal.data.GetValue( love );
				Save.data.player_lvmax = Cal.data.GetLVMax();
				Save.data.player_lv = Save.data.player_lvmax;
				Save.data.QuickDataSave = 1;
				present_ok = true;
				TopStatus.SetPrice();
			} else {
				TopStatus.AddLove( 0 );
			}
		}
		// Closing yields "LoveUp" if anything was bought since the last close. Otherwise, with a
		// level cap of 15 or more, there is a 50% chance of an episode. At 20 or more, half of
		// those become LoveEpisode2, so each episode has a 25% chance. Below 20 it is always
		// LoveEpisode1.
		if( TopStatus.CheckLoveNo() ) {
			TopStatus.LoveYesNoView( false );
			if( present_ok ) {
				ActionEvent = "LoveUp";
			} else if( Cal.data.GetLVMax() >= 15 ) {
				int i = Random.Range( 0, 100 );
				if( i >= 50) {
					i = Random.Range( 0, 100 );
					if( Cal.data.GetLVMax() >= 20  && i < 50) {
						ActionEvent = "LoveEpisode2";
					} else {
						ActionEvent = "LoveEpisode1";
					}
				}
			}
			present_ok = false;
		}
		return ActionEvent;
	}
	
	public bool SkillYesNoActive() {
		return( SkillActive != "none" );
	}

	// menu
	public void MenuView( bool view) {
		Menu.View( view );
		MoneyView( view );
	}

	public void SetMenu( int id ) {
		Menu.ChangeView( id );
	}

	public int GetEpisodeId() {
		return Menu.GetEpisodeId();
	}
	
	/// <summary>
	/// In menu mode the menu button resets the menu to page 0, hides it and the money and restores
	/// the town characters; page turning is polled on every call.
	/// </summary>
	public void CheckActionMenuMode() {
		if( CheckMenu() ) {
			SetMenu ( 0 );
			Menu.View( false );
			MoneyView( false );
			World.SetTownChara();
		}
		Menu.CheckNextPage();
	}

	/// <summary>
	/// Returns true only when the item list message is up and its buy button was pressed.
	/// </summary>
	public bool CheckActionListMode() {
		bool select = false;

		if( CheckMenu() ) {
			Menu.View( true );
			MoneyView( true );
		}
		
		if( ItemList.CheckViewMes() && ItemList.CheckBuyBtn() ) {
			select = true;
		}
		return select;
	}

	public int GetTargetItemList() {
		return ItemList.GetTargetId();
	}

	public void ResetTargetItemList() {
		ItemList.ResetTargetId();
		ItemList.ItemViewSet( true );
	}

	public void ItemListReview() {
		ItemList.MesView( false );
		ItemList.ItemViewSet( false );
	}

	public void ItemListViewOff() {
		ItemList.View( false );
	}

	public bool GetActionNow( string action ) {
		return Control.GetPreAction() == action;
	}

	// tapbtn
	public bool GetTapNow( string action ) {
		return ( Control.GetTapNow() == action );
	}

	/// <summary>
	/// Returns true once per press: a match clears main_btn and records it in main_btn_pre for
	/// CheckPreMainBtn.
	/// </summary>
	public bool GetMainBtn( string action ) {
		string btn = main_btn;
		if( main_btn == action ) {
			main_btn_pre = action;
			main_btn= "";
		}
		return ( btn == action );
	}
	
	/// <summary>
	/// Clears both button states, then reruns CheckAction to read fresh input; the rerun also
	/// performs all of CheckAction's side effects, and its returned action is dropped.
	/// </summary>
	public void ResetBtn() {
		main_btn_pre = "none";
		main_btn = "none";
		CheckAction();
	}

	public bool CheckPreMainBtn( string action ) {
		return  main_btn_pre == action;
	}

	public void TopStatusView( bool view ) {

		TopStatus.ViewAll( view );

	}

	public void MoneyView( bool view ) {
		TopStatus.ManeyViewMode( view );
	}

	public void ForceSetMoneyView() {
		TopStatus.SetViewMoney();
	}

	// skillyesmomo
	public void SkillYesNoView( bool view ) {
		SkillYesNo.View( view );
	}

	// status view
	public void StatusView( bool view ) {
		Status.SetView( view );
	}
	
	public void StatusTownView( bool view ) {
		Status.SetTownView( view );
	}
	
	
	// hpbar
	public void SetHpBar( bool view, int num, int max, int lv ){
		HPBar.View( view );
		if( view ) {
			HPBar.SetGage( num, max, lv );			
		} else {
			HPBar.SetGage( 0, 0, 0);			
		}	
	}
	
	// damage
	public void SetDamage( int num ) {
		Damage.ViewOn( num );
	}

	public bool CheckDamageAnime() {
		return Damage.CheckAnime();
	}

	/// <summary>
	/// Meant to be called once per frame, since TopStatus.View's counters and money bar timer
	/// advance by one step per call.
	/// </summary>
	public void ViewAnime() {
		HPBar.Anime();
		Status.View();		
		MiniMap.View();
		TopStatus.View();
		Damage.ViewAnime();
		MapFront.Fade();
	}
	
	public void SetVer( string data) {
		MapFront.SetVer( data );
	}
	
	public void FadeStart( int num, int num2 ) {
		MapFront.SetTex( num, num2 );
		MapFront.FadeStart();
	}
	
	public void FukidashiView( bool view ) {
		Compass.FukidashiView( view );
		Debug.Log( "fukidashi" + view );			
	}
	
	public void MenuMake( int y ) {
		Menu.Make( y );
	}
	
	public void MiniMapMake( int x, int y ) {
		MiniMap.Make( x ,y );
	}

	public void MiniMapView( bool view ) {
		MiniMap.SetView( view );
	}
	
	public void SetCompass( float dir, bool active, bool next, int event_level ) {
		Compass.SetDir( dir, active, next, event_level );
	}
	
	public bool CheckHPZero() {
		return HPBar.CheckHPZero();
	}
	
	//mapback
	public void MapBackView( bool view ) {
		MapBack.View( view );
	}
	
	public void MapBackTex( int num ) {
		MapBack.SetTex( num );
	}
	
	//mes
	public void MesView( bool view ) {
		// Opening applies the stored talk_mode layout; closing resets both girls, hides Chara2D
		// and parks the compass at x -10 in town or 0 elsewhere.
		Message.View( view );
		if( view ) {
			TalkMode();
		} else {
			UIGirl.SetPosX( 0 );
			UIGirl.SetScale( 0 );
			UIGirl2.SetPosX( 0 );
			UIGirl2.SetScale( 0 );
			Chara2D.View( false );
			Compass.SetPosXY(World.GetFieldMode("Town") ? -10 : 0,0);
			Compass.SetScale( 0 );
			Compass.SetRotXY( 0,0);
		}

	}

	/// <summary>
	/// Mode 0 shows the Chara2D portrait with the map back. Modes 1 and 2 centre the compass after
	/// Reset2 and differ only in whether the map back shows. Mode 3 hides the map back and moves
	/// the compass to x -10 without a reset. Any other value only updates talk_mode_now.
	/// </summary>
	public void TalkMode() {
		if( talk_mode == 0 ) {
			map_use = false;
			
			UIGirl.SetPosX( -1 );
			
			UIGirl2.SetPosX( -1 );
			
			Chara2D.View( true );
			Chara2D.SetChara( talk_chara );
			Chara2D.SetFace( talk_face );

			Compass.SetScale( -0.1f );
			Compass.SetRotXY( -10, 0 );
			MapBackView( true );
		} else if( talk_mode == 1 ) {
			map_use = true;
			
			UIGirl.SetPosX( 0 );
			UIGirl.SetScale( 0 );
			
			UIGirl2.SetPosX( 0 );
			UIGirl2.SetScale( 0 );
			
			Chara2D.View( false );
			
			Compass.Reset2();
			Compass.SetPosXY( 0, 0 );
			Compass.SetScale( 0 );
			Compass.SetRotXY( 0, 0 );
			MapBackView( true );
		} else if( talk_mode == 2 ) {
			map_use = true;
			
			UIGirl.SetPosX( 0 );
			UIGirl.SetScale( 0 );
			
			UIGirl2.SetPosX( 0 );
			UIGirl2.SetScale( 0 );
			
			Chara2D.View( false );
			
			Compass.Reset2();
			Compass.SetPosXY( 0, 0 );
			Compass.SetScale( 0 );
			Compass.SetRotXY( 0, 0 );
			MapBackView( false );
		} else if( talk_mode == 3 ) {
			map_use = true;

			UIGirl.SetPosX( 0 );
			UIGirl.SetScale( 0 );

			UIGirl2.SetPosX( 0 );
			UIGirl2.SetScale( 0 );

			Chara2D.View( false );

			MapBackView( false );
			Compass.SetPosXY( -10, 0 );
			Debug.Log( "compass off" );
		}
		
		talk_mode_now = talk_mode;
		
	}
	
	/// <summary>
	/// Speaker 0 is UIGirl when the map is in use and Chara2D otherwise; 1 is the compass, 2
	/// UIGirl2 and 3 EnemyGirl, and any other number leaves the target unchanged.
	/// </summary>
	public void TalkTarget( int num ) {
		if( num == 0 && CheckMapUse() ) {
			Message.SetMesTarget( UIGirl.GetPosX() );
		} else if( num == 0 && !CheckMapUse() ) {
			Message.SetMesTarget( Chara2D.GetPosX() );
		} else if( num == 1 ) {
			Message.SetMesTarget( Compass.GetPosX() );
		} else if( num == 2 ) {
			Message.SetMesTarget( UIGirl2.GetPosX() );
		} else if( num == 3 ) {
			Message.SetMesTarget( EnemyGirl.GetPosX() );
		}	
		
	}
	
	public void TalkAnime() {
		Chara2D.Anime();
		Compass.SetTalkAnime( compass_talk );
	}
	
	/// <summary>
	/// Only when the map is not in use does the compass follow Chara2D's target position.
	/// </summary>
	public void SetPosAnime() {
		if( !CheckMapUse() ){
			Compass.SetPosVec( Chara2D.GetTargetPos() );
		}
	}
	
	public bool CheckMapUse() {
		return map_use;
	}
	
	public void CompassReset () {
		Compass.Reset();
	}
	
	public void SetTalkMode( int mode ) {
		talk_mode = mode;
	}

	/// <summary>
	/// Applies the current talk_mode at once, so SetTalkMode has to come first for a new layout; a
	/// chara_act of 1 or more also starts a jump.
	/// </summary>
	public void Chara2DSet( int chara_pose, int chara_face, int chara_act, int cmps_act ) {
		talk_chara = chara_pose;
		talk_face = chara_face;	
		if( chara_act >= 1 ) {
			Chara2D.JumpStart( chara_act );
		}
		compass_talk = cmps_act;
		TalkMode();
		Compass.AnimeStart();
	
	}
	
	public bool CheckMes() {
		return Message.CheckBtn();
	}
	
	public void SetMes( int num ) {
		Message.SetMes( num );
	}
	
	/// <summary>
	/// With no balloon action, showing sets "wall" in town, or "battle" with the level on the HP
	/// bar elsewhere. An action whose last four characters are "none" clears the button. Any other
	/// action becomes the button itself.
	/// </summary>
	public void SetPreBattleView( bool view, int lv ) {
		string action = World.GetFukidashiAction();
		if( action == "none" ) {
			if( view ) {
				if( World.GetFieldMode("Town") ) {
					Control.SetActionBtn("wall");
					HPBar.SetPreBattleView( false, 0 );
				} else {
					Control.SetActionBtn("battle");
					HPBar.SetPreBattleView( true, lv );							
				}
			} else {
				Control.SetActionBtn("none");
				HPBar.SetPreBattleView( false, 0 );								
			}
		} else if( action.Substring( action.Length - 4, 4 ) == "none" ) {
			Control.SetActionBtn("none");
			HPBar.SetPreBattleView( false, 0 );
		} else {
			Control.SetActionBtn( World.GetFukidashiAction() );
			HPBar.SetPreBattleView( false, 0 );
		}

	}
	
	public void ResetActionBtn() {
		Control.SetActionBtn( World.GetFukidashiAction() );
	}

	// menu mode
	bool CheckMenu () {
		return TopStatus.CheckMenu();
    }

	public bool CheckMenuMode() {
		return Menu.CheckMenu();
	}

	public void CheckMenuId() {
		Menu.CheckBtn();
	}

	public int GetMenuId() {
		return Menu.GetBtnId();
	}

	public int GetMenuIdData() {
		return Mathf.CeilToInt( Menu.GetMenuIdData() / 10 );
	}

	public void YesNoViewOn( int target_id ) {
		Menu.YesNoView( true, target_id );
	}

	/// <summary>
	/// Closing the yes/no box also hides the tower treasure panel.
	/// </summary>
	public void YesNoViewOff() {
		Menu.YesNoView( false, 0 );
		TowerDataViewOff();
	}

	public void TowerDataViewOn( int target_id ) {
		Menu.TowerTresureView( true );
	}

	public void TowerDataViewOff() {
		Menu.TowerTresureView( false );
	}

	public bool CheckYesNoView() {
		return Menu.CheckYesNoView();
	}

	public void SetTowerIn() {
		YesNoViewOn( 1 );
		TowerDataViewOn( 0 );
	}

    // item Box
	bool CheckItemBox() {
		return TopStatus.CheckItem();
	}
	
	/// <summary>
	/// Each pickup plays a sound and starts TopStatus's item animation with an id that SetItem
	/// looks up in DItemData. Special pickups use fixed ids: 2 for the ball, 3 for the AP stone, -1
	/// for gold, -2 for meat, -4 for a picture and -5 minus zokusei for sell.
	/// </summary>
	public void GetItem( int id ) {
		TopStatus.GetItem( id );
		Save.data.SetDItemData( id, 1 );
		SE.data.Play(9);
	}

	public void GetIBall() {
		TopStatus.GetItem( 2 );
		Cal.data.StockMp();
		SE.data.Play(9);
	}

	/// <summary>
	/// Gold comes from Cal.data.GetBoxGold and a quick save is flagged; TopStatus.View then counts
	/// the display up.
	/// </summary>
	public void GetGold() {
		TopStatus.GetItem( -1 );
		Save.data.SetDItemData( 0, 1 );
		SE.data.Play(9);
		Save.data.money += Cal.data.GetBoxGold();
		Save.data.QuickDataSave = 1;
	}

	public void GetMeat() {
		TopStatus.GetItem( -2 );
		Cal.data.HealAp();
		SE.data.Play(7);
	}

	/// <summary>
	/// data must hold eight boxed ints in this order. The icon id is zokusei2 * 8 + zokusei1 + 4,
	/// e.g. zokusei1 2 and zokusei2 1 give 14.
	/// </summary>
	public void GetStone( ArrayList data, bool over ) {
		int zokusei1 = (int)data[0];
		int zokusei2 = (int)data[1];
		int level = (int)data[2];
		int rare = (int)data[3];
		int add_hp = (int)data[4];
		int add_atk = (int)data[5];
		int add_def = (int)data[6];
		int add_dex = (int)data[7];
		Save.data.SetDItemData( 0, 1 );
		Cal.data.SetStoneItemOne( zokusei1, zokusei2, level, rare, add_hp, add_atk, add_def, add_dex, over );
		Cal.data.CheckStoneAll();
		TopStatus.GetItem( zokusei2 * 8 + zokusei1 + 4 );
		SE.data.Play(9);
	}

	/// <summary>
	/// Marks the picture in its get_picture row, counts it and flags the picture save.
	/// </summary>
	public void GetPicture( int id ) {
		Save.data.get_picture[ id * Save.data.get_picture_wide ] = 1;
		Save.data.GetPictureSave = 1;
		Save.data.picture_now++;
		TopStatus.GetItem( -4 );
		SE.data.Play(9);
	}

	public void GetSellZokusei( int zokusei, int add ) {
		Cal.data.AddSellZokuseiDiret( zokusei, add);
		TopStatus.GetItem( -5 - zokusei );
		SE.data.Play(9);
	}

	public void GetStoneAP() {
		Save.data.SetDItemData( 0, 1 );
		Cal.data.SetStoneAPOne();
		TopStatus.GetItem( 3 );
		SE.data.Play(9);
	}

	// battle
	public void BattleView( bool view, int num ) {
		TopStatus.SetEnemyNum( num );
		TopStatus.EnemyNumView( view );
	}

	public bool BattleStart() {
		return TopStatus.BattleStart();
	}

    // gameover
	public void GameOverView( bool view ) {
		MapFront.SetTittle( 1 );
		MapFront.ViewTittle( view );
	}

	public void AnimeGameOver( float rate ) {
		MapFront.AnimeTittle( rate );
	}

	public bool CheckGameOver() {
		return MapFront.CheckView();
	}
	
	public void SetTresureData( ArrayList data, int wide ) {
		Menu.SetTowerData( data, wide, DungeonMake.GetTypeData(), DungeonMake.GetTypeWideData() );
	}
	
	public ArrayList GetTresureDataNowChara() {
		return Menu.GetTresureDataNowChara();
	}
	
	//start
	public void SetLoadingBlack( bool view ) {
		LoadingBlack.enabled = view;
	}
	
	public void SetLoadingBlackStart( bool view ) {
		LoadingBlack2.enabled = view;
	}

	public void MakePicture( int size_x, int size_y, ArrayList Data, int Wide ) {
		Picture.Make( size_x, size_y, Data, Wide );
	}

	public void PictureView( bool view, int target_id ) {
		Picture.View( view, target_id );
	}
	
	public string CheckPicture() {
		return Picture.CheckBtn();
	}
	
	public bool CheckPictureMode() {
		return Picture.CheckActive();
	}
	
	public void GacyaView( bool view ) {
		Gacya.View( view );
	}
	
	public bool CheckGacyaMode() {
		return Gacya.Active();
	}
	
	public string CheckGacyaBtn() {
		return Gacya.CheckBtn();
	}
	
	public void SetPage( int add ) {
		Gacya.SetPage( add );
	}
	
	/// <summary>
	/// If the purchase check passes, one draw runs for each page count. A day value of 6 is
	/// replaced by a random 0 to 5, and the day maps through days_change before StoneGacya, e.g. 2
	/// gives 4. UseSellZokusei runs once after all draws.
	/// </summary>
	public bool StartGacya() {
	
		int days = 0;
		int[] days_change = new int[6]{ 0, 1, 4, 8, 2, 9 };
		
		bool ok = Gacya.CheckBuy();
		
		if( ok ) {
			for( int p = 0; p < Gacya.GetPage(); p++ ) {
				days = Gacya.GetDays();
				days = ( days == 6 ) ? UnityEngine.Random.Range( 0, 6 ) : days;
				Cal.data.StoneGacya( days_change[ days ] );
			}
			Gacya.UseSellZokusei();
		}
		
		return ok;
		
	}

	//#### key
	public bool BackBtnCheck() {
		// Fires on release, not on press: holding a back key sets BackKey, and the first call
		// after release returns true once. Android also accepts Menu and Home.
		bool result = false;
		if( Application.platform == RuntimePlatform.Android ) {
			if( Input.GetKey (KeyCode.Menu) || Input.GetKey (KeyCode.Escape) || Input.GetKey (KeyCode.Home) ) {
				BackKey = true;
			} else if( BackKey ) {
				result = true;
				BackKey = false;
			}
		} else {
			if( Input.GetKey (KeyCode.Escape) ) {
				BackKey = true;
			} else if( BackKey ) {
				result = true;
				BackKey = false;			
			}
		}	
		return result;
	}

}
