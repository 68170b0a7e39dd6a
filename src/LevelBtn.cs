/*
 * Level-select button that shows its number and an available, passed or locked sprite. Its click
 * reports the level number to the menu manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelBtn : MonoBehaviour {
	public Sprite available;
	public Sprite passed;
	public Sprite locked;
	public int level;

	void Start () {
		Button button = GetComponent<Button>();
		button.onClick.AddListener(TaskOnClick);
	}

	public void SetLevel (int value) {
		level = value;
		transform.GetChild (0).gameObject.GetComponent<Text> ().text = "" + value;
	}

	public void SetAvailable () {
		GetComponent<Image> ().sprite = available;
	}

	public void SetPassed () {
		GetComponent<Image> ().sprite = passed;
	}

	public void SetLocked () {
		GetComponent<Image> ().sprite = locked;
	}

	/// <summary>
	/// A blanked button stays visible but ignores clicks.
	/// </summary>
	public void SetBlanked () {
		GetComponent<Button> ().interactable = false;
	}

	/// <summary>
	/// Sends the stored level to ManagerMenu.LevelBtn, which saves the choice and starts the fade.
	/// </summary>
	void TaskOnClick () {
		GameObject.Find ("ManagerMenu").SendMessage ("LevelBtn", level);
	}
}
