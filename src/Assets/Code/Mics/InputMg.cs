/*
 * Each frame, turns arrow-key presses into the level player's input calls, sending left as -1 and
 * right as 1; LevelMg.inst must already be set.
 */
using UnityEngine;

public class InputMg : MonoBehaviour {

	void Update () {
		Vehicle player = LevelMg.inst.player;

		if (Input.GetKeyDown(KeyCode.LeftArrow)) {
			player.OnUserInput_Hori(-1);
		}
		if (Input.GetKeyDown(KeyCode.RightArrow)) {
			player.OnUserInput_Hori(1);
		}
		if (Input.GetKeyDown(KeyCode.UpArrow)) {
			player.OnUserInput_Up();
		}
		if (Input.GetKeyDown(KeyCode.DownArrow)) {
			player.OnUserInput_Down();
		}
	}
}
