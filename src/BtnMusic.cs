/*
 * Shows the music button's on or off sprite. Start reads the stored music setting from GameData,
 * and the menu manager later sends Toggle with the new value.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnMusic : MonoBehaviour {

	public Sprite texOff;
	public Sprite texOn;

	Image rend;
	bool state;

	GameData gD;

	void Start () {
		gD = GameObject.Find ("GameData").GetComponent<GameData>();

		//Get renderer
		rend = GetComponent<Image>();

		//Get state
		state = gD.GetMusic();
			
		//Set display on/off
		if (state == true) {
			rend.sprite = texOn;
		} else {
			rend.sprite = texOff;
		}
	}

	public void Toggle (bool state) {
		if (state == true) {
			rend.sprite = texOn;
		} else {
			rend.sprite = texOff;
		}
	}
}
