/*
 * Reads three buttons each time CheckBtn is called and turns them into one action string. The main
 * button slides along y and the two side buttons along x. An action is reported while a slide is
 * held, or after release based on the zone where the drag ended. The side buttons run later and
 * overwrite action, so the left button wins, then the right one, then the main one.
 */
using UnityEngine;

//コントロールボタンのスクリプト
public class Control : MonoBehaviour {
	public ClickCheck MainBtn;
	public ClickCheck RightBtn;
	public ClickCheck LeftBtn;
	public Renderer MainBtnR;
	public Renderer RightBtnR;
	public Renderer LeftBtnR;
	public Tex Tex;
	private string check_pre = string.Empty;
	private string tap_btn = string.Empty;

	private void Awake() {
		// Side button textures are set once here; SetActionBtn sets the main one.
		Tex.Set(RightBtnR, 1, true, 240f, 80f, 2);
		Tex.Set(LeftBtnR, 2, true, 240f, 80f, 2);
	}

	//コントロールボタンチェックしてスライドを確認
	public string CheckBtn() {
		string action = string.Empty;
		tap_btn = string.Empty;
		// BtnOn must run first so that OnDrag and the zone flags show this frame's input.
		MainBtn.BtnOn(0, -1);
		RightBtn.BtnOn(0, -1);
		LeftBtn.BtnOn(0, -1);
		//ドラッグ中
		if (MainBtn.OnDrag()) {
			MainBtn.SetDragPosY(-4.24f, -3.74f);
			if (MainBtn.CheckUpper()) {
				action = "center_slide_upper";
			}
			else if (MainBtn.CheckUnder()) {
				action = "center_slide_under";
			}
			else {
				action = "center_on";
			}
			tap_btn = "center";
		}
		//上に滑らせたら
		else if (MainBtn.CheckUpper()) {
			action = string.Empty;
			MainBtn.BtnOnView(-1);
			MainBtn.DragReset();
		}
		//中に戻ったら
		else if (MainBtn.CheckCenter()) {
			action = "center_off";
			MainBtn.BtnOnView(-1);
			MainBtn.DragReset();
		}
		//下に下がったら
		else if (MainBtn.CheckUnder()) {
			action = string.Empty;
			MainBtn.BtnOnView(-1);
			MainBtn.DragReset();
		}
		else {
			MainBtn.BtnOnView(-1);
		}

		if (RightBtn.OnDrag()) {
			//ドラッグ中
			RightBtn.SetDragPosX(2.1f, 2.35f);
			if (RightBtn.CheckRight()) {
				action = "right_slide";
			}
			else {
				action = string.Empty;
			}
			tap_btn = "right";
		}

		//右に滑らせたら
		else if (RightBtn.CheckRight()) {
			action = string.Empty;
			RightBtn.BtnOnView(-1);
			RightBtn.DragReset();
		}
		//中に戻ったら
		else if (RightBtn.CheckCenter()) {
			action = "right";
			RightBtn.BtnOnView(-1);
			RightBtn.DragReset();
		}
		//反対に滑らせたら
		else if (RightBtn.CheckLeft()) {
			action = "right";
			RightBtn.BtnOnView(-1);
			RightBtn.DragReset();
		}
		else {
			RightBtn.BtnOnView(-1);
		}

		if (LeftBtn.OnDrag()) {
			//ドラッグ中
			LeftBtn.SetDragPosX(-2.35f, -2.1f);
			if (LeftBtn.CheckLeft()) {
				action = "left_slide";
			}
			else {
				action = string.Empty;
			}
			tap_btn = "left";
		}

		//左に滑らせたら
		else if (LeftBtn.CheckLeft()) {
			action = string.Empty;
			LeftBtn.BtnOnView(-1);
			LeftBtn.DragReset();
		}
		//中に戻ったら
		else if (LeftBtn.CheckCenter()) {
			action = "left";
			LeftBtn.BtnOnView(-1);
			LeftBtn.DragReset();
		}
		//反対に滑らせたら
		else if (LeftBtn.CheckRight()) {
			action = "left";
			LeftBtn.BtnOnView(-1);
			LeftBtn.DragReset();
		}
		else {
			LeftBtn.BtnOnView(-1);
		}

		// check_pre keeps the last action that was not empty, for GetPreAction.
		if (action != string.Empty) {
			check_pre = action;
		}

		return action;
	}

	public string GetPreAction() {
		return check_pre;
	}
	public string GetTapNow() {
		return tap_btn;
	}
	//メインボタンのテクスチャを変更
	public void SetActionBtn(string action) {
		// Any name not listed falls back to texture 0.
		int tex_id = 0;
		if (action == "battle") {
			tex_id = 3;
		}
		else if (action == "return_world") {
			tex_id = 4;
		}
		else if (action == "gate_down") {
			tex_id = 4;
		}
		else if (action == "gate_up") {
			tex_id = 4;
		}
		else if (action == "wall") {
			tex_id = 4;
		}
		else if (action == "girls_talk") {
			tex_id = 5;
		}
		else if (action == "search") {
			tex_id = 5;
		}
		else if (action == "end_wall") {
			tex_id = 4;
		}
		Tex.Set(MainBtnR, tex_id, true, 240f, 80f, 2);
	}
}
