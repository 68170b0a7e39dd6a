/*
 * Spins the sensor lens on its hinge and lights it while active. The material name's prefix picks
 * a red, green or blue glow; turning off stops the spin and clears the glow.
 */
using UnityEngine;

public class Sensor : MonoBehaviour {

	HingeJoint hinge;
	Material mat;
	JointMotor motor;

	void Start () {
		hinge = GetComponent<HingeJoint>();
		mat = GetComponent<Renderer>().material;
	}
	
	void Update () {
	
	}

	public void SetMotor (bool state) {
		// The references are fetched here if missing, since this can be called before Start has
		// run.
		if (!hinge) {
			hinge = GetComponent<HingeJoint>();
		}
		if (!mat) {
			mat = GetComponent<Renderer>().material;
		}

		// JointMotor is a struct, so changes to this copy take effect only after it is assigned
		// back to hinge.motor.
		motor = hinge.motor;

		motor.force = 5;
		motor.freeSpin = false;
		hinge.motor = motor;
		
		hinge.useMotor = true;

		if (state == true) {
			motor.targetVelocity = 500;

			// The first eight characters of the material name choose the glow colour, which needs
			// a name at least that long.
			if (mat.name.Substring(0, 8) == "SENSOR-R") {
				mat.SetColor("_EmissionColor", Color.red*0.5f);
			}
			if (mat.name.Substring(0, 8) == "SENSOR-G") {
				mat.SetColor("_EmissionColor", Color.green*0.5f);
			}
			if (mat.name.Substring(0, 8) == "SENSOR-B") {
				mat.SetColor("_EmissionColor", Color.blue*0.5f);
			}
		} else {
			motor.targetVelocity = 0;
			mat.SetColor("_EmissionColor", Color.black);
		}
		hinge.motor = motor;
	}
}
