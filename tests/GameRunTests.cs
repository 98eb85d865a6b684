/*
 * Plays whole runs through Host commands. The first jumps once, then waits until the scrolling
 * view leaves the player behind, checking the score, the saved records, the report panel and the
 * printed game-over analytics. The second moves the next platform downward by hand and checks that
 * landing on it scores once and keeps the player on it.
 */
using UnityEngine;
using Xunit;

public class GameRunTests
{
	[Fact]
	public void ALandingScoresAndBeingScrolledOutEndsTheGameWithTheRecordsSaved() {
		Host.Play("Game", "wait 0.5", "tap", "wait 1.5");
		Assert.Equal(1, Global.gameManagerLocal.score);
		Assert.Equal(1, Global.gameManagerLocal.distanceScore);
		Assert.True(Global.isPlaying);

		// The output of these commands is captured so the analytics lines printed at game over can
		// be searched.
		string log = Host.Do("wait 15", "show");
		Assert.False(Global.isPlaying);
		Assert.True(Host.Find<GameManager>().panelReport.gameObject.activeSelf);
		Assert.Equal(1, CryptoPlayerPrefs.GetInt("HighScore"));
		Assert.Equal(1, CryptoPlayerPrefs.GetInt("DistanceRecord"));
		Assert.Contains("Analytics event gameOver", log);
		Assert.Contains("> score: 1,", log);
		Assert.False(Everyplay.IsRecording());
	}

	[Fact]
	public void ALandingOnAPlatformGoingDownIsScoredOnce() {
		// two jumps on, to a platform with no needle ball
		Host.Play("Game", "wait 0.5", "tap", "wait 1", "tap", "wait 1");
		Transform next = Global.player.currentSupportingPlatform.GetComponent<Platform>().nextPlatform;
		// down 4 in 4 s, as PlatformMoving moves its platforms
		iTween.MoveTo(next.gameObject, iTween.Hash("y", -4f, "time", 4f, "easetype", "linear"));
		Host.Do("tap");
		// Waits up to one second for the landing on the moving platform.
		Assert.True(Host.WaitUntil(() => Global.player.currentSupportingPlatform == next && Global.player.bReadyToJump, 1));
		int score = Global.gameManagerLocal.score;
		// Riding down for 0.3 s must neither add score nor lose the platform; the player stays
		// 0.63 above it to one decimal.
		Host.Do("wait 0.3");
		Assert.Same(next, Global.player.currentSupportingPlatform);
		Assert.Equal(score, Global.gameManagerLocal.score);
		Assert.Equal(next.position.y + 0.63f, Global.player.transform.position.y, 1);
	}
}
