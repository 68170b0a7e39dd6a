/*
 * Keeps a looping music source alive across scene loads, and plays or stops it, starting from the
 * setting GameData returns.
 */
using UnityEngine;

[RequireComponent (typeof(AudioSource))]

public class MusicManager : MonoBehaviour {

	AudioSource music;

	void Start () {
		DontDestroyOnLoad(gameObject);
		music = GetComponent<AudioSource>();
		music.loop = true;
		ToggleMusic(GameObject.Find("GameData").GetComponent<GameData>().GetMusic());
	}

	public void ToggleMusic (bool state) {
		if (state == true) {
			music.Play();
		} else {
			music.Stop();
		}
	}
}
