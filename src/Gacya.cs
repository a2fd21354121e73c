/*
 * A Unity panel that shows a stored count from Save.data.sell_zokusei for one weekday-derived
 * index and lets the player pick a page, each page costing `use` units. View shows or hides every
 * part, picks the index, resets the page and refreshes the text through SetData. A caller polls
 * CheckBtn, moves the page with SetPage, tests CheckBuy and then calls UseSellZokusei to subtract
 * the cost and flag a save.
 */
using UnityEngine;

public class Gacya : MonoBehaviour {
	public Renderer Base;

	public Renderer Back;
	public Collider BackC;

	public Renderer Tittle;
	public Renderer Name;
	public Renderer Item;

	public Renderer Yes;
	public Collider YesC;
	public ClickCheck YesBtn;

	public Renderer No;
	public Collider NoC;
	public ClickCheck NoBtn;

	public TextMesh Counter;
	public TextMesh Counter_after;
	public Renderer R;
	public Collider RC;
	public ClickCheck RBtn;
	public Renderer L;
	public Collider LC;
	public ClickCheck LBtn;

	public TextMesh Num;
	public Renderer Minus;

	public Tex Tex;

	private bool view_on;
	private int page = 1;
	private int use = 10;
	private int target_days = 5;
	private int page_max = 10;

	public void View(bool view) {
		view_on         = view;
		Base.enabled    = view;
		Back.enabled    = view;
		BackC.enabled   = view;
		Tittle.enabled  = view;
		Name.enabled    = view;
		Item.enabled    = view;
		Yes.enabled     = view;
		YesC.enabled    = view;
		No.enabled      = view;
		NoC.enabled     = view;
		R.enabled       = view;
		RC.enabled      = view;
		L.enabled       = view;
		LC.enabled      = view;
		Minus.enabled   = false;

		// Shifts the week value back by one step: 0 becomes 6, 3 becomes 2.
		target_days     = (Time.data.WeekTime() + 6) % 7;
		page            = 1;

		Tex.Set(Name, target_days, false, 255, 42.333333f, 12);
		Tex.Set(Item, target_days,  true,  64,        64,  8);
		Tex.Set(No, 1, false, 160, 56, 2);
		SetData();
	}

	private void SetData() {
		int sell = (int)Save.data.sell_zokusei[target_days];
		Counter.text        = view_on ? sell.ToString() :	string.Empty;
		// Shows the count left after spending page * use, so 25 with page 3 shows -5 and Minus
		// appears.
		Counter_after.text  = view_on ? (sell - page * use).ToString() : string.Empty;
		Minus.enabled       = view_on && sell - page * use < 0;
		Num.text            = view_on ? page.ToString() :	string.Empty;
	}

	public bool Active() {
		return Base.enabled;
	}

	public string CheckBtn() {
		string s = string.Empty;
		YesBtn.BtnOn(0,-1);
		NoBtn.BtnOn(0,-1);
		RBtn.BtnOn(0,-1);
		LBtn.BtnOn(0,-1);
		// Later checks overwrite earlier ones, so if several buttons report a press, the last one
		// wins.
		if(YesBtn.OnCheck()) s  = "yes";
		if(NoBtn.OnCheck())  s = "no";
		if(RBtn.OnCheck())   s = "right";
		if(LBtn.OnCheck())   s = "left";

		return s;
	}

	public void SetPage(int add) {
		page = page + add;
		int sell = (int)Save.data.sell_zokusei[target_days];
		// Undoes a step whose cost would exceed the count, then clamps to 1..page_max; with 25
		// stored, going from page 2 to 3 (cost 30) stays on 2.
		if(sell - page * use < 0) page = page - add;
		if(page < 1)              page = 1;
		if(page > page_max)       page = page_max;
		SetData();
	}

	public int GetPage() {
		return page;
	}

	public int GetDays() {
		return target_days;
	}

	public void UseSellZokusei() {
		// Subtracts without checking the balance; CheckBuy reports whether the count covers page *
		// use.
		Save.data.sell_zokusei[target_days] = (int)Save.data.sell_zokusei[target_days] - page * use;
		Save.data.SellZokuseiSave = 1;
	}

	public bool CheckBuy() {
		int sell = (int)Save.data.sell_zokusei[target_days];
		return sell >= page * use;
	}
}
