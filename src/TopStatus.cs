/*
 * Drives the top status panel each frame: View, called from UI.ViewAnime, eases the shown money
 * and AP toward the saved values, slides the money bar in and out, animates the battle enemy badge
 * and refreshes the item icon. UI forwards clicks through the Check methods, which arm a
 * ClickCheck with BtnOn and then read OnCheck. LoveYesNoView opens the love purchase dialog and
 * caches the girl slot that SetPrice later reads. GetItem starts an icon animation that CheckItem
 * advances one tick per call and that ends by resetting the shown treasure id.
 */
using UnityEngine;

public class TopStatus : MonoBehaviour {

	public TextMesh Money;
	public TextMesh AP;
	public Transform APBar;
	public Transform MoneyBar;
	public ClickCheck Menu;
	public Transform EnemyNum;
	public Renderer	EnemyNumR;
	public TextMesh	EnemyNumText;
	public TextMesh	EnemyMesText;
	public ClickCheck Item;
	public Renderer ItemR;
	public Renderer ItemR2;
	public Renderer ItemBaseR;
	public ClickCheck Love;
	public Renderer LoveR;
	public Collider LoveC;
	public TextMesh LoveNum;
	public TextMesh LovePrice;
	public Renderer LoveBuyBaseR;
	public Collider LoveBuyBaseC;
	public Renderer LoveBuyNameR;
	public Renderer LoveBuyYesR;
	public Collider LoveBuyYesC;
	public ClickCheck LoveBuyYes;
	public Renderer LoveBuyNoR;
	public Collider LoveBuyNoC;
	public ClickCheck LoveBuyNo;

	public TalkEvent TalkEvent;

	public Tex Tex;

	public World World;

	public Battle Battle;

	/// <summary>
	/// Shown money, chasing Save.data.money in View; money_up and money_down lock the direction for
	/// one run, so an overshoot snaps back through money_fix instead of reversing.
	/// </summary>
	int view_money;
	int view_money_add = 1;
	int money_view_time = 0;
	bool money_fix;
	bool money_up;
	bool money_down;

	int view_ap;
	int view_ap_add = 1;
	bool ap_fix;
	bool ap_up;
	bool ap_down;

	int enemy_num;
	int enemy_time = 0;

	/// <summary>
	/// Item icon animation clock; -100 is idle, and CheckItem advances it only while it is above
	/// -82.
	/// </summary>
	int get_anime = -100;
	/// <summary>
	/// Id whose DItemData columns SetItem reads each frame; ResetItem sets it to -3.
	/// </summary>
	int tresure_id = 0;
	int tresure_id_view = 0;
	bool battle_start = false;

	bool money_view = false;

	int love_anime = 0;

	int girls_slot;

	int item_num;
	int item_num_max;
	int item_view;

	// Use this for initialization
	void Start() {

		Tex.Set( LoveBuyNoR, 1, false, 160,56, 2);
		Tex.Set( LoveBuyNameR, 35, false, 256,256f/6f, 4*3 );
		// The purchase dialog starts hidden once its textures are set.
		LoveYesNoView( false );
	}
   
	public void View() {

		// The love count and its button show only when a character is selected, the turn and move
		// have ended and no battle event runs; the count is column 0 of that girl's girls_data
		// row.
		if( World.GetCharaId() != -1 && World.CheckTurnEnd() && World.CheckMoveEnd() && !TalkEvent.BattleEventNow() ) {
			int i = World.GetGirlsType( true );
			int num = (int)Save.data.girls_data[ i * Save.data.girls_data_wide ];

			LoveR.enabled = true;
			LoveC.enabled = true;
			LoveNum.text = num.ToString();
			if( love_anime > 0 ) {
				love_anime-=10;
			}
		} else {
			LoveR.enabled = false;
			LoveC.enabled = false;
			LoveNum.text = "";
		}

		// money 
		if( TalkEvent.BattleEventNow() ) {
			// battle event
		} else if( view_money < Save.data.money && !money_down ) {
			// The factor grows 1.5x per frame, but integer division by 10 keeps the step at 0
			// until the factor reaches 10: 2, 3, 5, 8 give step 0, then 12 gives 1, 18 gives 1, 27
			// gives 2, 41 gives 4, so counting starts slowly and accelerates.
			view_money_add = Mathf.CeilToInt( view_money_add * 1.5f );
			view_money += Mathf.CeilToInt( view_money_add / 10 );
			money_up = true;
			money_view_time = 100;
		} else if( view_money > Save.data.money && !money_up ) {
			view_money_add = Mathf.CeilToInt( view_money_add * 1.5f );
			view_money -= Mathf.CeilToInt( view_money_add / 10 );
			money_down = true;
			money_view_time = 100;
		} else if( money_down || money_up ) {
			money_fix = true;
			view_money_add = 1;
			money_view_time = 100;
		}
		// money fix
		if( money_fix ) {
			view_money = Save.data.money;
			money_fix = false;
			money_up = false;
			money_down = false;
			money_view_time = 100;
		}
		Money.text = view_money.ToString();

		// AP
		if( view_ap < Save.data.player_ap && !ap_down ) {
			// The AP factor grows by 1 per frame, so the step is 0 for the first eight frames, 1
			// for factors 10 to 19, 2 for 20 to 29, and so on.
			view_ap_add++;
			view_ap += Mathf.CeilToInt( view_ap_add / 10 );
			ap_up = true;
		} else if( view_ap > Save.data.player_ap && !ap_up ) {
			view_ap_add++;
			view_ap -= Mathf.CeilToInt( view_ap_add / 10);
			ap_down = true;
		} else if( ap_down || ap_up) {
			ap_fix = true;
			view_ap_add = 1;
		}
		// AP fix
		if( ap_fix ) {
			view_ap = Save.data.player_ap;
			ap_fix = false;
			ap_up = false;
			ap_down = false;
		}
		AP.text = view_ap.ToString();

		// AP Bar
		float rate = 1f * view_ap / Save.data.player_apmax;
		rate = rate > 1 ? 1 : rate;
		APBar.transform.localPosition = new Vector3( ( 1 - rate ) * -0.699f,0,0 );
		APBar.transform.localScale = new Vector3( rate, 1, 1 );

		// money bar
		if( money_view_time == 0 ) {
			MoneyBar.transform.localPosition = new Vector3( -0.28f, 5, 0);
		} else {
			MoneyBar.transform.localPosition = new Vector3( -0.28f, -0.34f + 0.3f * ((money_view_time < 10) ? (10 - money_view_time) / 10f : 0 ), 0.3f );
			if( !money_view ) {
				money_view_time--;
			}
		}

		battle_start = SetEnemyAnime();

		SetItem();

    }

    public void ViewAll( bool view ) {
    	transform.localPosition = new Vector3( -1.34f, view ? 4.26f : 10, -3 );
    }

    /// <summary>
    /// Entering sets the timer to 10, and View does not decrement it while this mode is on; leaving
    /// lets it count down from 10, so the bar slides out over 10 View calls.
    /// </summary>
    public void ManeyViewMode( bool on ) {
    	money_view = on;
    	if( on ) {
			money_view_time = 10;
		}
	}	

    public void SetViewMoney() {
    	view_money = Save.data.money;
    }

    public bool BattleStart() {
    	return battle_start;
    }

    // love
	public bool CheckLove() {
		Love.BtnOn( 0, -1 );
		return Love.OnCheck();
	}

	/// <summary>
	/// A non-positive add only sets the short 10 animation; a positive one goes through
	/// Cal.data.SetGirlLove and sets 100, which View decays by 10 per call.
	/// </summary>
	public void AddLove( int add ) {
		if( add <= 0 )  {
			love_anime = 10;
		} else {
			Cal.data.SetGirlLove( add );
			love_anime = 100;
		}
	}

	public bool CheckLoveYes() {
		bool btnon = false;
		if( LoveBuyYesR.enabled ) {
			LoveBuyYes.BtnOn( 0, -1 );
			btnon = LoveBuyYes.OnCheck();
		}
		return btnon;
	}

	public bool CheckLoveNo() {
		bool btnon = false;
		if( LoveBuyNoR.enabled ) {
			LoveBuyNo.BtnOn( 0, -1 );
			btnon = LoveBuyNo.OnCheck();
		}
		return btnon;
	}

	/// <summary>
	/// Toggles every renderer and collider of the dialog together; opening caches the current girl
	/// slot and fills in the price, while closing clears the price.
	/// </summary>
	public void LoveYesNoView( bool view ) {
		LoveBuyYesR.enabled = view; 
		LoveBuyYesC.enabled = view;
		LoveBuyNoR.enabled = view;  
		LoveBuyNoC.enabled = view; 
		LoveBuyBaseR.enabled = view; 
		LoveBuyBaseC.enabled = view;
		LoveBuyNameR.enabled = view;
		if( view ) {
			girls_slot = World.GetGirlsType( true );
			SetPrice();
		} else {
			LovePrice.text = "";
		}
	}

	public void SetPrice() {
		int num = (int)Save.data.girls_data[ girls_slot * Save.data.girls_data_wide ];
		LovePrice.text = Cal.data.GetValue( num ) + " G";
	}


    // menu

	public bool CheckMenu() {
		Menu.BtnOn( 2, -1 );
		return Menu.OnCheck();
    }

	// item
	
	public bool CheckItem() {
		// Each call moves the clock down by one. From 23 to 1 it cycles frames 3 to 10, changing
		// every two ticks. At 0 it clears the overlay, from -1 to -71 it waits, and at -72 it
		// resets the treasure id. From -73 to -82 it cycles frames 17 down to 13, then stops.
		if( get_anime > -82) {
			get_anime--;
			if( get_anime < -72 ) {
				Item.BtnOnView( 13 + ( Mathf.FloorToInt( (get_anime + 82) / 2f) % 5 ) );
			} else if( get_anime == -72 ) {
				ResetItem();
			} else if( get_anime == 0 ) {
				Item.BtnOnView( -1 );
			} else if( get_anime > 0 ) {
				Item.BtnOnView( 3 + ( Mathf.FloorToInt( (get_anime) / 2f) % 8 ) );
			}
		}
		Item.BtnOn( 1, -1 );
		return Item.OnCheck();
	}

	public void GetItem( int id ) {
		get_anime = 24;
		tresure_id = id;
		Item.BtnOnView( 3 );
	}

	public void ResetItem() {
		tresure_id = -3;
	}

	/// <summary>
	/// Columns 0 and 1 of the treasure's DItemData choose the icon. In battle all icon renderers
	/// hide. A zero in column 0 shows tile 55 of the 64 sheet, a view value of 10 or more shows
	/// tile view - 10 of that sheet, and smaller values use the 128 sheet.
	/// </summary>
	public void SetItem() {
		item_num = Save.data.GetDItemData( tresure_id, 0 );
		item_view = Save.data.GetDItemData( tresure_id, 1 );
		item_num_max = Save.data.GetDItemData( tresure_id, 2 );
		tresure_id_view = item_view;

		if( TalkEvent.BattleEventNow() || Battle.CheckBattle() ) {
			ItemR.enabled = false;
			ItemR2.enabled = false;
			ItemBaseR.enabled = false;
		} else if( item_num == 0 ) {
			ItemR.enabled = false;
			ItemR2.enabled = true;
			ItemBaseR.enabled = true;
			Tex.Set( ItemR2, 55, true, 64f, 64f, 8);
		} else if( tresure_id_view >= 10 ) {
			ItemR.enabled = false;
			ItemR2.enabled = true;
			ItemBaseR.enabled = true;
			Tex.Set( ItemR2, tresure_id_view - 10, true, 64f, 64f, 8);
		} else {
			ItemR.enabled = true;
			ItemR2.enabled = false;
			ItemBaseR.enabled = true;
			Tex.Set( ItemR, tresure_id_view, true, 128f, 128f, 12);
		}
	}

	// battle 	

	public void EnemyNumView( bool view ) {
		EnemyNumR.enabled = view;
		EnemyMesText.text = view ? "BATTLE" : "";
		EnemyNumText.text = view ? enemy_num.ToString() : "";
		if( view ) {
			EnemyNum.localPosition = new Vector3( 1.17f, 1, -2.47f );
			EnemyNum.localScale = new Vector3( 6, 6, 1 );
			enemy_time = 20;
		}
	}

	/// <summary>
	/// After the hold, each call moves position and scale halfway to the docked values, returning
	/// true until within 0.1; the start gap of about 3.37 closes in six halvings, to about 0.053.
	/// </summary>
	bool SetEnemyAnime() {
		Vector3 controlPos = new Vector3( -1.26f, 3.34f, -2.47f );
		Vector3 controlScale = new Vector3( 3, 3, 1 );

		if( enemy_time != 0 ) {
			enemy_time--;
		} else {
			EnemyNum.localPosition = ( EnemyNum.localPosition + controlPos ) / 2f;
			EnemyNum.localScale = ( EnemyNum.localScale + controlScale ) / 2f;
		}
		return (EnemyNum.localPosition - controlPos).magnitude > 0.1f;
	}

	public void SetEnemyNum( int num ) {
		enemy_num = num;
	}
}
