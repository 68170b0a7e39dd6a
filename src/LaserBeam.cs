using UnityEngine;

public class LaserBeam : MonoBehaviour {
	public Material red;//changing colour and material is easiest via script
	public Material green;
	public Material blue;
	LineRenderer laser;

	Renderer rend;


	// Use this for initialization
	void Start () {
		rend = gameObject.GetComponent<Renderer>();
		laser = gameObject.GetComponent<LineRenderer> ();
		laser.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	//the body of the laser's controller
	public void LaserCast(float dist, Vector3 position, Vector3 angle, string col){
		if (laser) {
			transform.position = position;
			transform.rotation = Quaternion.LookRotation(angle);
			laser.SetPosition(1,new Vector3(0,0,dist));//points from the laser object to dist distance from laser object
			laser.enabled = true;//initially invisible until angle and position transform can calculate

			//change how it shows up
			if(col == "red"){
				rend.material = red;
			}
			if (col == "green") {
				rend.material = green;
			}
			if (col == "blue") {
				rend.material = blue;
			}
		}
	}

	//cut off all the beams after a Hit
	public void LaserStop(){
		if (laser) {
			laser.enabled = false;
		}
	}
}
