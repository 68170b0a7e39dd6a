// Stand-in for Unity's built-in components and assets (not Unity's code): they hold what the scripts
// set and read; nothing is drawn or heard. Also Social, which hands on to the active platform.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
	public class Material : Object {
		public Color color;
		public Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Material (string name) { this.name = name; }
		public Material (Material source) { name = source.name; color = source.color; colors = new Dictionary<string, Color>(source.colors); }
		public void SetColor (string property, Color value) { colors[property] = value; }
	}

	public class Renderer : Behaviour {
		public Material sharedMaterial;
		Material instance;
		/// <summary>This renderer's own copy of its material, made on first use, as Unity names it.</summary>
		public Material material {
			get {
				if (instance == null && sharedMaterial != null) { instance = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" }; }
				return instance;
			}
			set { instance = value; sharedMaterial = value; }
		}
	}

	public class LineRenderer : Renderer {
		public Vector3[] positions { get; } = new Vector3[2];
		public void SetPosition (int index, Vector3 position) { positions[index] = position; }
	}

	public class Light : Behaviour { }

	public struct JointMotor {
		public float targetVelocity;
		public float force;
		public bool freeSpin;
	}

	public class HingeJoint : Component {
		public JointMotor motor;
		public bool useMotor;
	}

	public class AudioSource : Behaviour {
		public float volume = 1.0f;
		public bool loop;
		/// <summary>The length in seconds of its blank clip.</summary>
		public float clipLength = 0.5f;
		bool playing;
		float playTime;
		public void Play () { playing = true; playTime = Time.time; }
		public void Stop () { playing = false; }
		public bool isPlaying { get { return playing && (loop || Time.time < playTime + clipLength); } }
	}

	public class TextAsset : Object {
		public string text { get; }
		public TextAsset (string text) { this.text = text; }
		public override string ToString () { return text; }
	}

	public class Sprite : Object {
		public Sprite (string name) { this.name = name; }
	}

	public class Animator : Behaviour {
		public string state = string.Empty;
		public void Play (string stateName) { state = stateName; }
	}

	public class Camera : Behaviour {
		public bool orthographic;
		public float orthographicSize = 5.0f;

		public static Camera main {
			get {
				foreach (GameObject g in GameObject.FindGameObjectsWithTag("MainCamera")) {
					if (g.GetComponent<Camera>() != null) { return g.GetComponent<Camera>(); }
				}
				return null;
			}
		}

		/// <summary>Orthographic: the point on the camera's plane under the screen point, moved position.z along the view.</summary>
		public Vector3 ScreenToWorldPoint (Vector3 position) {
			float halfHeight = orthographicSize;
			float halfWidth = orthographicSize * Screen.width / Screen.height;
			Vector3 local = new Vector3((position.x / Screen.width * 2 - 1) * halfWidth, (position.y / Screen.height * 2 - 1) * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}
	}

	public static class Social {
		public static ISocialPlatform Active;
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportProgress (string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
	}
}

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser {
		string id { get; }
		void Authenticate (Action<bool> callback);
	}

	public interface ISocialPlatform {
		ILocalUser localUser { get; }
		void ReportProgress (string achievementID, double progress, Action<bool> callback);
	}
}
