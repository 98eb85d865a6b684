/*
 * Tracks one player's run: score, coin, combo count and distance, along with best-score and
 * best-distance records stored in CryptoPlayerPrefs. Awake registers the instance in
 * Global.gameManagerLocal. Init resets the run counters and loads the records. Start calls Init
 * only when Global.gameManager is not a network player; in network play a network hook calls it
 * instead. Each GetScore call recomputes distance from the player's x and updates the shared
 * difficulty value before adding points. UpdateAndReportRecords then sends the best values to the
 * social and analytics services at game over.
 */
using UnityEngine;
using Unibill;

public class GameManagerLocal : MonoBehaviour
{	
	public float difficultyScaleByDistance = 0.5f; // by unit length
	
	// game progress records
	public int score;		
	public int coin;
	public int comboCount;
	
	// the best record
	public int highScore;				
	public int distanceRecord;			
	public int distanceScore;			

	// target in the hierarchy
	public Transform trnScrollTarget;
	
	public bool bAlreadyWatchedAdsInThisGame;

	void Awake () {
		Global.gameManagerLocal = this;
		trnScrollTarget = GameObject.Find("ScrollTarget").transform;
	}
	
	void Start () {
		if (Global.gameManager.bNetworkPlayer) return;
		Init();
	}	
	
	public void Init() {
		if (!Unibiller.Initialised) {
			Unibiller.onBillerReady += (UnibillState state) => {
				if (state == UnibillState.SUCCESS) {
					Debug.Log(Unibiller.AllPurchasableItems.Length + " purchasable items");
				}
			};
			Unibiller.Initialise(null);
		}
		
		score = 0;
		// coin starts as the Unibill "Coin" balance. GetCoin credits both this field and Unibill,
		// while ConsumeCoin changes only this field.
		coin = (int)Unibiller.GetCurrencyBalance("Coin");
		comboCount = 0;
		
		// A missing key is written as 0, so later reads of the record always find a stored value.
		if (CryptoPlayerPrefs.HasKey("HighScore")) {
			highScore = CryptoPlayerPrefs.GetInt("HighScore");
		} else {
			highScore = 0;
			CryptoPlayerPrefs.SetInt("HighScore", highScore);
		}
		if (CryptoPlayerPrefs.HasKey("DistanceRecord")) {
			distanceRecord = CryptoPlayerPrefs.GetInt("DistanceRecord");
		} else {
			distanceRecord = 0;
			CryptoPlayerPrefs.SetInt("DistanceRecord", distanceRecord);
		}	
		
		bAlreadyWatchedAdsInThisGame = false;
	}	
	
	public void UpdateAndReportRecords(Player player) {
		// Records only ever rise, and the report sends the best values rather than this run's
		// values.
		if (score > highScore) highScore = score;
		if (distanceScore > distanceRecord) distanceRecord = distanceScore;			
		SocialManager.ReportScore(highScore, distanceRecord);
		GameAnalytics.SendGameOver(player.playerName, score, distanceScore, coin);		
	}

	public void ResetCombo() {
		comboCount = 0;
	}
		
	public void AddCombo() {
		comboCount++;
		switch (comboCount) {
		default: 
			break;
		// Social reporting fires only when the count lands exactly on 5, 10, 20, 30 or 50. After
		// ResetCombo the same milestones can be reported again.
		case 5: case 10: case 20: case 30: case 50:
			SocialManager.ReportCombo(comboCount);
			break;
		}		
	}
	
	public void ConsumeCoin(int coinToConsume) {		
		coin -= coinToConsume;
	}

	public void GetCoin(int value) {
		coin += value;
		Unibiller.CreditBalance("Coin", value);
	}

	public void GetScore(int gain) {				
		// Distance is one point per 4 world units of the player's x, rounded; x = 10 gives 2
		// (RoundToInt rounds halves to even, so 2.5 -> 2).
		distanceScore = Mathf.RoundToInt(Global.player.transform.position.x / 4);		
		Global.distancePlayed = distanceScore;
		
		float difficultyValueByDistance = Global.distancePlayed * difficultyScaleByDistance;
		// The formula d / (2.5 + d) rises from 0 toward 1 without reaching it. With the default
		// scale of 0.5, distance 5 gives d = 2.5 and a difficulty of 0.5.
		Global.difficultyValue = difficultyValueByDistance / (2.5f + difficultyValueByDistance);

		// At distance 0 the difficulty is still updated, but the gain is discarded.
		if (distanceScore == 0) {
			return;					
		}		
		if (distanceScore > distanceRecord) {
			distanceRecord = distanceScore;
		}
			
		int newScore = score + gain;
		// Only a larger total is kept, so a zero or negative gain, or one that overflows int,
		// leaves score unchanged.
		if (newScore > score) {
			score = newScore;
			if (score > highScore) {
				highScore = score;
			}				
		}
	}

}
