/*
 * Checks GameData's limits and two movement rules. Scores and passes only rise, setting level 71
 * leaves the level at 1, and skip changes add to the count; all of these survive a reboot. On
 * level 2, steps onto gaps and blocked pushes change nothing.
 */
using UnityEngine;
using Xunit;

public class RuleTests : Play {
	[Fact]
	public void GameDataKeepsOnlyHigherScoresLevelsUpTo70RisingPassesAndAddsSkips () {
		Data.SetScore(5);
		Data.SetScore(3);
		Assert.Equal(5, Data.GetScore());
		Data.SetLevel(71);
		Assert.Equal(1, Data.GetLevel());
		Data.SetLevelPassed(4);
		Data.SetLevelPassed(2);
		Assert.Equal(4, Data.GetLevelPassed());
		// The skip count starts at 2, so this adds -1 to give 1.
		Data.SetSkipQty(-1);
		Assert.Equal(1, Data.GetSkipQty());
		Program.Boot(dir);
		Assert.Equal(new[] { 5, 4, 1 }, new[] { Data.GetScore(), Data.GetLevelPassed(), Data.GetSkipQty() });
	}

	[Fact]
	public void NoStepOntoAGapAndAFailedPushMovesNothing () {
		StartLevel(2);
		Step("up");
		Assert.Equal(new Vector3(0, 1, 0), Pos("A001"));
		Step("right");
		Step("right");
		Step("right");
		Assert.Equal(new Vector3(2, 1, 0), Pos("A001"));
		Assert.Equal(new Vector3(3, 1, 0), Pos("A004"));
		Step("up");
		Step("up");
		Run("wait 3");
		Step("down");
		Assert.Equal(new Vector3(2, 1, 2), Pos("A001"));
	}
}
