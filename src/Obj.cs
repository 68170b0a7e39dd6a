/*
 * Behaviour for every grid object in a level: movable blocks, portals, beam splitters, sensors,
 * crumbling blocks, exits and the rising player. Flags set in the inspector choose which parts of
 * Start and Update apply. Laser-related parts work on short timers: each hit message switches an
 * effect on for 0.1 s, so an effect stays on only while hits keep arriving. Sensors report turning
 * on and off to the manager.
 */
using UnityEngine;

public class Obj : MonoBehaviour {

	//Object Properties
	public float anchorX;
	public float anchorY;
	public int sizeX;
	public int sizeY;
	public int layer;
	public bool randomTint = false;
	public bool moveable = false;
	public bool reflector = false;
	public bool portal = false;
	public bool splitter = false;
	public bool sensor = false;
	public bool crumble = false;
	public bool exit = false;
	public bool animated = false;

	/// <summary>
	/// Smoothing time for moves; velocity is the SmoothDamp state carried between frames.
	/// </summary>
	float dampTime = 0.1f;
	Vector3 velocity = new Vector3(0.1f, 0.1f, 0.1f);

	public bool player = false;
	bool rising = false;
	float riseSpeed;
	float turnAngle;
	float turnSpeed;

	//Movement
	bool moving = false;
	Vector3 gotoPosition;
	float moveTime;
	float animatedDirA;
	float animatedDir = 270.0f;
	GameObject animatedObj;

	//Active Laser Beams
	GameObject laser;
	bool laserActive = false;
	float laserTime;
	Light sensorLight;
	bool sensorActive = false;
	float sensorTime;
	GameObject sensorLens;
	GameObject exitEffectObj;
	GameObject managerObj;

	//Splitter Lasers
	GameObject[] splitterLaser = new GameObject[8];
	/// <summary>
	/// One active flag and deadline per splitter pair; pair k drives lasers 2k and 2k+1.
	/// </summary>
	bool[] splitterLaserActive = new bool[4];
	float[] splitterLaserTime = new float[4];

	//Portal
	GameObject portalOther;
	bool portalOtherSet = false;

	//Crumble
	bool crumbleActive = false;
	/// <summary>
	/// Downward acceleration taken off crumbleYSpeed every frame once falling starts.
	/// </summary>
	float crumbleSpeed = 0.2f;
	float crumbleYSpeed;
	float crumbleDest;
	float crumbleYPos;
	float crumbleYSpd;

	void Start () {
		// Keeps only the first four characters of the name, which needs a name at least that long.
		// PortalHit pairs portals by this shortened name.
		name = name.Substring(0, 4);
		gotoPosition = transform.position;

		//Assign lens object if sensor
		if (sensor == true) {
			sensorLight = gameObject.GetComponent<Light>();
			sensorLens = gameObject.transform.GetChild(0).gameObject;

			managerObj = GameObject.Find ("Manager");
		}

		//Activate Random Tint (Changes look of the object)
		if (randomTint == true) {
			float rgb = Random.Range(0.7f, 1.0f);
			Renderer rend = GetComponent<Renderer>();
			// Uses one random grey value for all three channels, so only brightness varies,
			// between 0.7 and 1.0.
			rend.material.color = new Color(rgb, rgb, rgb, 0.1f);
		}

		//Set portal lasers
		if (portal == true) {
			foreach(Transform child in transform)
			{
				if (child.name == "Laser") {
					laser = child.gameObject;
				}
			}
			managerObj = GameObject.Find ("Manager");
		}

		if (animated == true) {
			animatedObj = gameObject.transform.GetChild(0).gameObject;
		}

		//Set exit effect on
		if (exit == true) {
			exitEffectObj = gameObject.transform.GetChild(0).gameObject;
		}

		//Set splitter lasers
		if (splitter == true) {
			managerObj = GameObject.Find ("Manager");
			int i = 0;
			// The first eight children named "Laser" fill splitterLaser in child order, and all
			// start switched off.
			foreach(Transform child in transform)
			{
				if (child.name == "Laser") {
					splitterLaser[i] = child.gameObject;
					splitterLaser[i].SetActive(false);
					i++;
				}
			}
		
			for (int j = 0; j < 4; j++) {
				splitterLaserActive[j] = false;
				splitterLaserTime[j] = 0;
			}
			
			// Lasers 0 and 1 point opposite ways (90 and 270 degrees about y), as do 2 and 3 (0
			// and 180); pairs 4-5 and 6-7 repeat this.
			splitterLaser[0].transform.Rotate (new Vector3(0.0f, 90.0f, 0.0f));
			splitterLaser[1].transform.Rotate (new Vector3(0.0f, 270.0f, 0.0f));
			splitterLaser[2].transform.Rotate (new Vector3(0.0f, 0.0f, 0.0f));
			splitterLaser[3].transform.Rotate (new Vector3(0.0f, 180.0f, 0.0f));
			splitterLaser[4].transform.Rotate (new Vector3(0.0f, 90.0f, 0.0f));
			splitterLaser[5].transform.Rotate (new Vector3(0.0f, 270.0f, 0.0f));
			splitterLaser[6].transform.Rotate (new Vector3(0.0f, 0.0f, 0.0f));
			splitterLaser[7].transform.Rotate (new Vector3(0.0f, 180.0f, 0.0f));
		}
	}
	
	void Update () {
		// Before it falls, a crumbling block bobs: it accelerates toward a random target of -0.05
		// to 0.04 and picks a new target within 0.01 of it. The speed stops growing at about
		// 0.0025 per frame either way. crumbleYPos starts at 0 and is written straight into y, so
		// the bob is around y = 0.
		if (crumbleActive == false) {
			if (crumble == true) {
				if (crumbleYPos < crumbleDest + 0.01f && crumbleYPos > crumbleDest - 0.01f) {
					crumbleDest = (Random.Range(0, 10)-5)*0.01f;
				}
				if (crumbleYPos < crumbleDest && crumbleYSpd < 0.0025f) {
					crumbleYSpd += 0.01f*Time.deltaTime;
				}
				if (crumbleYPos > crumbleDest && crumbleYSpd > -0.0025f) {
					crumbleYSpd -= 0.01f*Time.deltaTime;
				}
				crumbleYPos += crumbleYSpd;
				transform.position = new Vector3(transform.position.x, crumbleYPos, transform.position.z);
			}
		}

		//Toggle laser beams off
		if (laserActive == true && Time.time > laserTime) {
			laser.SetActive(false);
			laserActive = false;
		}

		if (splitterLaserActive[0] == true && Time.time > splitterLaserTime[0]) {
			splitterLaser[0].SetActive(false);
			splitterLaser[1].SetActive(false);
			splitterLaserActive[0] = false;
		}
		if (splitterLaserActive[1] == true && Time.time > splitterLaserTime[1]) {
			splitterLaser[2].SetActive(false);
			splitterLaser[3].SetActive(false);
			splitterLaserActive[1] = false;
		}
		if (splitterLaserActive[2] == true && Time.time > splitterLaserTime[2]) {
			splitterLaser[4].SetActive(false);
			splitterLaser[5].SetActive(false);
			splitterLaserActive[2] = false;
		}
		if (splitterLaserActive[3] == true && Time.time > splitterLaserTime[3]) {
			splitterLaser[6].SetActive(false);
			splitterLaser[7].SetActive(false);
			splitterLaserActive[3] = false;
		}
		// Sending +1 here undoes the -1 sent by SensorHit, so the manager's count moves once per
		// on/off cycle.
		if (sensorActive == true && Time.time > sensorTime) {
			sensorActive = false;
			managerObj.SendMessage("SensorManager", 1);
			sensorLens.SendMessage("SetMotor", false);
		}
		if (crumbleActive == true) {
			// The speed drops by 0.2 each frame, not each second, so the fall speeds up with frame
			// rate; the object is destroyed below y = -20.
			crumbleYSpeed -= crumbleSpeed;
			transform.Translate(new Vector3(0.0f, crumbleYSpeed, 0.0f) * Time.deltaTime);
			if (transform.position.y < -20.0) {
				Destroy(gameObject);
			}
		}
		if (moving == true) {
			//Fixed movement on Y position
			Vector3 step = new Vector3(gotoPosition.x, transform.position.y, gotoPosition.z) - new Vector3(transform.position.x, transform.position.y, transform.position.z);
			Vector3 dest = transform.position + step;
			
            transform.position = Vector3.SmoothDamp (transform.position, dest, ref velocity, dampTime);
            
			// Within 0.05 units the object snaps to gotoPosition, including the y recorded when
			// Move was called, and the model returns to idle.
			if (Vector3.Distance (dest, transform.position) < 0.05f) {
				transform.position = gotoPosition;
				moving = false;
				if (animated == true) {
					animatedObj.SendMessage("Animate", "idle");
				}
			}
		}

		//Manage animation direction
		if (animated == true) {
		    // Turns the facing 15 degrees per frame toward animatedDir by the shorter way round,
		    // wrapping within 0 to 359. Example: 270 to 0 counts up 285, 300 and so on to 360,
		    // then resets to 0. 0 to 270 goes -15, becomes 345, and counts down to 270. Targets
		    // are multiples of 90, so the steps land on them exactly.
		    float aniSpeed = 15.0f;
			if (animatedDirA < animatedDir && animatedDir - animatedDirA <= 180) {
				animatedDirA = animatedDirA + aniSpeed;
			} else if (animatedDir == 0 && animatedDirA > 180) {
				animatedDirA = animatedDirA + aniSpeed;
			} else if (animatedDirA != animatedDir) {
				animatedDirA = animatedDirA - aniSpeed;
			}
			if (animatedDirA < 0) {
				animatedDirA = animatedDirA + 360;
			}
			if (animatedDirA == 360) {
				animatedDirA = 0;
			}			

			transform.eulerAngles = new Vector3(0.0f, animatedDirA, 0.0f);
		}

		if (player == true && rising == true) {
			// riseSpeed grows by 0.075 per second but is applied per frame, and the spin angle
			// adds up turnSpeed, so both climb and turn speed up over time.
			riseSpeed += 0.075f*Time.deltaTime;

			transform.Translate(new Vector3(0.0f, riseSpeed, 0.0f));

			turnSpeed += 10.0f*Time.deltaTime;
			turnAngle += turnSpeed;
			transform.Rotate (new Vector3(0.0f, turnAngle, 0.0f));
		}
	}

	//Move to desired position
	public void Move (string dir, bool pushing) {
		moving = true;
		moveTime = Time.time;

		// Each direction moves one grid unit in x or z and sets the facing the animation turns
		// toward: left 270, right 90, down 180, up 0. Any other string leaves gotoPosition
		// unchanged.
		if (dir == "left") {
			gotoPosition = transform.position + new Vector3(-1.0f, 0.0f, 0.0f);
			animatedDir = 270.0f;
		}
		if (dir == "right") {
			gotoPosition = transform.position + new Vector3(1.0f, 0.0f, 0.0f);
			animatedDir = 90.0f;
		}
		if (dir == "down") {
			gotoPosition = transform.position + new Vector3(0.0f, 0.0f, -1.0f);
			animatedDir = 180.0f;
		}
		if (dir == "up") {
			gotoPosition = transform.position + new Vector3(0.0f, 0.0f, 1.0f);
			animatedDir = 0.0f;
		}
		if (animated == true) {
			if (pushing == true) {
				animatedObj.SendMessage("Animate", "pushing");
			} else {
				animatedObj.SendMessage("Animate", "walk");
			}
		}
	}

	public void PortalHit (string col) {
		if (portal == true) {
			// The first hit only finds the partner and plays the sound, and does not send the beam
			// on. If several objects share the name, the last one found is kept. Later hits send
			// the colour to the partner's PortalLaser.
			if (portalOtherSet == false) {
				managerObj.SendMessage("SfxPlay", "PORTAL");
				foreach (GameObject gameObj in FindObjectsOfType(typeof(GameObject))) {
					if (gameObj != gameObject) {
						if (gameObj.name == name) {
							portalOther = gameObj;
							portalOtherSet = true;
						}
					}
				}
			} else {
				portalOther.SendMessage("PortalLaser", col);
			}
		}
	}
	
	public void PortalLaser (string col) {
		laser.SetActive(true);
		laser.SendMessage("SetColour", col);
		laserTime = Time.time + 0.1f;
		laserActive = true;
	}

	public void SplitterHit0 (string col) {
		if (splitter == true) {
			// The split sound plays only when this pair was off, not on every frame of a held
			// beam.
			if (splitterLaserActive[0] == false) {
				managerObj.SendMessage("SfxPlay", "BEAM-SPLIT");
			}
			splitterLaser[0].SetActive(true);
			splitterLaser[0].SendMessage("SetColour", col);
			splitterLaser[1].SetActive(true);
			splitterLaser[1].SendMessage("SetColour", col);
			splitterLaserTime[0] = Time.time + 0.1f;
			splitterLaserActive[0] = true;
		}
	}
	
	public void SplitterHit90 (string col) {
		if (splitter == true) {
			if (splitterLaserActive[1] == false) {
				managerObj.SendMessage("SfxPlay", "BEAM-SPLIT");
			}
			splitterLaser[2].SetActive(true);
			splitterLaser[2].SendMessage("SetColour", col);
			splitterLaser[3].SetActive(true);
			splitterLaser[3].SendMessage("SetColour", col);
			splitterLaserTime[1] = Time.time + 0.1f;
			splitterLaserActive[1] = true;
		}
	}
	
	public void SplitterHit180 (string col) {
		if (splitter == true) {
			if (splitterLaserActive[2] == false) {
				managerObj.SendMessage("SfxPlay", "BEAM-SPLIT");
			}
			splitterLaser[4].SetActive(true);
			splitterLaser[4].SendMessage("SetColour", col);
			splitterLaser[5].SetActive(true);
			splitterLaser[5].SendMessage("SetColour", col);
			splitterLaserTime[2] = Time.time + 0.1f;
			splitterLaserActive[2] = true;
		}
	}
	
	public void SplitterHit270 (string col) {
		if (splitter == true) {
			if (splitterLaserActive[3] == false) {
				managerObj.SendMessage("SfxPlay", "BEAM-SPLIT");
			}
			splitterLaser[6].SetActive(true);
			splitterLaser[6].SendMessage("SetColour", col);
			splitterLaser[7].SetActive(true);
			splitterLaser[7].SendMessage("SetColour", col);
			splitterLaserTime[3] = Time.time + 0.1f;
			splitterLaserActive[3] = true;
		}
	}

	public bool IsSensor () {
		return sensor;
	}
	
	/// <summary>
	/// The deadline is renewed on every hit, but the manager and lens are told only when the sensor
	/// goes from off to on.
	/// </summary>
	public void SensorHit () {
		sensorTime = Time.time + 0.1f;
		if (sensorActive == false) {
			managerObj.SendMessage("SensorManager", -1);
			sensorLens.SendMessage("SetMotor", true);
		}
		sensorActive = true;
	}

	public bool IsCrumble () {
		return crumble;
	}

	public void StartCrumble () {
		crumbleActive = true;
	}

	public void ExitActivate (bool state) {
		// Only exit objects set exitEffectObj in Start, so other objects ignore this call.
		if (exitEffectObj) {
			exitEffectObj.SetActive (state);
		}
	}

	public void RiseUp () {
		rising = true;
	}
}
