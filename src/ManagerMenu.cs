/*
 * Handles the main menu buttons. Each handler plays a click sound only when sound is enabled in
 * GameData, then changes a stored setting or opens a page. Sound and music toggles write to
 * GameData first and then push the new value to the matching button's Toggle.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent (typeof(AudioSource))]

public class ManagerMenu : MonoBehaviour {

	GameData gD;
	AudioSource click;

	public GameObject soundBtnObj;
	public GameObject musicBtnObj;
	public GameObject adsBtnObj;
	public GameObject purchase;

	void Start () {
		gD = GameObject.Find ("GameData").GetComponent<GameData> ();
		click = GetComponent<AudioSource> ();

		// The ads button is hidden once ads are turned off, for example after BuyRemoveAds has
		// been processed.
		if (gD.GetAds () == false) {
			adsBtnObj.SetActive (false);
		}
	}

	void Update () {

	}

	public void LevelBtn (int value) {
		if (gD.GetSound () == true) { click.Play (); }
		gD.SetLevel (value);
		// The level must be stored before the fade, so the next scene can read it from GameData.
		GameObject.Find ("Fader").SendMessage ("Fade", true);
	}

	public void AdsBtn () {
		if (gD.GetSound () == true) { click.Play (); }
		purchase.SendMessage ("BuyRemoveAds", true);
		SceneManager.LoadScene ("MenuScene");
	}

	public void SoundBtn () {
		// The click is played before the setting flips, so turning sound off still clicks and
		// turning it on is silent.
		if (gD.GetSound () == true) { click.Play (); }
		if (gD.GetSound () == true) {
			gD.SetSound (false);
		} else {
			gD.SetSound (true);
		}
		soundBtnObj.SendMessage ("Toggle", gD.GetSound ());
	}

	public void MusicBtn () {
		if (gD.GetSound () == true) { click.Play (); }
		if (gD.GetMusic () == true) {
			gD.SetMusic (false);
		} else {
			gD.SetMusic (true);
		}
		musicBtnObj.SendMessage ("Toggle", gD.GetMusic ());
		// Besides updating the button sprite, the new state is passed to the music player so
		// playback follows the setting.
		GameObject.Find ("MusicManager").SendMessage ("ToggleMusic", gD.GetMusic ());
	}

	public void MoreGamesBtn () {
		if (gD.GetSound () == true) { click.Play (); }
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("More Games", 1);
        Debug.Log ("Pressed More Games!");
		Application.OpenURL("https://play.google.com/store/apps/developer?id=examplestudio");
	}

	public void FBLike () {
		Application.OpenURL("https://www.facebook.com/examplestudiopage");
	}

	public void GPlus () {
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.examplestudio.games.intoTheSky");
	}
}
