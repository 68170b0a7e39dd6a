/*
 * Checks the main menu after a boot. Level buttons show passed, available and locked looks and
 * open only unlocked levels, and the list scrolls within limits. Sound and music toggle and are
 * saved, ad removal waits for a delivered purchase, links open, progress survives a reboot, and
 * sign-in and an achievement are logged.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using CompleteProject;
using Xunit;

public class MenuTests : Play {
	/// <summary>
	/// Level buttons are children of one parent in level order, so level n is child n - 1.
	/// </summary>
	static Image Look (int level) { return GameObject.Find("LevelBtn(Clone)").transform.parent.GetChild(level - 1).GetComponent<Image>(); }

	[Fact]
	public void LevelSelectShowsEachLevelsLookAndScrollsWithinBounds () {
		Data.SetLevelPassed(2);
		Program.Boot(dir);
		Assert.Equal(70, Engine.objects.Count(g => g.name == "LevelBtn(Clone)"));
		Assert.Equal("passed", Look(2).sprite.name);
		Assert.Equal("available", Look(3).sprite.name);
		Assert.Equal("locked", Look(4).sprite.name);
		Assert.False(Look(4).GetComponent<Button>().interactable);
		// With only 2 passed, level 4 is locked, so clicking it leaves the menu in place.
		Run("click LevelBtn(Clone) 4", "wait 1");
		Assert.NotNull(GameObject.Find("ManagerMenu"));

		Transform scroller = GameObject.Find("Scroller").transform;
		// The scroller starts at y -1110. A drag from screen y 500 to 800 moves it by the same
		// 300, to -810, while a drag to 9000 stops at the limit of 1000.
		Assert.Equal(-1110.0f, scroller.localPosition.y);
		Run("down 540 500", "drag 540 800", "up 540 800");
		Assert.Equal(-810.0f, scroller.localPosition.y);
		Run("down 540 500", "drag 540 9000", "up 540 9000");
		Assert.Equal(1000.0f, scroller.localPosition.y);
	}

	[Fact]
	public void LevelButtonSavesTheLevelAndOpensItsGame () {
		Data.SetLevelPassed(1);
		Program.Boot(dir);
		Run("click LevelBtn(Clone) 2", "wait 0.6");
		// Save reads gD.json from the test folder, so the chosen level is already on disk.
		Assert.Contains("\"level\":2,", Save);
		Assert.Contains("Scene: GameScene", log.ToString());
		Assert.Equal("2", GameObject.Find("LevelNo").GetComponent<Text>().text);
	}

	[Fact]
	public void SoundAndMusicButtonsToggle () {
		AudioSource music = GameObject.Find("MusicManager").GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		Run("click SoundBtn");
		Assert.False(Data.GetSound());
		Assert.Equal("sound-off", GameObject.Find("SoundBtn").GetComponent<Image>().sprite.name);
		Run("click MusicBtn");
		Assert.False(music.isPlaying);
		Assert.Equal("music-off", GameObject.Find("MusicBtn").GetComponent<Image>().sprite.name);
		Run("click SoundBtn", "click MusicBtn");
		Assert.True(Data.GetSound());
		Assert.True(music.isPlaying);
		Assert.Contains("\"sound\":true,\"music\":true", Save);
	}

	[Fact]
	public void RemovingAdsIsUnpaidUntilTheStoreDeliversIt () {
		Run("click AdsBtn", "wait 0.1");
		Assert.Contains("OnPurchaseFailed: FAIL. Product: 'its.removeads'", log.ToString());
		Assert.True(Data.GetAds());
		Assert.NotNull(GameObject.Find("AdsBtn"));

		// The stub store declines, so the removal is delivered by calling ProcessPurchase
		// directly. After a reboot the button is gone, and finishing a level neither requests nor
		// plays an ad.
		GameObject.Find("Purchaser").GetComponent<Purchaser>().ProcessPurchase(new PurchaseEventArgs(new Product(new ProductDefinition("its.removeads", ProductType.NonConsumable))));
		Assert.False(Data.GetAds());
		Program.Boot(dir);
		Assert.Null(GameObject.Find("AdsBtn"));
		StartLevel(1);
		Run("key .", "wait 5");
		Assert.DoesNotContain("Request Ad", log.ToString());
		Assert.DoesNotContain("Play Ad", log.ToString());
	}

	[Fact]
	public void LinksOpenTheirAddresses () {
		Run("click MoreGamesBtn", "click FBLike", "click GPlus");
		Assert.Contains("OpenURL: https://play.google.com/store/apps/developer?id=examplestudio", log.ToString());
		Assert.Contains("OpenURL: https://www.facebook.com/examplestudiopage", log.ToString());
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.examplestudio.games.intoTheSky", log.ToString());
	}

	[Fact]
	public void ProgressIsReadBackOnTheNextBoot () {
		StartLevel(1);
		Run("key .", "wait 5");
		// The reboot reads progress back: level 1 passed and level 2 current.
		Program.Boot(dir);
		Assert.Equal(1, Data.GetLevelPassed());
		Assert.Equal(2, Data.GetLevel());
		Assert.Equal("passed", Look(1).sprite.name);
		Assert.Equal("available", Look(2).sprite.name);
	}

	[Fact]
	public void SignsInAtBootAndReportsTheLevel10Achievement () {
		Assert.Contains("My ID: local-player", log.ToString());
		StartLevel(10);
		Run("key .");
		Assert.Contains("Achievement reported: ACHIEVEMENT_ID_LEVEL_10", log.ToString());
	}
}
