/*
 * Shows a rank badge and a percentage label for a rank ratio where lower is better. Awake caches
 * the label and the five badge objects by child name. OnSpawned reapplies the stored ratio when
 * the object comes out of the pool. SetRank activates exactly one badge, writes the label and
 * returns the badge index.
 */
using UnityEngine;

public class HUDRank : MonoBehaviour {
	
	public float rankRatio = 0.0f; // 0 ~ 1
	
	private GameObject goLabel;
	/// <summary>
	/// Ordered worst to best, from bronze at 0 to star at 4, matching the value SetRank returns.
	/// </summary>
	private GameObject[] goRank = new GameObject[5];
	
	void Awake() {
		goLabel = transform.FindChild("Label").gameObject;
		Transform trnRankContainer = transform.FindChild("ContainerRank");
		goRank[0] = trnRankContainer.FindChild("RankBronze").gameObject;
		goRank[1] = trnRankContainer.FindChild("RankSilver").gameObject;
		goRank[2] = trnRankContainer.FindChild("RankGold").gameObject;
		goRank[3] = trnRankContainer.FindChild("RankCup").gameObject;
		goRank[4] = trnRankContainer.FindChild("RankStar").gameObject;		
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	
	void OnSpawned() {
		NGUITools.SetActive(goLabel, true);		
		
		SetRank(rankRatio);		
	}
	
	void OnDespawned() {		
		rankRatio = 0;
		UIFollowTarget followTarget = GetComponent<UIFollowTarget>();
		// On despawn the follow target is pointed back at this object, so it stops tracking its
		// previous target.
		followTarget.target = transform;
	}
	
	public int SetRank(float _rankRatio) {		
		rankRatio = _rankRatio;
		bool[] bActive = new bool[5]; 

		int rank = 0;
		// Thresholds are tested from the best share down. For example, 0.1 fails < 0.03 but passes
		// < 0.12, so it gets rank 3, the cup.
		if (rankRatio < 0.03f) {
			bActive[4] = true;
			rank = 4;
		} else if (rankRatio < 0.12f) {
			bActive[3] = true;
			rank = 3;
		} else if (rankRatio < 0.3f) {
			bActive[2] = true;
			rank = 2;
		} else if (rankRatio < 0.6f) {
			bActive[1] = true;
			rank = 1;
		} else {
			bActive[0] = true;
			rank = 0;
		}		
		for (int i = 0; i < 5; i++) {
			NGUITools.SetActive(goRank[i], bActive[i]);
		}
		UILabel uilabel = goLabel.GetComponent<UILabel>();
		// The percentage is truncated, not rounded, so 0.129 shows "12%".
		uilabel.text = ((int)(rankRatio * 100)).ToString() + "%";
		
		return rank;
	}		
}
