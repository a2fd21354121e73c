/*
 * Turns the object a quarter turn about Y, 5 degrees per frame, then waits 100 frames before the
 * next turn.
 */
using UnityEngine;

public class TestTurn : MonoBehaviour {
    int wait = 0;
    int turn = 0;
    int speed = 5;
    void Start() {

    }

    void Update() {
        if (wait == 0) {
            if (turn != 0) {
				// 90 divided by speed 5 gives 18 frames per turn.
				turn -= speed;
                transform.localEulerAngles += new Vector3(0, speed, 0);
            } else {
                wait = 100;
            }
        } else {
            wait--;
            if (wait == 0) {
                turn = 90;
            }
        }
    }
}
