/*
 * Each editor picker button, once started, tells the Manager object to select its piece code, with
 * that prefab's size from Resources.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditBtn : MonoBehaviour {
	public string piece;

	void Start () {
		Button button = GetComponent<Button>();
		button.onClick.AddListener(TaskOnClick);
	}

	void TaskOnClick () {
		Obj obj = ((GameObject)Resources.Load(piece)).GetComponent<Obj>();
		GameObject.Find("Manager").GetComponent<Manager>().SetEditSelected(piece, obj.sizeX, obj.sizeY);
	}
}
