/*
 * Builds the level-select grid from GameData's progress and lets the player drag it up and down.
 * Start places up to 70 buttons, five per row and 220 units apart, then scrolls near the next
 * unplayed level. Update turns mouse or touch drags into a vertical offset clamped to -1110
 * through 1000.
 */
using UnityEngine;

public class Scroller : MonoBehaviour {
	GameData gD;

	float scroll;
	float scrollStart;
	float scrollPos = -1000.0f;

	void Start () {
		gD = GameObject.Find ("GameData").GetComponent<GameData> ();

		int level = gD.GetLevel ();
		int levelPassed = gD.GetLevelPassed ();
		int levelMax = gD.GetLevelMax ();

		// Levels fill left to right from (-440, 1430); rows step down 220. Cells above levelMax
		// are skipped but the row still advances.
		int currentLevel = 1;
		int xPos = -440;
		int yPos = 1430;
		for (int y = 0; y < 14; y++) {
			for (int x = 0; x < 5; x++) {
				if (currentLevel <= levelMax) {
					GameObject LevelBtnObj = Instantiate (Resources.Load ("LevelBtn"), new Vector3 (0.0f, 0.0f, 0.0f), Quaternion.identity) as GameObject;
					LevelBtnObj.transform.SetParent (transform, false);
					LevelBtnObj.transform.localPosition = new Vector3 (xPos, yPos, 0.0f);
					LevelBtnObj.SendMessage ("SetLevel", currentLevel);
					// The level right after the last passed one is available, earlier ones show as
					// passed, and the rest are locked. Levels beyond the available one are also
					// made unclickable.
					if (currentLevel == levelPassed + 1) {
						LevelBtnObj.SendMessage ("SetAvailable");
					} else if (currentLevel <= levelPassed) {
						LevelBtnObj.SendMessage ("SetPassed");
					} else {
						LevelBtnObj.SendMessage ("SetLocked");
					}

					if (currentLevel > levelPassed + 1 || currentLevel > levelMax) {
						LevelBtnObj.SendMessage ("SetBlanked");
					}
					xPos += 220;
					currentLevel++;
				}
			}
			xPos = -440;
			yPos -= 220;
		}

		// Integer division gives the row just before the next level's row. Example: levelPassed 19
		// gives 20 / 5 - 2 = 2, so scrollPos = -1000 + 440 = -560. For levelPassed 0, the result
		// is -2 and the clamp keeps it at -1110.
		int prevBlock = (levelPassed + 1) / 5 - 2;

		scrollPos += prevBlock*220;
		if (scrollPos > 1000) { scrollPos = 1000; }
		if (scrollPos < -1110) { scrollPos = -1110; }
		transform.localPosition = new Vector3(0.0f, scrollPos, 0.0f);
	}

	void Update () {
		if (Input.GetMouseButtonDown(0)) {
			scroll = 0.0f;
			scrollStart = Input.mousePosition.y;
		}
		if (Input.GetMouseButton(0)) {
			// The drag offset is measured from the press point and added to the last resting
			// position; scrollPos updates only on release.
			scroll = Input.mousePosition.y - scrollStart;
			transform.localPosition = new Vector3(0.0f, scrollPos + scroll, 0.0f);
			if (transform.localPosition.y < -1110.0f) {
				transform.localPosition = new Vector3(0.0f, -1110.0f, 0.0f);
			}
			if (transform.localPosition.y > 1000.0f) {
				transform.localPosition = new Vector3(0.0f, 1000.0f, 0.0f);
			}
		}
		if (Input.GetMouseButtonUp(0)) {
			// Storing the clamped position means the next drag starts where this one visibly
			// stopped.
			scrollPos = transform.localPosition.y;
		}
		if (Input.touchCount > 0) {
			if (Input.GetTouch(0).phase == TouchPhase.Began) {
				scroll = 0.0f;
				scrollStart = Input.GetTouch(0).position.y;

			}
		}

		// Touch input follows the same begin, move and end steps as the mouse, using the first
		// touch only.
		if (Input.touchCount > 0) {
			if (Input.GetTouch(0).phase == TouchPhase.Moved) {
				scroll = Input.GetTouch(0).position.y - scrollStart;
				transform.localPosition = new Vector3(0.0f, scrollPos + scroll, 0.0f);
				if (transform.localPosition.y < -1110.0f) {
					transform.localPosition = new Vector3(0.0f, -1110.0f, 0.0f);
				}
				if (transform.localPosition.y > 1000.0f) {
					transform.localPosition = new Vector3(0.0f, 1000.0f, 0.0f);
				}
			}
		}
		if (Input.touchCount > 0) {
			if (Input.GetTouch(0).phase == TouchPhase.Ended) {
				scrollPos = transform.localPosition.y;
			}
		}
	}
}
