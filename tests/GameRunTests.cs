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

		string log = Host.Do("wait 15", "show");
		Assert.False(Global.isPlaying);
		Assert.True(Host.Find<GameManager>().panelReport.gameObject.activeSelf);
		Assert.Equal(1, CryptoPlayerPrefs.GetInt("HighScore"));
		Assert.Equal(1, CryptoPlayerPrefs.GetInt("DistanceRecord"));
		Assert.Contains("Analytics event gameOver", log);
		Assert.Contains("> score: 1,", log);
		Assert.False(Everyplay.IsRecording());
	}
}
