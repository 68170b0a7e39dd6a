// Stand-in for Unity's UI and events (not Unity's code): images, texts and buttons hold their state;
// a click is the start invoking a button's onClick.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events {
	public delegate void UnityAction ();

	public class UnityEvent {
		List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener (UnityAction call) { listeners.Add(call); }
		public void Invoke () { foreach (UnityAction call in listeners.ToArray()) { call(); } }
	}
}

namespace UnityEngine.UI {
	public class Image : Behaviour {
		public Sprite sprite;
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Text : Behaviour {
		public string text = string.Empty;
	}

	public class Button : Behaviour {
		public bool interactable = true;
		/// <summary>Each button's own listeners: a copy starts with none.</summary>
		public UnityEvent onClick { get; } = new UnityEvent();
	}
}
