/*
 * Drives a compass model with a pin, a hinged Top and Base, and a speech balloon. SetDir swings
 * the pin around a heading with a wobble that fades over time and opens the lid; event_level
 * decides which parts are moved. SetTalkAnime eases the lid toward preset angles. SetPosVec makes
 * the model follow a point, tilting and swaying as it moves. SetRotXY stores rot_defult, the
 * rotation that the later calls restore or build on.
 */
using UnityEngine;

public class Compass : MonoBehaviour {
	public Renderer Top;
	public Renderer Base;
	public Transform Pin;
	public Transform Fukidashi;
	public Renderer FukidashiR;
	public Renderer TargetR;
	public Transform Target;
	public Tex Tex;

	private float dir_free = 0;
	private float time = 0;
	private float time_talk = 0;
	/// <summary>
	/// Wobble amplitude in degrees: it grows when the heading changes, is capped at 30 and fades
	/// each call down to 0.5.
	/// </summary>
	private float wide = 10;
	private float pre_dir = 0f;
	/// <summary>
	/// Lid angle: 0 is closed and negative is open. Top gets this value and Base gets -2 times it.
	/// </summary>
	private float open_rot = 0;
	private int anime_num = 0;
	private Vector3 rot_defult;
	private float anime_rot = 0;
	private float pre_pos_y = 0;
	private float anime_swing = 0;
	/// <summary>
	/// Extra z added by SetPosVec; SetTalkAnime sets it to 10 or 0.
	/// </summary>
	private float off_z = 0;

	public void SetDir(float dir, bool active, bool next, int event_level) {
		if (active) {
			// Example: wide 10, new heading gives 15, then times 0.9 gives 13.5 on the same call.
			// With next set, wide becomes 5 and time advances 1 per call instead of 0.5.
			if (pre_dir != dir) {
				wide += 5f;
				wide = wide > 30f ? 30f : wide;
				pre_dir = dir;
			}
			wide = wide > 0.5f ? wide * 0.9f : 0.5f;
			wide = next ? 5f : wide;
			time = time + (next ? 1f : 0.5f);
			dir_free = dir + Mathf.Sin(time) * wide;
			if (event_level <= 1) {
				// Opens 2 degrees per call and stops at -10, so from closed it takes five calls.
				open_rot = (open_rot > -10f) ? open_rot - 2f : open_rot;
			}
			anime_num++;
			FukidashiView(true);
		}
		else {
			// Inactive: the pin spins 3 degrees per call. At level 0 the lid closes 2 per call and
			// is clamped at 0.
			dir_free = dir_free + 3f;
			if (event_level == 0) {
				open_rot = open_rot < 0f ? open_rot + 2f : open_rot;
				open_rot = open_rot > 0f ? 0f : open_rot;
			}
			anime_num = 0;
			FukidashiView(false);
		}
		// Level 0 updates the lid, the root rotation and the balloon pulse; levels 0 and 1 set the
		// pin; level 2 zeroes the pin; higher levels only update state.
		if (event_level == 0) {
			Top.transform.localEulerAngles = new Vector3(open_rot, 180, 0);
			Base.transform.localEulerAngles = new Vector3(open_rot * -2, 180, 0);
			transform.localEulerAngles = rot_defult;
			// The balloon scale pulses between 1.0 and 1.1 as anime_num counts up.
			Fukidashi.localScale = new Vector3(1.05f, 1.05f, 1f) + new Vector3(0.05f, 0.05f, 0f) * Mathf.Sin(anime_num / 10f);
		}
		if (event_level <= 1) {
			Pin.localEulerAngles = new Vector3(0, dir_free, 0);
		}
		if (event_level == 2) {
			Pin.localEulerAngles = new Vector3(0, 0, 0);
		}
	}

	public void FukidashiView(bool view) {
		FukidashiR.enabled = view;
		TargetR.enabled = view;
		if (view) {
			Tex.Set(TargetR, Save.data.tresure_id, true, 128f, 128f, 5);
		}
	}

	public void SetTalkAnime(int id) {
		// -1 sets off_z without touching the lid. 0, 1 and 2 move the lid 1 degree per call toward
		// 0, -7 and -10. 3 swings it by plus or minus 3 around -7 until time_talk reaches 3.5π,
		// which takes 13 calls, and then holds it.
		if (id == -1) {
			off_z = 10f;
		}
		else {
			if (id == 0) {
				off_z = 0f;
				open_rot = open_rot < 0f ? Mathf.Min(open_rot + 1f, 0f) : open_rot;
				open_rot = open_rot > 0f ? Mathf.Max(open_rot - 1f, 0f) : open_rot;
			}
			if (id == 1) {
				off_z = 0f;
				open_rot = (open_rot > -7f) ? Mathf.Max(open_rot - 1f, -7f) : open_rot;
				open_rot = (open_rot < -7f) ? Mathf.Min(open_rot + 1f, -7f) : open_rot;
			}
			if (id == 2) {
				off_z = 0f;
				open_rot = (open_rot > -10f) ? Mathf.Max(open_rot - 1f, -10f) : open_rot;
				open_rot = (open_rot < -10f) ? Mathf.Min(open_rot + 1f, -10f) : open_rot;
			}
			if (id == 3) {
				off_z = 0f;
				time_talk = time_talk + 0.8f;
				if (time_talk < 3.5f * Mathf.PI) {
					open_rot = Mathf.Sin(time_talk) * 3 - 7;
				}
			}
		}
		Top.transform.localEulerAngles = new Vector3(open_rot, 180, 0);
		Base.transform.localEulerAngles = new Vector3(open_rot * -2, 180, 0);
	}

	public void AnimeStart() {
		// Restarts the pin wobble phase and the talk swing.
		time = 0f;
		time_talk = 0f;
	}

	public void Reset() {
		open_rot = 0;
		Pin.localEulerAngles = new Vector3(0, 0, 0);
		Top.transform.localEulerAngles = new Vector3(0f, 180, 0);
		Base.transform.localEulerAngles = new Vector3(0f, 180, 0);
		transform.localEulerAngles = rot_defult;
		transform.localPosition = new Vector3(0f, -2.2f, 5f);
	}
	/// <summary>
	/// Unlike Reset, keeps the lid tilt, open_rot and the root rotation.
	/// </summary>
	public void Reset2() {
		Pin.localEulerAngles = new Vector3(0, 0, 0);
		Top.transform.localEulerAngles = new Vector3(Top.transform.localEulerAngles.x, 180, 0);
		Base.transform.localEulerAngles = new Vector3(Base.transform.localEulerAngles.x, 180, 0);
		transform.localPosition = new Vector3(0f, -2.2f, 5f);
	}
	//コンパスの座標を離れたオブジェクトから設定
	public void SetPosXY(float pos_x, float pos_y) {
		transform.localPosition = new Vector3(pos_x, -2.2f + pos_y, 5f);
	}
	public void SetPosVec(Vector3 pos) {
		// Moving down adds 10 degrees of tilt per call, moving up divides it by 1.5, and staying
		// still halves both tilt and sway.
		if (pre_pos_y > pos.y) {
			anime_rot = anime_rot + 10f;
		}
		else if (pre_pos_y < pos.y) {
			anime_rot = anime_rot / 1.5f;
		}
		else {
			anime_rot = (anime_rot / 2);
			anime_swing = anime_swing / 2;
		}
		anime_swing++;
		pre_pos_y = pos.y;
		// Shifts the model by its current offset from Target, so Target lands on pos, moved by
		// off_z in z.
		transform.position = pos + (transform.position - Target.position) + new Vector3(0, 0, off_z);
		transform.localEulerAngles = rot_defult + new Vector3(anime_rot, 0, (Mathf.Sin(anime_swing) * 10)) + new Vector3(open_rot * -1f, 0f, 0f);
	}
	public void SetScale(float scale) {
		transform.localScale = new Vector3(1f, 1f, 1f) + new Vector3(scale, scale, scale);
	}
	public void SetRotXY(float rot_x, float rot_y) {
		transform.localEulerAngles = new Vector3(310f + rot_x, rot_y, 0f);
		rot_defult = transform.localEulerAngles;
	}
	public float GetPosX() {
		return transform.position.x;
	}
}
