/*
 * Shows or hides the menu panel by flipping its own active flag.
 */
using UnityEngine;

public class InGameMenu : MonoBehaviour {
	public GameObject panel;

	public void Toggle () {
		if (panel.activeSelf == true) {
			panel.SetActive(false);
		} else {
			panel.SetActive(true);
		}
	}
}
