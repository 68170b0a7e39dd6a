/*
 * Plays whole levels through typed commands and checks how the game reacts. It covers level
 * loading (also from the packaged asset on Android), moving, pushing and crumbling tiles,
 * reflected, ported and split beams reaching sensors, finishing levels with the rating prompt and
 * the last level, skips and their purchase, the menu, interstitial ads and sound. Each test starts
 * from its own boot on a fresh copy of the level files.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using CompleteProject;
using Xunit;

public class GameTests : Play {
	static string Text (string name) { return GameObject.Find(name).GetComponent<Text>().text; }

	[Fact]
	public void LevelLoadsWithItsNumberAndTipAndOnAndroidFromItsTextAsset () {
		StartLevel(1);
		Assert.Equal("1", Text("LevelNo"));
		Assert.True(GameObject.Find("Tip01").activeSelf);
		Assert.Equal(new Vector3(4, 0, 0), Pos("A003"));
		Run("click tipClose");
		Assert.Null(GameObject.Find("Tip01"));

		Data.SetLevelPassed(2);
		Program.Boot(dir);
		// Booting again with level 2 passed unlocks level 3. With the platform set to Android and
		// lvl3.json deleted, the level still loads, so it is read from its text asset, and no file
		// is written back.
		Application.platform = RuntimePlatform.Android;
		File.Delete(Path.Combine(dir, "lvl3.json"));
		Run("click LevelBtn(Clone) 3", "wait 0.6");
		Assert.Equal(new Vector3(3, 1, 4), Pos("A007"));
		Assert.False(File.Exists(Path.Combine(dir, "lvl3.json")));
	}

	[Fact]
	public void PlayerMovesByKeyTouchAndArrowPushesABlockAndCrumblesATile () {
		StartLevel(2);
		Run("key right");
		Assert.Equal("pushing", Any("Model").GetComponent<Animator>().state);
		Run("wait 0.4");
		Assert.Equal("idle", Any("Model").GetComponent<Animator>().state);
		Assert.Equal(new Vector3(1, 1, 0), Pos("A001"));
		Assert.Equal(new Vector3(2, 1, 0), Pos("A004"));
		// The touch acts as another move to the right: block A004 goes from x 2 to 3.
		Run("touch 900 1500 Began", "wait 0.4");
		Assert.Equal(new Vector3(3, 1, 0), Pos("A004"));
		Run("click UpBtn");
		Assert.Equal("walk", Any("Model").GetComponent<Animator>().state);
		Run("wait 0.4");
		Assert.Equal(new Vector3(2, 1, 1), Pos("A001"));
		// Stepping up sinks tile A005 below y -0.1 at once, and three seconds later
		// GameObject.Find no longer finds it.
		Step("up");
		Assert.True(Pos("A005").y < -0.1f);
		Run("wait 3");
		Assert.Null(GameObject.Find("A005"));
	}

	[Fact]
	public void ReflectedLaserLightsItsSensorAndOpensTheExitUntilBlocked () {
		StartLevel(3);
		Assert.Equal(500, Any("Lens").GetComponent<HingeJoint>().motor.targetVelocity);
		Assert.True(GameObject.Find("ExitEffect").activeSelf);
		Step("right");
		Step("up");
		Run("wait 0.2");
		Assert.Equal(new Vector3(1, 1, 2), Pos("A004"));
		// Pushing A004 into (1, 1, 2) stops the lens motor and turns the exit effect off. Any is
		// used here because it also finds inactive objects.
		Assert.Equal(0, Any("Lens").GetComponent<HingeJoint>().motor.targetVelocity);
		Assert.False(Any("ExitEffect").activeSelf);
		Step("down");
		Step("right");
		Step("right");
		Step("right");
		Run("wait 3");
		Assert.Equal("3", Text("LevelNo"));
	}

	[Fact]
	public void BeamCrossesAPortalPairAndASplitterOntoTwoSensors () {
		StartLevel(4);
		Assert.True(Sfx[3].isPlaying);
		Assert.True(Sfx[1].isPlaying);
		Run("wait 0.5");
		// Of the ten objects named Laser, in Engine.objects order, only the second to fourth are
		// active after half a second.
		Assert.Equal(new[] { false, true, true, true, false, false, false, false, false, false },
			System.Array.ConvertAll(Engine.objects.FindAll(g => g.name == "Laser").ToArray(), g => g.activeSelf));
		Assert.True(GameObject.Find("ExitEffect").activeSelf);
	}

	[Fact]
	public void FinishingLoadsTheNextLevelAskForARatingOnLevel6AndEndsOnLevel70 () {
		StartLevel(1);
		Step("right");
		Step("right");
		Step("right");
		Step("right");
		Run("wait 4");
		Assert.Equal("2", Text("LevelNo"));

		StartLevel(6);
		// Pressing "." and waiting completes the level without any moves; after level 6 this
		// brings up the rating prompt.
		Run("key .", "wait 5");
		Assert.True(GameObject.Find("RateTip").activeSelf);
		Run("click rateTipOkay", "wait 4.1");
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.games.intoTheSky", log.ToString());
		Assert.Equal("7", Text("LevelNo"));

		StartLevel(70);
		Run("key .", "wait 5");
		Assert.True(GameObject.Find("FinishedGame").activeSelf);
		Run("click finishedGameClose", "wait 4.1");
		Assert.NotNull(GameObject.Find("ManagerMenu"));
		Assert.Equal(70, Data.GetLevelPassed());
	}

	[Fact]
	public void SkipsFinishTheLevelAreUnpaidAndAPackAddsThree () {
		StartLevel(1);
		Run("click SkipToggle");
		Assert.Equal("2", Text("SkipQty"));
		Run("click IAP3Btn");
		Assert.Contains("OnPurchaseFailed: FAIL. Product: 'its.skip3'", log.ToString());
		// The stub store declines every purchase, so the pack is delivered by calling
		// ProcessPurchase directly: 2 + 3 = 5 skips.
		GameObject.Find("Purchaser").GetComponent<Purchaser>().ProcessPurchase(new PurchaseEventArgs(new Product(new ProductDefinition("its.skip3", ProductType.Consumable))));
		Assert.Equal("5", Text("SkipQty"));
		// Using a skip spends one (5 - 1 = 4) and moves on to level 2.
		Run("click SkipUse", "wait 4.1");
		Assert.Equal(4, Data.GetSkipQty());
		Assert.Equal("2", Text("LevelNo"));
	}

	[Fact]
	public void MenuOpensAndClosesRestartsAndExits () {
		StartLevel(1);
		Run("click MenuBtn");
		Assert.True(GameObject.Find("MenuPanel").activeSelf);
		Run("click MenuBtn");
		Assert.Null(GameObject.Find("MenuPanel"));
		Step("right");
		Run("click MenuBtn", "click RestartBtn", "wait 2.1");
		Assert.Equal(new Vector3(0, 1, 0), Pos("A001"));
		Run("click MenuBtn", "click ExitBtn", "wait 1.1");
		Assert.NotNull(GameObject.Find("ManagerMenu"));
	}

	[Fact]
	public void InterstitialIsRequestedAtStartShownOnRestartAndRequestedAgain () {
		StartLevel(1);
		// At level start the ad request is logged before the level's design event. A restart shows
		// the interstitial and then requests the next one.
		Assert.EndsWith("Request Ad\nDesign event: Game Start 1\n", log.ToString());
		Run("click MenuBtn", "click RestartBtn", "wait 1.6");
		Assert.EndsWith("Interstitial shown: YOUR_AD_UNIT_ID\nRequest Ad\n", log.ToString());
	}

	[Fact]
	public void SoundEffectsPlayOnlyWhileSoundIsOn () {
		StartLevel(1);
		Run("click SkipToggle");
		Assert.True(Sfx[0].isPlaying);
		// SoundBtn on the menu turns sound off, so the same click on the next start plays no
		// effect.
		Run("click MenuBtn", "click ExitBtn", "wait 1.1", "click SoundBtn");
		StartLevel(1);
		Run("click SkipToggle");
		Assert.False(Sfx[0].isPlaying);
	}
}
