using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Fader : MonoBehaviour {
	//Scene loaded once faded out; empty loads nothing
	public string sceneOnFadeOut = string.Empty;

	float target = 0.0f;
	bool loading = false;

	void Update () {
		Image image = GetComponent<Image>();
		Color col = image.color;

		//Fade the full-screen image over half a second
		if (col.a < target) {
			col.a = System.Math.Min(target, col.a + 2.0f*Time.deltaTime);
		}
		if (col.a > target) {
			col.a = System.Math.Max(target, col.a - 2.0f*Time.deltaTime);
		}
		image.color = col;

		if (target == 1.0f && col.a == 1.0f && sceneOnFadeOut != string.Empty && loading == false) {
			loading = true;
			SceneManager.LoadScene(sceneOnFadeOut);
		}
	}

	public void Fade (bool state) {
		if (state == true) {
			target = 1.0f;
		} else {
			target = 0.0f;
		}
	}
}
