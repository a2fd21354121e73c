/*
 * Turns a collider-backed object into a button that can be pressed, dragged along one axis and
 * released. A caller runs BtnOn every frame. On the mouse-down frame, if a raycast from the camera
 * named "UI Camera" hits this object, BtnOn records where the pointer and the object started. When
 * the button goes up, it marks the press as released. While a press is open, SetDragPosX or
 * SetDragPosY moves the object within limits and sorts its offset into a min, max or center zone,
 * which the Check methods then report. BtnOnView, View, Tex and SetColor change how the object
 * looks, starting from values saved in Start.
 */
using UnityEngine;

public class ClickCheck : MonoBehaviour {
	/// <summary>
	/// Gates every Check method: while false they all return false, whatever zone the drag ended
	/// in.
	/// </summary>
	public bool DrugBtn = false;
	/// <summary>
	/// Rest position and scale saved in Start; BtnOnView returns to them, and the drag zones are
	/// measured from btn_pos.
	/// </summary>
	private Vector3 btn_pos;
	private Vector3 btn_scale;
	/// <summary>
	/// Pointer world position at the moment of the press; the GetDrag methods measure from it, so
	/// their results mean something only after a press.
	/// </summary>
	private Vector3 drag_start_pos;
	/// <summary>
	/// Object local position at the press; drag moves add the pointer delta to it.
	/// </summary>
	private Vector3 scroll_start_pos;
	public GameObject UICamera;
	private Color defult_color;
	public bool cammera_on = false;
	public bool color_on = false;
	private bool drag_end_min = false;
	private bool drag_end_max = false;
	private bool drag_end_center = false;
	private bool on_once = false;
	private bool on_once_down = false;
	private bool on_down = false;
	private bool on_check = false;
	private float drag_speed = 0f;
	private Ray ray;
	/// <summary>
	/// Fractions of the distance from rest to each limit. An offset inside the in_renge fraction
	/// counts as center, one at or past the out_renge fraction counts as min or max, and the band
	/// between clears all three flags.
	/// </summary>
	private float in_renge = 0.4f;
	private float out_renge = 0.5f;
	// Use this for initialization
	void Start() {
		// UICamera is always replaced by a lookup by name here, so any value set before Start is
		// overwritten.
		btn_pos = transform.localPosition;
		btn_scale = transform.localScale;
		UICamera = GameObject.Find("UI Camera");
		if (color_on) {
			// Read only when color_on is set; SetColor adds to this base.
			defult_color = GetComponent<Renderer>().material.color;
		}
	}

	public bool OnCheck() {
		return on_check;
	}
	public bool OnCheckDownNow() {
		return on_down;
	}

	/// <summary>
	/// Reports true once per press: it clears on_once_down, so later calls return false until BtnOn
	/// sees a new press.
	/// </summary>
	public bool OnCheckDown() {
		bool r = on_once && on_once_down;
		on_once_down = false;
		return r;
	}

	public bool OnDrag() {
		return on_once;
	}

	public float TapPos() {
		return 0f;
	}

	//ドラッグリセット
	public void DragReset() {
		// Clears the press and the zone flags, so the Check methods return false until a new drag
		// sorts the offset again.
		on_check = true;
		on_once = false;
		on_check = false;
		drag_end_min = false;
		drag_end_max = false;
		drag_end_center = false;
	}
	//ドラッグが終了が確認
	public bool OnDrugEnd() {
		return Input.GetMouseButtonUp(0);
	}
	public void ClickEnd() {}

	//ドラッグ移動時の差を確認
	public float GetDragLength() {
		return (UICamera.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition) - drag_start_pos).magnitude;
	}

	//ドラッグ移動時の差を確認
	public float GetDragPosY() {
		return (UICamera.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition) - drag_start_pos).y;
	}

	//Y座標を確認
	public float GetPosY() {
		return UICamera.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition).y;
	}

	//X座標を確認
	public float GetPosX() {
		return UICamera.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition).x;
	}

	//ドラッグのY座標を制限上限下限を設定
	public void SetDragPosY(float min_y, float max_y) {
		// ary is the candidate y (start position plus pointer delta). Example with btn_pos.y = -4
		// and limits -4.24..-3.74: ary_min = 0.24 and ary_max = 0.26. Center is -4.096 < ary <
		// -3.896, min is ary <= -4.12, max is ary >= -3.87.
		float ary = GetDragPosY() + scroll_start_pos.y;
		float ary_max = max_y - btn_pos.y;
		float ary_min = btn_pos.y - min_y;
		if (ary >= min_y && ary <= max_y) {
			// Only y follows the pointer; x and z stay at the press position.
			transform.localPosition = new Vector3(0, GetDragPosY(), 0) + scroll_start_pos;
			if (ary > btn_pos.y - ary_min * in_renge && ary < btn_pos.y + ary_max * in_renge) {
				drag_end_min = false;
				drag_end_max = false;
				drag_end_center = true;
			}
			else if (ary <= btn_pos.y - ary_min * out_renge) {
				drag_end_min = true;
				drag_end_center = false;
			}
			else if (ary >= btn_pos.y + ary_max * out_renge) {
				drag_end_max = true;
				drag_end_center = false;
			}
			else {
				drag_end_min = false;
				drag_end_max = false;
				drag_end_center = false;
			}
		}
		else if (ary < min_y) {
			// Past a limit the object is pinned to it, and that end counts as reached.
			transform.localPosition = new Vector3(scroll_start_pos.x, min_y, scroll_start_pos.z);
			drag_end_min = true;
			drag_end_center = false;
		}
		else if (ary > max_y) {
			transform.localPosition = new Vector3(scroll_start_pos.x, max_y, scroll_start_pos.z);
			drag_end_max = true;
			drag_end_center = false;
		}
	}

	//ドラッグ時の差を確認
	public float GetDragPosX() {
		return (UICamera.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition) - drag_start_pos).x;
	}

	//ドラッグ時の差を確認
	public float GetDragPosXDirect() {
		return UICamera.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition).x;
	}

	//ドラッグのX座標を制限上限下限を設定
	public void SetDragPosX(float min_x, float max_x) {
		// Same zone logic as SetDragPosY, applied to x.
		float arx = GetDragPosX() + scroll_start_pos.x;
		float arx_max = max_x - btn_pos.x;
		float arx_min = btn_pos.x - min_x;
		if (arx >= min_x && arx <= max_x) {
			transform.localPosition = new Vector3(GetDragPosX(), 0, 0) + scroll_start_pos;
			if (arx > btn_pos.x - arx_min * in_renge && arx < btn_pos.x + arx_max * in_renge) {
				drag_end_min = false;
				drag_end_max = false;
				drag_end_center = true;
			}
			else if (arx <= btn_pos.x - arx_min * out_renge) {
				drag_end_min = true;
				drag_end_center = false;
			}
			else if (arx >= btn_pos.x + arx_max * out_renge) {
				drag_end_max = true;
				drag_end_center = false;
			}
			else {
				drag_end_min = false;
				drag_end_max = false;
				drag_end_center = false;
			}
		}
		else if (arx < min_x) {
			transform.localPosition = new Vector3(min_x, scroll_start_pos.y, scroll_start_pos.z);
			drag_end_min = true;
			drag_end_center = false;
		}
		else if (arx > max_x) {
			transform.localPosition = new Vector3(max_x, scroll_start_pos.y, scroll_start_pos.z);
			drag_end_max = true;
			drag_end_center = false;
		}
	}

	//中確認
	public bool CheckCenter() {
		// Center, min and max are shared by both axes: Right and Upper both read drag_end_max,
		// Left and Under both read drag_end_min, so the meaning depends on which SetDragPos method
		// last ran.
		if (drag_end_center && DrugBtn) {
			return true;
		}
		else {
			return false;
		}
	}

	//右確認
	public bool CheckRight() {
		if (drag_end_max && DrugBtn) {
			return true;
		}
		else {
			return false;
		}
	}

	//左確認
	public bool CheckLeft() {
		if (drag_end_min && DrugBtn) {
			return true;
		}
		else {
			return false;
		}
	}

	//上確認
	public bool CheckUpper() {
		if (drag_end_max && DrugBtn) {
			return true;
		}
		else {
			return false;
		}
	}

	//下確認
	public bool CheckUnder() {
		if (drag_end_min && DrugBtn) {
			return true;
		}
		else {
			return false;
		}
	}

	//指離したらボタンスケール変更
	public void BtnOn(int mode_on, int mode_off = -1) {
		// Runs on the call after a release (press open and released) and clears the press, so a
		// press lasts from the down frame until one call after the up frame.
		if (on_check && on_once) {
			on_once = false;
			on_check = false;
			on_once_down = false;
		}
		else {
			// Click is true only on the down frame over this object; !on_once stops a new press
			// from starting while one is open.
			if (Click() && !on_once) {
				BtnOnView(mode_on);
				on_once = true;
				on_once_down = true;
				on_down = true;
				drag_start_pos = UICamera.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
				scroll_start_pos = transform.localPosition;
				drag_speed = drag_speed * 0.5f;
			}
			// The release is taken from the global mouse-up event, wherever the pointer is at that
			// moment.
			if (Input.GetMouseButtonUp(0) && on_once && !on_check) {
				BtnOnView(mode_off);
				on_check = true;
				on_down = false;
			}
		}
	}

	//スケール、ポジション設定
	public void BtnOnView(int mode) {
		// Mode -1 restores the rest pose. Modes 0 to 18 add a fixed amount to the rest scale and
		// reset the position, and 11 and 18 also shift the position. Any other value leaves the
		// transform unchanged.
		if (mode == -1) {
			transform.localScale = btn_scale + new Vector3(0, 0, 0);
			transform.localPosition = btn_pos;
		}
		else if (mode == 0) {
			transform.localScale = btn_scale + new Vector3(0.5f, 0.5f, 0.0f);
			transform.localPosition = btn_pos;
		}

		if (mode == 1) {
			transform.localScale = btn_scale + new Vector3(1, 1, 0);
			transform.localPosition = btn_pos;
		}

		if (mode == 2) {
			transform.localScale = btn_scale + new Vector3(0.1f, 0.1f, 0);
			transform.localPosition = btn_pos;
		}

		if (mode == 3) {
			transform.localScale = btn_scale + new Vector3(1, 1, 1);
			transform.localPosition = btn_pos;
		}

		if (mode == 4) {
			transform.localScale = btn_scale + new Vector3(3.75f, 1, 1);
			transform.localPosition = btn_pos;
		}

		if (mode == 5) {
			transform.localScale = btn_scale + new Vector3(6.0f, 1, 1);
			transform.localPosition = btn_pos;
		}

		if (mode == 6) {
			transform.localScale = btn_scale + new Vector3(3.0f, 1, 1);
			transform.localPosition = btn_pos;
		}

		if (mode == 7) {
			transform.localScale = btn_scale + new Vector3(1, 1, 1);
			transform.localPosition = btn_pos;
		}

		if (mode == 8) {
			transform.localScale = btn_scale + new Vector3(1, 3.75f, 1);
			transform.localPosition = btn_pos;
		}

		if (mode == 9) {
			transform.localScale = btn_scale + new Vector3(1, 6.0f, 1);
			transform.localPosition = btn_pos;
		}

		if (mode == 10) {
			transform.localScale = btn_scale + new Vector3(1, 3.0f, 1);
			transform.localPosition = btn_pos;
		}

		if (mode == 11) {
			transform.localScale = btn_scale + new Vector3(0, 0, 0);
			transform.localPosition = btn_pos + new Vector3(-0.2f, 0f, 0f);
		}
		if (mode == 12) {
			transform.localScale = btn_scale + new Vector3(0.2f, 0.2f, 0);
			transform.localPosition = btn_pos;
		}
		if (mode == 13) {
			transform.localScale = btn_scale + new Vector3(1, 1, 1);
			transform.localPosition = btn_pos;
		}
		if (mode == 14) {
			transform.localScale = btn_scale + new Vector3(2, 2, 1);
			transform.localPosition = btn_pos;
		}
		if (mode == 15) {
			transform.localScale = btn_scale + new Vector3(3, 3, 1);
			transform.localPosition = btn_pos;
		}
		if (mode == 16) {
			transform.localScale = btn_scale + new Vector3(2, 2, 1);
			transform.localPosition = btn_pos;
		}
		if (mode == 17) {
			transform.localScale = btn_scale + new Vector3(1, 1, 1);
			transform.localPosition = btn_pos;
		}
		if (mode == 18) {
			transform.localScale = btn_scale + new Vector3(1, 1, 0);
			transform.localPosition = btn_pos + new Vector3(0f, 0f, -0.1f);
		}
	}
	//表示設定
	public void View(bool view) {
		// The collider is switched together with the renderer, so a hidden object also stops
		// receiving Click's raycast.
		GetComponent<Renderer>().enabled = view;
		GetComponent<Collider>().enabled = view;
	}

	//テクスチャ設定
	public void Tex(int num) {
		// Moves the texture's vertical offset in steps of -0.0488; num 2 gives -0.0976.
		Vector2 col = new Vector2(0, num * -0.0488f);
		GetComponent<Renderer>().material.SetTextureOffset("_MainTex", col);
	}
	//Color操作
	public void SetColor(int num) {
		// Adds num percent of white to the saved color. The Color(1,1,1) constructor has alpha 1,
		// so alpha rises too: num 50 adds 0.5 to r, g, b and a.
		GetComponent<Renderer>().material.color = defult_color + new Color(1f, 1f, 1f) * (num / 100f);
	}

	//クリックしたオブジェクトがタッチしたオブジェクトかを確認
	bool Click() {
		// True only on the mouse-down frame, and only when the first object the ray hits is this
		// transform.
		bool get_touch = false;
		if (Input.GetMouseButtonDown(0)) {
			ray = UICamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
			RaycastHit hit = new RaycastHit();
			if (Physics.Raycast(ray, out hit)) {
				if (hit.transform == gameObject.transform) {
					get_touch = true;
				}
			}
		}
		return get_touch;
	}
}
