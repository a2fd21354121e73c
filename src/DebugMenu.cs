/*
 * Shows three debug lines on one TextMesh, rebuilt every frame from the latest setter values.
 */
using UnityEngine;

//デバック表示用
public class DebugMenu : MonoBehaviour {
    public static DebugMenu data;
    public TextMesh Debug;
	private string DebugText1 = string.Empty;
	private string DebugText2 = string.Empty;
	private string DebugText3 = string.Empty;
    private void Awake() {
        // Only the first instance registers as data; later ones never replace it.
        if (data == null) {
            data = this;
        }
    }

    private void Update() {
        Debug.text = DebugText1 + "\n" + DebugText2 + "\n" + DebugText3;
    }

    public void SetDebugText1(string data) {
        DebugText1 = data;
    }

    public void SetDebugText2(string data) {
        DebugText2 = data;
    }

    public void SetDebugText3(string data) {
        DebugText3 = data;
    }
}
