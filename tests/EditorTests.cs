/*
 * Plays the level editor through typed commands. Opening it turns the camera orthographic. Pieces
 * are picked, dragged onto cells, raised a layer, turned and removed. Closing it writes lvl1.json,
 * which Level reads back from the test folder.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EditorTests : Play {
	string Level (int level) { return File.ReadAllText(Path.Combine(dir, "lvl" + level + ".json")); }

	[Fact]
	public void EditorPlacesRotatesLayersRemovesAndSavesThenChangesLevel () {
		StartLevel(1);
		Run("click EditorBtn");
		Assert.True(Camera.main.orthographic);
		Assert.Equal("0", GameObject.Find("LayerNo").GetComponent<Text>().text);
		// At(2, 0) is screen point 180 456 and At(3, 0) is 252 456, so the piece is dragged one
		// cell along x. Key 1 puts it on layer 1, which is why its y ends at 1.
		Run("click PickA004", "key 1", "down " + At(2, 0), "drag " + At(3, 0), "up " + At(3, 0), "key r");
		Assert.Equal("1", GameObject.Find("LayerNo").GetComponent<Text>().text);
		Assert.Equal(new Vector3(3, 1, 0), Pos("A004"));
		Assert.Equal(90, GameObject.Find("A004").transform.eulerAngles.y, 3);
		Run("right " + At(0, 0));
		Assert.Null(GameObject.Find("A001"));
		Run("click EditorBtn");
		Assert.False(Camera.main.orthographic);
		string saved = Level(1);
		Assert.Contains("{\"name\":\"A004\",\"x\":3.0,\"y\":1.0,\"z\":0.0,\"r\":90", saved);
		Assert.DoesNotContain("A001", saved);

		Run("click EditorBtn", "click LevelUpBtn", "wait 0.1");
		Assert.Equal("2", GameObject.Find("LevelNo").GetComponent<Text>().text);
		Run("click EditorBtn", "click LevelDownBtn", "wait 0.1");
		Assert.Equal("1", GameObject.Find("LevelNo").GetComponent<Text>().text);
	}

	[Fact]
	public void DropOutsideTheGridOrOntoATakenCellDiscardsThePiece () {
		StartLevel(1);
		Run("click EditorBtn", "click PickA002", "down " + At(6, 0), "up " + At(3, 0));
		// An x of -180 lies left of every cell (cell 0 is at x 36), so this drop falls off the
		// grid.
		Run("down " + At(6, 0), "up -180 " + At(0, 0).Split(' ')[1]);
		Run("down " + At(0, 0), "up " + At(0, 0));
		Assert.Equal(5, Engine.objects.Count(g => g.name == "A002" || g.name == "A003"));
		Run("click EditorBtn");
		Assert.Equal(4, Level(1).Split("A002").Length - 1);
	}
}
