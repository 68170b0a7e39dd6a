using UnityEngine;

public class Key : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.Rotate(transform.up * 50 * Time.deltaTime); 
	}
}
