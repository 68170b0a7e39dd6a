using UnityEngine;

public class Key : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.Rotate(Vector3.up * 50 * Time.deltaTime); 
	}
}
