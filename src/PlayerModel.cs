using UnityEngine;

public class PlayerModel : MonoBehaviour {

	//Plays "idle", "walk" or "pushing"
	public void Animate (string state) {
		GetComponent<Animator>().Play(state);
	}
}
