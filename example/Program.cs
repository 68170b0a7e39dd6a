// The start: does Unity's part for the game's scripts on the engine stand-in. It boots, builds each
// scene and prefab in code (no scene files), and turns typed commands into frames of input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CompleteProject;

/// <summary>
/// Commands come from standard input one per line, and each runs its frames before the next is
/// read, so all timing is counted in frames of Time.deltaTime, 0.02 seconds each.
/// </summary>
public static class Program {
	/// <summary>
	/// Prefab names of the level pieces: Prefabs registers one prefab per code, and GameScene gives
	/// each code a picker button named "Pick" plus the code.
	/// </summary>
	static readonly string[] pieces = { "A001", "A002", "A003", "A004", "A005", "A006", "A007", "A008", "A009", "A010", "A011", "A012", "A013", "A020" };
	/// <summary>
	/// Indexed by the last digit of the laser codes: A011 red, A012 green, A013 blue.
	/// </summary>
	static readonly string[] colours = { "red", "green", "blue" };

	public static void Main (string[] args) {
		// With no argument the save data goes to a folder named levels under the working
		// directory.
		Boot(args.Length > 0 ? args[0] : "levels");
		string line;
		while ((line = Console.ReadLine()) != null) {
			Run(line);
		}
	}

	/// <summary>A clean engine on the data folder, the objects that live across scenes, then MenuScene.</summary>
	public static void Boot (string dataPath) {
		// Reset clears everything including prefabs, so the prefabs must be built after it and
		// before any scene.
		Engine.Reset();
		Application.persistentDataPath = dataPath;
		Application.platform = RuntimePlatform.LinuxPlayer;
		Screen.width = 1080;
		Screen.height = 1920;
		Prefabs();
		// A scene name maps to a builder that the engine runs when the load takes effect at the
		// end of a frame.
		Engine.scenes["MenuScene"] = MenuScene;
		Engine.scenes["GameScene"] = GameScene;
		//GameData is made first, so it starts before anything that reads it
		Make("GameData", null, typeof(GameData));
		// Objects made here, outside any scene, survive the first load only if DontDestroyOnLoad
		// marks them in their Start, which runs in the first frame before the load at its end.
		Make("MusicManager", null, typeof(MusicManager));
		SceneManager.LoadScene("MenuScene");
		// Frame one starts GameData and MusicManager and builds MenuScene at its end; frame two
		// starts the menu's scripts and runs their first Update.
		Frames(2);
	}

	/// <summary>Runs one typed command and the frames it needs.</summary>
	public static void Run (string line) {
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) {
			return;
		}
		// A missing or non-numeric argument throws out of Run, since nothing here catches it.
		Func<int, float> num = i => float.Parse(w[i], CultureInfo.InvariantCulture);
		// Pointer commands place the mouse first, so the frames they run see the new position.
		if (w[0] == "down" || w[0] == "drag" || w[0] == "up" || w[0] == "right" || w[0] == "touch") {
			Input.mousePosition = new Vector3(num(1), num(2), 0);
		}
		switch (w[0]) {
		case "key":
			// For example, with "key space 3" GetKey is true for all three frames but GetKeyDown
			// only in the first, since Frames clears keysDown after each frame.
			Input.keys.Add(w[1]);
			Input.keysDown.Add(w[1]);
			Frames(w.Length > 2 ? (int)num(2) : 1);
			Input.keys.Remove(w[1]);
			break;
		case "down":
			// The button stays held through later commands, such as drag, until an up command
			// releases it.
			Input.mouse[0] = Input.mouseDown[0] = true;
			Frames(1);
			break;
		case "drag":
			// Only moves the held pointer, placed above, for one frame.
			Frames(1);
			break;
		case "up":
			Input.mouse[0] = false;
			// mouseUp lasts just this frame, because Frames clears it.
			Input.mouseUp[0] = true;
			Frames(1);
			break;
		case "right":
			// A full right click: pressed in one frame, released in the next.
			Input.mouse[1] = Input.mouseDown[1] = true;
			Frames(1);
			Input.mouse[1] = false;
			Input.mouseUp[1] = true;
			Frames(1);
			break;
		case "touch":
			// The phase word is matched case-insensitively, as in "touch 540 960 began", and the
			// touch lasts one frame.
			Input.touches.Add(new Touch { position = new Vector2(num(1), num(2)), phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), w[3], true) });
			Frames(1);
			break;
		case "click":
			// Calls the listeners directly rather than hit-testing the mouse position; an
			// inactive, missing or non-interactable button still costs one frame.
			GameObject target = Nth(w, true);
			if (target != null && target.GetComponent<Button>() != null && target.GetComponent<Button>().interactable == true) {
				// A listener that throws is logged, and the frame still runs.
				Engine.Safe(target.GetComponent<Button>().onClick.Invoke);
			}
			Frames(1);
			break;
		case "wait":
			// Seconds become frames, rounded to even: wait 1 gives 50 frames, but wait 0.01 gives
			// 0.5, which rounds to 0, so no frame runs.
			Frames((int)Math.Round(num(1) / Time.deltaTime));
			break;
		case "show":
			// Unlike click, show also finds inactive objects.
			Show(Nth(w, false));
			break;
		default:
			Console.WriteLine("Unknown command: " + line);
			break;
		}
	}

	static void Frames (int count) {
		for (int i = 0; i < count; i++) {
			Engine.Frame();
			// Clearing after each frame makes presses, releases, key-downs and touches last
			// exactly one frame.
			Input.Clear();
		}
	}

	//The nth object of a name, which may hold spaces (n from 1, by default 1), active ones only or any
	static GameObject Nth (string[] w, bool activeOnly) {
		// With "click tipClose 2" the last word parses, so the name is "tipClose" and the second
		// match is picked; "show Main Camera" has no number, so the name is both words and n is 1.
		int n = 1;
		bool numbered = w.Length > 2 && int.TryParse(w[w.Length - 1], out n);
		string name = string.Join(" ", w.Skip(1).Take(w.Length - (numbered ? 2 : 1)));
		if (numbered == false) {
			// A failed TryParse leaves n at 0, so it is set back to 1.
			n = 1;
		}
		// Matches count in creation order; an n of 0, or one past the last match, gives null.
		return Engine.objects.Where(g => g.name == name && (activeOnly == false || g.activeInHierarchy)).ElementAtOrDefault(n - 1);
	}

	static void Show (GameObject g) {
		if (g == null) {
			Console.WriteLine("No such object");
			return;
		}
		string s = g.name + ": " + (g.activeInHierarchy ? "active" : "inactive") + " at " + g.transform.position;
		if (g.GetComponent<Text>() != null) { s += " text \"" + g.GetComponent<Text>().text + "\""; }
		if (g.GetComponent<Image>() != null && g.GetComponent<Image>().sprite != null) { s += " sprite " + g.GetComponent<Image>().sprite.name; }
		if (g.GetComponent<Button>() != null) { s += g.GetComponent<Button>().interactable ? " interactable" : " not interactable"; }
		Console.WriteLine(s);
	}

	static GameObject Make (string name, GameObject parent, params Type[] types) {
		GameObject g = new GameObject(name);
		if (parent != null) {
			// Passing false keeps the local position at zero under the parent instead of
			// preserving the world position.
			g.transform.SetParent(parent.transform, false);
		}
		// Components are added in the order given, which is the order GetComponent searches them.
		foreach (Type t in types) {
			g.AddComponent(t);
		}
		return g;
	}

	static GameObject Panel (string name, GameObject parent) {
		GameObject g = Make(name, parent, typeof(Image));
		// Panels start hidden, and the scripts show them.
		g.SetActive(false);
		return g;
	}

	static GameObject Btn (string name, GameObject parent, UnityAction click) {
		GameObject g = Make(name, parent, typeof(Image), typeof(Button));
		g.GetComponent<Button>().onClick.AddListener(click);
		return g;
	}

	//Buttons named after the Manager methods that they call, as a scene wires them
	static void Btns (Manager m, GameObject parent, params string[] methods) {
		foreach (string method in methods) {
			// Binds by method name on this Manager; a name with no matching parameterless method
			// makes CreateDelegate throw while the scene is built.
			Btn(method, parent, (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), m, method));
		}
	}

	static void MenuScene () {
		GameObject canvas = Make("Canvas", null);
		ManagerMenu menu = Make("ManagerMenu", null, typeof(ManagerMenu)).GetComponent<ManagerMenu>();
		Make("Scroller", canvas, typeof(Scroller));
		// The fader starts clear; once faded to opaque it loads GameScene, which takes 25 frames
		// at 2 alpha per second.
		GameObject fader = Make("Fader", canvas, typeof(Image), typeof(Fader));
		fader.GetComponent<Image>().color = new Color(0, 0, 0, 0);
		fader.GetComponent<Fader>().sceneOnFadeOut = "GameScene";
		menu.purchase = Make("Purchaser", null, typeof(Purchaser));
		menu.soundBtnObj = Btn("SoundBtn", canvas, menu.SoundBtn);
		// The sprite swapper goes on the same object as the sound button it changes.
		BtnSound sound = menu.soundBtnObj.AddComponent<BtnSound>();
		sound.texOn = new Sprite("sound-on");
		sound.texOff = new Sprite("sound-off");
		menu.musicBtnObj = Btn("MusicBtn", canvas, menu.MusicBtn);
		BtnMusic music = menu.musicBtnObj.AddComponent<BtnMusic>();
		music.texOn = new Sprite("music-on");
		music.texOff = new Sprite("music-off");
		menu.adsBtnObj = Btn("AdsBtn", canvas, menu.AdsBtn);
		Btn("MoreGamesBtn", canvas, menu.MoreGamesBtn);
		Btn("FBLike", canvas, menu.FBLike);
		Btn("GPlus", canvas, menu.GPlus);
	}

	static void GameScene () {
		GameObject canvas = Make("Canvas", null);
		GameObject managerObj = Make("Manager", null, typeof(AudioSource), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource), typeof(Manager));
		Manager m = managerObj.GetComponent<Manager>();
		// All 70 level files are read when the scene is built, so a missing one throws from inside
		// the frame that loads the scene.
		m.lvl = Enumerable.Range(1, 70).Select(i => new TextAsset(LevelText(i))).ToArray();
		m.levelNo = Make("LevelNo", canvas, typeof(Text)).GetComponent<Text>();
		m.faderObj = Make("Fader", canvas, typeof(Image), typeof(Fader));
		// The fader starts opaque, so with its target of 0 the scene fades in over 25 frames.
		m.faderObj.GetComponent<Image>().color = new Color(0, 0, 0, 1);
		GameObject cam = Make("Main Camera", Make("CameraContainer", null, typeof(CameraContainer)), typeof(Camera));
		// The tag lets Camera.main find this camera.
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(7, 12, -4);
		cam.transform.rotation = Quaternion.Euler(55, 0, 0);
		m.purchase = Make("Purchaser", null, typeof(Purchaser));
		m.tip01 = Panel("Tip01", canvas);
		m.tip05 = Panel("Tip05", canvas);
		m.tip39 = Panel("Tip39", canvas);
		Btns(m, m.tip01, "tipClose");
		Btns(m, m.tip05, "tipClose");
		Btns(m, m.tip39, "tipClose");
		m.finishedGame = Panel("FinishedGame", canvas);
		Btns(m, m.finishedGame, "finishedGameClose");
		m.rateTip = Panel("RateTip", canvas);
		Btns(m, m.rateTip, "rateTipOkay", "rateTipClose");
		m.skip = Panel("Skip", canvas);
		m.skipQty = Make("SkipQty", m.skip, typeof(Text)).GetComponent<Text>();
		Btns(m, m.skip, "SkipUse", "IAP1Btn", "IAP3Btn", "IAP10Btn");
		// The menu object stays active while its panel child starts hidden, so InGameMenu.Toggle
		// can show the panel.
		m.menu = Make("Menu", canvas, typeof(InGameMenu));
		GameObject menuPanel = Panel("MenuPanel", m.menu);
		m.menu.GetComponent<InGameMenu>().panel = menuPanel;
		Btns(m, menuPanel, "RestartBtn", "ExitBtn", "IAPAdsBtn", "DustToggle", "CloudToggle");
		m.editPicker = Panel("EditPicker", canvas);
		Make("LayerNo", m.editPicker, typeof(Text));
		Btns(m, m.editPicker, "LevelUpBtn", "LevelDownBtn");
		foreach (string code in pieces) {
			// Each picker button's EditBtn adds its own click listener in Start and selects the
			// piece code set here.
			Make("Pick" + code, m.editPicker, typeof(Image), typeof(Button), typeof(EditBtn)).GetComponent<EditBtn>().piece = code;
		}
		// Empty objects with no components.
		m.dust = Make("Dust", null);
		m.cloud = Make("Cloud", null);
		Btns(m, canvas, "SkipToggle", "LeftBtn", "RightBtn", "UpBtn", "DownBtn", "MenuBtn", "EditorBtn");
	}

	//The shipped level files, bundled as Unity bundles TextAssets
	static string LevelText (int level) {
		return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "levels", "lvl" + level + ".json"));
	}

	/// <summary>
	/// Each prefab is built as a normal object, then Resources.Add takes its whole tree out of the
	/// scene list, so it never starts, updates or is found, and serves only as a template for
	/// Instantiate.
	/// </summary>
	static void Prefabs () {
		GameObject levelBtn = Make("LevelBtn", null, typeof(Image), typeof(Button), typeof(LevelBtn));
		LevelBtn btn = levelBtn.GetComponent<LevelBtn>();
		btn.available = new Sprite("available");
		btn.passed = new Sprite("passed");
		btn.locked = new Sprite("locked");
		Make("Text", levelBtn, typeof(Text));
		Resources.Add(levelBtn);

		GameObject beam = Make("laserBeam", null, typeof(LineRenderer), typeof(LaserBeam));
		LaserBeam laserBeam = beam.GetComponent<LaserBeam>();
		laserBeam.red = new Material("LASER-R");
		laserBeam.green = new Material("LASER-G");
		laserBeam.blue = new Material("LASER-B");
		Resources.Add(beam);

		foreach (string code in pieces) {
			Resources.Add(Piece(code));
		}
	}

	//One cell with a unit box and blank placeholder art
	static GameObject Piece (string code) {
		// Every piece takes one cell and carries the tag "Obj".
		GameObject g = Make(code, null, typeof(Obj));
		g.tag = "Obj";
		Obj o = g.GetComponent<Obj>();
		o.sizeX = 1;
		o.sizeY = 1;
		// The mirror piece gets its collider on a rotated child instead.
		if (code != "A006") {
			g.AddComponent<BoxCollider>();
		}
		switch (code) {
		case "A001":
			o.player = o.animated = true;
			Make("Model", g, typeof(Animator), typeof(PlayerModel));
			break;
		case "A003":
			o.exit = true;
			Make("ExitEffect", g, typeof(Key)).SetActive(false);
			break;
		case "A004":
			o.moveable = true;
			break;
		case "A005":
			o.crumble = true;
			break;
		case "A006":
			o.moveable = o.reflector = true;
			GameObject mirror = Make("Reflector", g, typeof(BoxCollider));
			mirror.transform.localRotation = Quaternion.Euler(0, 45, 0);
			// A thin 1.3 by 0.1 box, turned 45 degrees, lies across the cell's diagonal.
			mirror.GetComponent<BoxCollider>().size = new Vector3(1.3f, 1, 0.1f);
			break;
		case "A007":
		case "A008":
		case "A009":
			o.sensor = true;
			g.AddComponent<Light>();
			// The last digit picks the colour: A007 gives SENSOR-R, A008 gives SENSOR-G and A009
			// gives SENSOR-B.
			Make("Lens", g, typeof(Sensor), typeof(HingeJoint), typeof(Renderer)).GetComponent<Renderer>().sharedMaterial = new Material("SENSOR-" + "RGB"[code[3] - '7']);
			break;
		case "A010":
			o.portal = true;
			Make("Laser", g, typeof(Laser)).SetActive(false);
			break;
		case "A011":
		case "A012":
		case "A013":
			// A011 gives index 0, red, and A013 gives index 2, blue.
			g.AddComponent<Laser>().laserColour = colours[code[3] - '1'];
			break;
		case "A020":
			o.splitter = true;
			for (int i = 0; i < 8; i++) {
				// The splitter gets eight hidden laser children for its beams.
				Make("Laser", g, typeof(Laser)).SetActive(false);
			}
			break;
		}
		return g;
	}
}
