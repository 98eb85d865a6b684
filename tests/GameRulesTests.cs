/*
 * Exercises the game's rule code mostly by direct calls with set inputs rather than by play:
 * score, distance and difficulty from the player's x, ghost step spacing from a saved best, the
 * rank badge bands, segment intersection, and the mix of platforms, pickups, eagles and flags over
 * a hundred steps. Scene-based tests begin with Host.Play, so globals and saved preferences start
 * empty. The ghost and segment tests use Engine.Reset or pure calls instead.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameRulesTests
{
	[Fact]
	public void ScoreDistanceAndDifficultyFollowThePlayersPlace() {
		Host.Play("Game");
		GameManagerLocal local = Global.gameManagerLocal;
		Transform player = Global.player.transform;

		// At x 0, on the starting platform, GetScore leaves score and difficulty at zero even when
		// offered 5 points.
		player.position = new Vector3(0, 0.63f, 0);
		local.GetScore(5);
		Assert.Equal(0, local.score);
		Assert.Equal(0f, Global.difficultyValue);

		// At x 10 the distance score is 2, the 3 points are counted and become the high score, and
		// difficulty is 1/3.5, compared to four decimal places.
		player.position = new Vector3(10, 0.63f, 0);
		local.GetScore(3);
		Assert.Equal(2, local.distanceScore);
		Assert.Equal(3, local.score);
		Assert.Equal(3, local.highScore);
		Assert.Equal(1f / 3.5f, Global.difficultyValue, 4);

		// Zero and negative amounts leave the score unchanged at 3.
		local.GetScore(0);
		local.GetScore(-2);
		Assert.Equal(3, local.score);

		// Far out at x 4000 the distance record reads 1000 and difficulty sits between 0.99 and 1.
		player.position = new Vector3(4000, 0.63f, 0);
		local.GetScore(1);
		Assert.Equal(1000, local.distanceRecord);
		Assert.InRange(Global.difficultyValue, 0.99f, 1f);
	}

	[Theory]
	[InlineData(0, 30, 10)]
	[InlineData(100000, 100000, 30)]
	public void GhostsComeAtAFifthOfTheBestDistanceUntilFiveStepsBeforeIt(int best, int maxStep, int interval) {
		// Clears the scene so no earlier game state leaks in; a best above zero is reported on
		// board 0 before InitAutobots reads it.
		Engine.Reset();
		if (best > 0) SocialManager.ReportScore(0, best);
		AutoBotManager manager = new AutoBotManager();
		manager.InitAutobots();
		// The rank ratio is 1 at step 0 and falls to 0.5 at half the max step.
		Assert.Equal(1f, manager.GetRankRatio(0));
		Assert.Equal(0.5f, manager.GetRankRatio(maxStep / 2));

		List<int> steps = new List<int>();
		// NextStepForAutobot gives the next ghost's step, and 0 or less ends the list;
		// PrepareNextAutobot must run between calls to advance it.
		for (int step = manager.NextStepForAutobot(); step > 0; step = manager.NextStepForAutobot()) {
			steps.Add(step);
			manager.PrepareNextAutobot();
		}
		// Only gaps between earlier neighbours are checked, each within 2 of the interval; the
		// last gap is left to the next assertion.
		for (int i = 1; i < steps.Count - 1; i++) Assert.InRange(steps[i] - steps[i - 1], interval - 2, interval + 2);
		// With best 0 the last ghost lands between step 13 and 30 (30 - 10 - 7 up to 30); an empty
		// list makes this index throw.
		Assert.InRange(steps[steps.Count - 1], maxStep - interval - 7, maxStep);
	}

	[Theory]
	[InlineData(0.02f, 4, "2%")]
	[InlineData(0.03f, 3, "3%")]
	[InlineData(0.129f, 2, "12%")]
	[InlineData(0.3f, 1, "30%")]
	[InlineData(0.6f, 0, "60%")]
	public void TheRankBadgeFollowsTheRankBands(float ratio, int rank, string label) {
		Host.Play("Game");
		Transform badge = PathologicalGames.PoolManager.Pools["Effects"].Spawn("HUDRank");
		// SetRank returns the band index it chose; 0.129 gives "12%", so the label truncates
		// rather than rounds.
		Assert.Equal(rank, badge.GetComponent<HUDRank>().SetRank(ratio));
		Transform container = badge.Find("ContainerRank");
		// Exactly one of the five ContainerRank children, the one at the rank index, is active.
		for (int i = 0; i < 5; i++) Assert.Equal(i == rank, container.GetChild(i).gameObject.activeSelf);
		Assert.Equal(label, badge.Find("Label").GetComponent<UILabel>().text);
	}

	[Theory]
	[InlineData(0f, 0f, 2f, 2f, 0f, 2f, 2f, 0f, true)]
	[InlineData(0f, 0f, 1f, 1f, 0f, 2f, 2f, 0f, true)]
	[InlineData(0f, 0f, 0.9f, 0.9f, 0f, 2f, 2f, 0f, false)]
	[InlineData(0f, 0f, 2f, 0f, 0f, 1f, 2f, 1f, false)]
	public void SegmentsCrossOnlyWhereBothReach(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4, bool crossing) {
		// The second row ends exactly on the other diagonal at (1,1) and counts as crossing; the
		// third stops short at (0.9,0.9); the fourth pair are parallel horizontals.
		Assert.Equal(crossing, Utils.FasterLineSegmentIntersection(new Vector2(x1, y1), new Vector2(x2, y2), new Vector2(x3, y3), new Vector2(x4, y4)));
	}

	[Fact]
	public void PlatformsPickupsAndEaglesComeInTheirShareAndFlagsMarkTheRecordAndEveryTenthStep() {
		Host.Play("MainScreen");
		// Saving a record of 7 before the restart is what puts FlagRecord on platform 7.
		CryptoPlayerPrefs.SetInt("DistanceRecord", 7);
		Host.Restart("Game");
		Global.difficultyValue = 1f;
		Transform player = Global.player.transform;
		// Kinematic, so physics leaves the player alone and only the hand-set positions below
		// drive platform generation.
		player.GetComponent<Rigidbody>().isKinematic = true;
		// carried above the pickups, so it takes none of them
		player.position += Vector3.up * 5;
		Transform platforms = GameObject.Find("Platforms").transform;
		Dictionary<int, Transform> seen = new Dictionary<int, Transform>();
		Dictionary<int, string> flags = new Dictionary<int, string>();
		List<string> pickups = new List<string>();
		int eagles = 0;
		// Each pass moves the player one platform step and runs a frame, recording every new
		// platform with seqNum 1 to 100 once, with its flag and pickup children.
		while (seen.Count < 100) {
			foreach (Transform platform in platforms) {
				int seq = platform.GetComponent<Platform>().seqNum;
				if (seq < 1 || seq > 100 || seen.ContainsKey(seq)) continue;
				seen[seq] = platform;
				foreach (Transform child in platform) {
					if (child.name.StartsWith("Flag")) flags[seq] = child.name;
					if (child.GetComponent<Item>() != null) pickups.Add(child.name);
				}
				if (platform.GetComponent<Platform>().nextEnemy != null) eagles++;
			}
			player.position += new Vector3(GameManager.PlatformStep, 0, 0);
			Engine.Frame();
		}
		Dictionary<string, int> count = seen.Values.GroupBy(p => p.name).ToDictionary(g => g.Key, g => g.Count());
		// The hundred platforms split 50, 20, 10 and 20 across the four kinds.
		Assert.Equal(50, count["PlatformMoving"]);
		Assert.Equal(20, count["PlatformMovingRandom"]);
		Assert.Equal(10, count["PlatformNeedle"]);
		Assert.Equal(20, count["PlatformMovingSmall"]);
		// at full difficulty: a pickup on 15% of the platforms, mostly coins, and an eagle past half of them
		Assert.InRange(pickups.Count, 7, 25);
		Assert.True(pickups.Count(p => p.StartsWith("Coin")) > pickups.Count / 2);
		Assert.InRange(eagles, 35, 65);
		Assert.Equal("FlagRecord", flags[7]);
		Assert.Equal(new[] { 10, 20, 30, 40, 50, 60, 70, 80, 90, 100 }, flags.Where(f => f.Value == "FlagStep10").Select(f => f.Key).OrderBy(k => k));
	}
}
