/*
 * Shows a damage number that pops up and settles. ViewOn stores the value and starts a countdown
 * of 10 calls. Each ViewAnime call writes the number into all five text meshes and shrinks and
 * lowers Base; at zero it clears them.
 */
using UnityEngine;

public class Damage : MonoBehaviour {
	public Transform Base;
	public TextMesh Num;
	public TextMesh Num1;
	public TextMesh Num2;
	public TextMesh Num3;
	public TextMesh Num4;

	private int damage = 0;
	private int anime = 0;

	//ダメージ表示・クリティカル表示を表示を開始して、ダメージ確認を終了
	public void ViewOn(int num_data) {
		damage = num_data;
		anime = 10;
	}
	public void ViewOff() {
		damage = 0;
		anime = 0;
	}
	//ダメージ表示アニメーションの判定
	public bool CheckAnime() {
		if (anime == 0) {
			return false;
		}
		else {
			return true;
		}
	}

	//ダメージの表示アニメーションでスケール、座標を変更
	public void ViewAnime() {
		if (anime == 0) {
			Num.text = "";
			Num1.text = "";
			Num2.text = "";
			Num3.text = "";
			Num4.text = "";
		}
		else {
			anime--;
			Num.text = damage.ToString();
			Num1.text = damage.ToString();
			Num2.text = damage.ToString();
			Num3.text = damage.ToString();
			Num4.text = damage.ToString();
			// Example: the first call leaves anime at 9, giving y 1.09 and scale 1.1; the last
			// gives y 1.0 and scale 0.8. A critical adds 0.5 to both.
			Base.localPosition = new Vector3(0f, 1f + (anime / 100f), 8f) + new Vector3(0f, 1f, 0f) * (Cal.data.GetCritical() ? 0.5f : 0f);
			Base.localScale = new Vector3(1f, 1f, 1f) * (0.8f + anime / 30f + (Cal.data.GetCritical() ? 0.5f : 0f));
		}
	}
}
