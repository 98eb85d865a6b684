/*
 * Runs the title screen. Start applies a fast time scale, initialises billing and localisation,
 * loads or defaults the selected character name and fades in. It then places that character on
 * stage in jump-only mode and starts a loop that spawns eagles. Button handlers do nothing while
 * bGUIDisabled is set. Otherwise they record Global.previousLevel and either load a scene after a
 * short delay or open a social overlay and later reset the stage character's animation. Pause and
 * focus loss nearly freeze scaled time, and resuming restores timeScale.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;
using Unibill;

public class MainScreenManager : MonoBehaviour {	
	
	/// <summary>
	/// Applied to Time.timeScale, so scaled waits such as WaitForSeconds pass this many times
	/// faster in real time.
	/// </summary>
	public float timeScale = 5.0f;
	
	public GameObject buttonRank;
	public GameObject buttonRankAndroid;
	public GameObject buttonAchievementAndroid;
	
	private bool bGUIDisabled;
	
	private UnityRandom urand;
	
	private Transform playerOnStage;

	void Start () {
		Time.timeScale = timeScale;
		Global.isPlaying = true;
		
		bGUIDisabled = false;
					
		// The seed is the milliseconds since the game started.
		urand = new UnityRandom((int)(Time.realtimeSinceStartup * 1000f));
				
		if (!Unibiller.Initialised) {
			Unibiller.onBillerReady += (UnibillState state) => {
				if (state == UnibillState.SUCCESS) {
					Debug.Log(Unibiller.AllPurchasableItems.Length + " purchasable items");
				}
			};
			Unibiller.Initialise(null);
		}
		
		if (Application.systemLanguage == SystemLanguage.Korean) {
			Localization.language = "Korean";
		} else {
			Localization.language = "English";
		}

		// for the first time
		if (!CryptoPlayerPrefs.HasKey("SelectedPlayer")) {
			// On first run this stores the current Global.selectedPlayerName, which may be empty.
			// The empty case is replaced with the default further down.
			CryptoPlayerPrefs.SetString("SelectedPlayer", Global.selectedPlayerName);
		}
		Global.selectedPlayerName = CryptoPlayerPrefs.GetString("SelectedPlayer");
		
		// fade-in effect
		GameObject goFadeIn = GameObject.Find("FadeIn");
		if (goFadeIn != null) {
			UIWidget uiwidgetFadeIn = goFadeIn.GetComponent<UIWidget>();
			uiwidgetFadeIn.alpha = 1.0f;
			TweenAlpha tweenFadeIn = goFadeIn.AddComponent<TweenAlpha>();
			tweenFadeIn.from = 1.0f;
			tweenFadeIn.to = 0.0f;
			tweenFadeIn.duration = 0.5f;
			tweenFadeIn.ignoreTimeScale = true;
		}
		
		buttonRank.SetActive(false);
		if (Global.selectedPlayerName == string.Empty) {
			Global.selectedPlayerName = Global.DefaultPlayerName;
			CryptoPlayerPrefs.SetString("SelectedPlayer", Global.selectedPlayerName);
		}
		Debug.Log("selected player = " + Global.selectedPlayerName);
		PutPlayerToStage(Global.selectedPlayerName);

		StartCoroutine(SpawnEagle());		
	}

	
	void PutPlayerToStage(string playerName) {	
		// Without a "Player" pool nothing is placed and playerOnStage stays null.
		if (!PoolManager.Pools.ContainsKey("Player")) return;
		SpawnPool poolPlayer = PoolManager.Pools["Player"];
		Transform trnPlayer = poolPlayer.Spawn(playerName, Vector3.zero, Quaternion.identity);			
		trnPlayer.parent = GameObject.Find("Players").transform;		
		// The position is local to the "Players" object the character is parented to.
		trnPlayer.localPosition = new Vector3(0, 0.63f, 0);
		Player player = trnPlayer.GetComponent<Player>();
		player.bJumpYOnly = true;
		playerOnStage = trnPlayer;
	}
	
	public void OnClickButtonPlay() {
		if (bGUIDisabled) return;		
		StartCoroutine(DelayedLoadLevel("Game"));
	}
	
	public void OnClickButtonPlay2p() {
		if (bGUIDisabled) return;		
		StartCoroutine(DelayedLoadLevel("Game2p"));
	}

	public void OnClickButtonShop() {
		if (bGUIDisabled) return;
		StartCoroutine(DelayedLoadLevel("Shop"));
	}

	private IEnumerator DelayedLoadLevel(string levelName) {
		// WaitForSeconds uses scaled time, so at timeScale 5 this half second lasts about 0.1 real
		// seconds.
		yield return new WaitForSeconds(0.5f);
		Global.previousLevel = Application.loadedLevel;
		Application.LoadLevel(levelName);
	}
	
	public void OnClickButtonRank() {		
		if (bGUIDisabled) return;
		Global.previousLevel = Application.loadedLevel;
		SocialManager.ShowLeaderboard();			
		StartCoroutine(DelayedPlayerAnimationReset());
	}
	
	public void OnClickButtonAchievement() {		
		if (bGUIDisabled) return;
		Global.previousLevel = Application.loadedLevel;
		SocialManager.ShowAchievement();
		StartCoroutine(DelayedPlayerAnimationReset());
	}
	
	private IEnumerator DelayedPlayerAnimationReset() {
        // Multiplying by timeScale cancels the speed-up: at 5 it waits 2.5 scaled seconds, about
        // 0.5 real seconds.
        yield return new WaitForSeconds(0.5f * Time.timeScale);
        Player player = playerOnStage.GetComponent<Player>();         
		player.PlayIdleAnimation();
	}

	
	public void ResetAllAchievements() {		
		Debug.LogError("ResetAllAchievements() is removed");
	}

	void OnApplicationPause(bool pauseStatus) {		
		if (pauseStatus) {
			// A tiny nonzero scale, rather than 0, is used to nearly stop scaled time.
			Time.timeScale = 0.000001f;
		} else {
			Time.timeScale = timeScale;
		}
	}

	void OnApplicationFocus(bool focusState) {
        if (focusState) {
            Time.timeScale = timeScale;
        } else {
            Time.timeScale = 0.000001f;
        }       
    }
	
	/// <summary>
	/// Each call waits, spawns one eagle, then starts a new copy of itself, so eagles keep arriving
	/// at random intervals while this object runs coroutines.
	/// </summary>
	IEnumerator SpawnEagle() {
		// ScreenToWorldPoint at a depth of minus the camera's z gives the screen corners on the z
		// = 0 plane when the camera looks along +z.
		Vector3 left_bottom = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, -Camera.main.transform.position.z));
		Vector3 right_top = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, -Camera.main.transform.position.z));
        
        SpawnPool poolEnemy = PoolManager.Pools["Enemy"];		
		Transform trnEnemies = GameObject.Find("Enemies").transform;
		
		// Eagles start 2 units beyond the visible right edge.
		float spawn_x = right_top.x + 2;		
		
		// The wait is in scaled time, so at timeScale 5 the pause is a fifth as long in real time.
		float waitTime = urand.Range (7, 15);
		yield return new WaitForSeconds(waitTime);
		
		// Maps urand.Value() linearly onto the band from 2 above the bottom edge to 2 below the
		// top. For example, 0.5 with edges at -5 and 5 gives y = 0.
		float spawn_y = urand.Value() * (right_top.y - 2 - (left_bottom.y + 2)) + (left_bottom.y + 2);		
		poolEnemy.Spawn("EagleHorizontal", new Vector3(spawn_x, spawn_y, Random.Range(1.5f, 3.0f)),Quaternion.identity,trnEnemies);
		
		StartCoroutine(SpawnEagle());
	}
}
