using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections.Generic;
using Zephyr.Utils;
using System;
using GoogleMobileAds.Api;

    public class GameAd : Singleton<GameAd> {
	
	public enum AdType {
		None = 0,
		UnityAds,		
		iAd,
		AdMob,
		AudienceNetwork,
	};
	
	public bool okToShowUnityAds = false;
	public bool okToShowIAd = false;
	public bool okToShowAdMob = false;
	public bool okToShowAudienceNetwork = false;

	public GameObject adStatusReceiver;
	
	public AdType adType = AdType.None;
	
	private bool adShown = false;

	private InterstitialAd admobInterstitial;
	private bool adMobLoading = false;

	public static bool IsAudienceNetworkReady = false;

	public static bool IsAdMobReady = false;
	
	public static bool IsReady {
		get {
			return ((Advertisement.isInitialized && Advertisement.IsReady()) || (CheckIAdReady || IsAdMobReady || IsAudienceNetworkReady));
		}
	}

	public static bool CheckIAdReady {
		get {
			return false;
		}
	}

	public bool IsSelectedAdReady {
		get {
			bool ready = false;
			switch (adType) {
				case AdType.UnityAds:
					ready = (Advertisement.isInitialized && Advertisement.IsReady());
					break;
				case AdType.AdMob:
					ready = (admobInterstitial != null && admobInterstitial.IsLoaded());
					break;
				case AdType.iAd:
#if UNITY_IOS
			ready = CheckIAdReady;
#endif
					break;
				case AdType.AudienceNetwork:
					break;
			}

			return ready;
		}
	}
	
    public override void Awake() {
        base.Awake();

        if (!bAboutToDestroy) {
            InitFull();
        }
    }
	
	void Start() {
		 
	}
	
	public void Init() {
		
		adShown = false;
		adMobLoading = false;
	}
	
	public void InitFull() {
		Init();

		if (Advertisement.isSupported && !Advertisement.isInitialized) {
		}

		InitAdMob();
	}

	void InitAdMob() {
        Debug.Log("InitAdMob");
        IsAdMobReady = false;
		adMobLoading = false;
		if (admobInterstitial != null) {
			admobInterstitial.Destroy();
		}

		admobInterstitial = new InterstitialAd("YOUR_ADMOB_INTERSTITIAL_UNIT_ID");

		// Called when an ad request has successfully loaded.
		admobInterstitial.AdLoaded += AdMobInterstitialLoaded;
		// Called when an ad request failed to load.
		admobInterstitial.AdFailedToLoad += AdMobInterstitialFailed;

		// Called when the ad is closed.
		admobInterstitial.AdClosed += AdMobInterstitialClosed;
	}

	void Clear() {
		if (admobInterstitial != null) {
				admobInterstitial.Destroy();
				admobInterstitial = null;
		}


    }
		
	public void Reset() {
		Clear();
        InitFull();
	}
	
	public void ResetShownState() {
		adShown = false;
	}

	void OnEnable() {
		if (bAboutToDestroy) return;
			adShown = false;

		IsAdMobReady = admobInterstitial.IsLoaded();

		if(!IsAdMobReady) {			
			Debug.Log("this.admobInterstitial.LoadAd()");
			adMobLoading = true;
			admobInterstitial.LoadAd(createAdRequest());
		}
	}
	
	void OnDestroy() {
			Debug.Log("OnDestroy...");
		Clear();

			if(admobInterstitial != null) {
			admobInterstitial.Destroy();
			admobInterstitial = null;
			}

	}
	
	void Update() {
		if (okToShowUnityAds) {
			if (Advertisement.isInitialized) {
				if (!adShown && Advertisement.IsReady()) {
					adShown = true;
					okToShowUnityAds = false;
					
					var _options = new ShowOptions { resultCallback = HandleShowResult };

					Debug.Log("Advertisement Show");
                    Advertisement.Show("rewardedVideoZone", _options);
					
					
				} else {
					Debug.LogError("not ready: " + adShown + ", " + Advertisement.IsReady());
				}
			} else {
				Debug.LogError("not initialized");
			}
		}


		if (okToShowAdMob && !adShown && admobInterstitial.IsLoaded()) {
			adShown = true;
			okToShowAdMob = false;
			
			Debug.Log("AdMob Show");
			admobInterstitial.Show();
		}
	}

	AdRequest createAdRequest() {
		return new AdRequest.Builder()			
			.TagForChildDirectedTreatment(false)
			.AddExtra("color_bg", "9B30FF")
			.Build();
	}
	
	// AdMob
	void AdMobInterstitialLoaded(object sender, EventArgs args) {
		Debug.Log("AdMobInterstitialLoaded()");			
		adMobLoading = false;			
		IsAdMobReady = true;
	}
	void AdMobInterstitialFailed(object sender, EventArgs args) {
		AdFailedToLoadEventArgs failArgs = (AdFailedToLoadEventArgs)args;
		
		Debug.Log("AdMobInterstitialFailed(): " + failArgs.Message);
		
		adMobLoading = false;
		IsAdMobReady = false;

		
		Debug.Log("this.admobInterstitial.LoadAd()");
		adMobLoading = true;
		admobInterstitial.LoadAd(createAdRequest());
		
		HandleShowResult(ShowResult.Failed);
	}
	
	void AdMobInterstitialClosed(object sender, EventArgs args) {
		IsAdMobReady = false;
		Invoke("AdMobInterstitialClosed_invoked", 0.1f * Time.timeScale);
	}

	void AdMobInterstitialClosed_invoked() {
		Debug.Log("this.admobInterstitial.LoadAd()");
		admobInterstitial.LoadAd(createAdRequest());
		
		HandleShowResult(ShowResult.Finished);
	}
	
	void HandleShowResult(ShowResult result) {
		Debug.Log(result.ToString());
				
		Debug.Log("Ads OK!");
		GameObject go = GameObject.Find("GameManager");
		if (go != null) {
			GameManager mgr = go.GetComponent<GameManager>();
			mgr.SendMessage("AdsClosed", (result == ShowResult.Finished));
		}
	}
	
	public int SelectAds() {
		int selRate = 0;
		List<AdType> adsList = new List<AdType>();
		
		if (Advertisement.isInitialized && Advertisement.IsReady()) {
			adsList.Add(AdType.UnityAds);
		}

		if (IsAdMobReady) {
			adsList.Add(AdType.AdMob);
		} else {

			if(!adMobLoading) {
				InitAdMob();

				Debug.Log("this.admobInterstitial.LoadAd()");
				adMobLoading = true;
				admobInterstitial.LoadAd(createAdRequest());
			}
        }

		Debug.Log("GameAd.IsAdMobReady = " + IsAdMobReady);

		if (adsList.Count == 0) {
			Debug.Log("No Ad is available now");
			return selRate;
		}
		
		int retryCount = 0;
		bool retryFlag = false;
		do {
			retryFlag = false;
		
			int index = UnityEngine.Random.Range(0, adsList.Count);
			adType = adsList[index];
			Debug.Log("try " + retryCount + ": " + adType + " " + index + " out of " + adsList.Count + " ads");
			
			switch (adType) {
			case AdType.UnityAds:
				selRate = 50;
				break;
			
			case AdType.iAd:
				selRate = 40;
				break;
			
			case AdType.AdMob:
					IsAdMobReady = admobInterstitial.IsLoaded();

					if (!IsAdMobReady) {
						Debug.Log("this.admobInterstitial.LoadAd()");
						adMobLoading = true;
						admobInterstitial.LoadAd(createAdRequest());

						retryFlag = true;
					} else {
						Debug.Log("AdMob is already loaded");
					}
					selRate = 40;
				break;
			
			case AdType.AudienceNetwork:
				selRate = 40;
				break;
			}

			if (!retryFlag)
				break;
			++retryCount;
		} while(retryCount < 5);
		
		return selRate;
	}
	
	public bool IsAdStillValid() {
		bool ret = true;
		switch(adType) {
			case AdType.UnityAds :
				ret = (Advertisement.isInitialized && Advertisement.IsReady());
				break;
			
			case AdType.iAd :
				ret = CheckIAdReady;
				break;
						
			case AdType.AdMob :
				ret = IsAdMobReady;
				break;
			
			case AdType.AudienceNetwork :
				ret = IsAudienceNetworkReady;
				break;
		}
		return ret;
	}
	
	public void SetOKtoShowAds(bool flag) {
		if (flag) {
			switch (adType) {
				case AdType.UnityAds :
					okToShowUnityAds = true;
					okToShowIAd = false;
					okToShowAdMob = false;
					okToShowAudienceNetwork = false;
					break;
				
				case AdType.iAd :
					okToShowUnityAds = false;
					okToShowIAd = true;
					okToShowAdMob = false;
					okToShowAudienceNetwork = false;
					break;
				
				case AdType.AdMob :
					okToShowUnityAds = false;
					okToShowIAd = false;
					okToShowAdMob = true;
					okToShowAudienceNetwork = false;
					break;
				
				case AdType.AudienceNetwork :
					okToShowUnityAds = false;
					okToShowIAd = false;
					okToShowAdMob = false;
					okToShowAudienceNetwork = true;
					break;
			}
		} else {
			okToShowUnityAds = false;
			okToShowIAd = false;
			okToShowAdMob = false;
			okToShowAudienceNetwork = false;
		}
	}
	
	void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus) {
			SetOKtoShowAds(false);
		} else {
			
		}
	}
	
	void OnApplicationFocus(bool focusState) {
		if (focusState) {			
		} else {
			SetOKtoShowAds(false);
		}
	}
}
