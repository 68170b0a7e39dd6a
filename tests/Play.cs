using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

//The engine stand-in has static state, so tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Boots the game on a temporary copy of the shipped levels and plays it by typed commands, as a player does.</summary>
public abstract class Play : IDisposable {
	protected readonly string dir = Path.Combine(Path.GetTempPath(), "lasers-" + Guid.NewGuid());
	protected readonly StringWriter log = new StringWriter();

	protected Play () {
		Directory.CreateDirectory(dir);
		foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "levels"))) {
			File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
		}
		Console.SetOut(log);
		Program.Boot(dir);
	}

	public void Dispose () {
		Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
		Directory.Delete(dir, true);
	}

	protected static void Run (params string[] lines) {
		foreach (string line in lines) {
			Program.Run(line);
		}
	}

	protected static void Step (string direction) { Run("key " + direction, "wait 0.4"); }

	//The screen point over a cell in the editor's top view
	protected static string At (int x, int z) { return (540 + (x - 7) * 72) + " " + (960 + (z - 7) * 72); }

	protected static GameData Data { get { return GameObject.Find("GameData").GetComponent<GameData>(); } }

	//Active or not
	protected static GameObject Any (string name) { return Engine.objects.First(g => g.name == name); }

	protected static Vector3 Pos (string name) { return GameObject.Find(name).transform.position; }

	protected static AudioSource[] Sfx { get { return GameObject.Find("Manager").GetComponents<AudioSource>(); } }

	protected string Save { get { return File.ReadAllText(Path.Combine(dir, "gD.json")); } }

	/// <summary>Opens a level from its button in the menu, the levels before it passed.</summary>
	protected void StartLevel (int level) {
		if (level > 1) {
			Data.SetLevelPassed(level - 1);
			Program.Boot(dir);
		}
		Run("click LevelBtn(Clone) " + level, "wait 0.6");
	}
}
