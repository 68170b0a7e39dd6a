using UnityEngine;

public class CameraContainer : MonoBehaviour {
	Vector3 playPosition;
	Quaternion playRotation;
	bool playOrthographic;
	float playSize;

	//Editor mode looks straight down on the whole 15x15 grid, so a screen point gives its cell
	public void editorMode (bool state) {
		Camera cam = Camera.main;
		if (state == true) {
			playPosition = cam.transform.position;
			playRotation = cam.transform.rotation;
			playOrthographic = cam.orthographic;
			playSize = cam.orthographicSize;

			cam.transform.position = new Vector3(7.0f, 20.0f, 7.0f);
			cam.transform.rotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
			cam.orthographic = true;
			cam.orthographicSize = 7.5f * Screen.height / Screen.width;
		} else {
			cam.transform.position = playPosition;
			cam.transform.rotation = playRotation;
			cam.orthographic = playOrthographic;
			cam.orthographicSize = playSize;
		}
	}
}
