/*
 * Finds another object with the same name on the first GetPortal call and stores it in
 * portalOther; each later call only logs. The flag is set even when no match exists, so the search
 * runs once.
 */
using UnityEngine;

public class Portal : MonoBehaviour {

	GameObject portalOther;
	bool portalOtherSet = false;

	void Start () {

	}
	
	void Update () {

	}

	public void GetPortal () {
		if (portalOtherSet == false) {
			portalOtherSet = true;
			foreach (GameObject gameObj in FindObjectsOfType(typeof(GameObject))) {
				if (gameObj != gameObject) {
					if (gameObj.name == name) {
						Debug.Log ("ah ha!");
						portalOther = gameObj;
					}
				}
			}
		} else {
			Debug.Log (".");
		}
	}
}
