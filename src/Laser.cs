using UnityEngine;

public class Laser : MonoBehaviour {
	public string laserColour;
	
	int beamMax = 10;//number of mirrors the laser bounces off
	GameObject[] laserBeam  = new GameObject[10];//actual physical length of the laser, copies of a prefab
	LaserBeam[] laserScript = new LaserBeam[10];//the code controlling each beam
	
	void Start () {
		for (int i = 0; i < beamMax; i++) {
			laserBeam [i] = Instantiate (Resources.Load ("laserBeam"), transform.position, transform.rotation) as GameObject;
			laserScript [i] = laserBeam [i].GetComponent<LaserBeam> ();
			laserBeam [i].transform.parent = transform;//the beams are all nested to the laser object for ease when moving puzzles
		}
	}
	
	void Update () {
		bool isHit = false;//for remembering when the laser stops
		Vector3 angle = transform.forward;//initially starts off from the laser object
		Vector3 pos = transform.position;//initially starts at the laser source
		for (int i = 0; i < beamMax; i++) {
			if (!isHit) {
				Ray laserRay = new Ray (pos,angle);

				//raycast tells us if we hit something and gives its name + angle + distance
				RaycastHit Hit;
				if (Physics.Raycast (laserRay, out Hit, 100)) {

					//distance less than the max 100 
					float dist = Vector3.Magnitude(Hit.point - laserRay.origin);
					laserScript [i].LaserCast (dist, pos, angle,laserColour);

					//mirrors reflect the light using laws of reflection
					if (Hit.collider.name == "Reflector") {
						angle = Vector3.Reflect (angle, Hit.normal);
						pos = Hit.point;

						//different things happen when you crash into the different things
					} else if (Hit.collider.name == "A007") {
						if (laserColour == "red") {
							Hit.collider.gameObject.SendMessage ("SensorHit");
						}
						isHit = true;
					} else if (Hit.collider.name == "A008") {
						if (laserColour == "green") {
							Hit.collider.gameObject.SendMessage ("SensorHit");
						}
						isHit = true;
					} else if (Hit.collider.name == "A009") {
						if (laserColour == "blue") {
							Hit.collider.gameObject.SendMessage ("SensorHit");
						}
						isHit = true;
					} else if (Hit.collider.name == "A010") {
						Hit.collider.gameObject.SendMessage ("PortalHit",laserColour);
						isHit = true;
					} else if (Hit.collider.name == "A020") {//these are different sorts of prisms depending on angle hit
						if (angle == new Vector3 (0, 0, 1)) {
							Hit.collider.gameObject.SendMessage ("SplitterHit0",laserColour);
							isHit = true;
						}
						if (angle == new Vector3 (1, 0, 0)) {
							Hit.collider.gameObject.SendMessage ("SplitterHit90",laserColour);
							isHit = true;
						}
						if (angle == new Vector3 (0, 0, -1)) {
							Hit.collider.gameObject.SendMessage ("SplitterHit180",laserColour);
							isHit = true;
						}
						if (angle == new Vector3 (-1, 0, 0)) {
							Hit.collider.gameObject.SendMessage ("SplitterHit270",laserColour);
							isHit = true;
						}
					} else {
						isHit = true;
					}
				} else {//if the laser goes off into infinity
					laserScript [i].LaserCast (100, pos, angle,laserColour);
					isHit = true;
				}
			}	else {//cut off all the rest of the beams after the Hit
				laserScript [i].LaserStop ();
			}
		}
	}

	//fine colour of a beam externally
	public void SetColour(string col){
		laserColour = col;
	}

}
