using UnityEngine;

/// <summary>
/// Enemy on a steady path: up and down between Global.AreaBottom and Global.AreaTop in the game,
/// or leftwards across the menu when bHorizontal. The path follows its own clock, so
/// GetTrajectory can tell where it will be.
/// </summary>
public class Eagle : Enemy {
	public bool bHorizontal = false;
	public float speedVertical = 1.0f;		// units per second, going up first
	public float speedHorizontal = 1.0f;	// units per second, leftwards
	public float width = 1.0f;				// width of the body, for GetTrajectory
	public int score = 1;

	private Vector3 startPos;
	private float clock = 0f;

	void OnSpawned() {
		startPos = transform.position;
		clock = 0f;
		bPaused = false;
	}

	protected override void Update() {
		if (bPaused) return;
		clock += Time.deltaTime;
		transform.position = PositionAt(clock);
	}

	private Vector3 PositionAt(float t) {
		if (bHorizontal) {
			return new Vector3(startPos.x - speedHorizontal * t, startPos.y, startPos.z);
		}
		// Distance travelled along the round trip bottom -> top -> bottom.
		float h = Global.AreaTop - Global.AreaBottom;
		float d = (startPos.y - Global.AreaBottom + speedVertical * t) % (2f * h);
		float y = (d <= h) ? Global.AreaBottom + d : Global.AreaTop - (d - h);
		return new Vector3(startPos.x, y, startPos.z);
	}

	/// <summary>
	/// The box swept from t0 to t1 seconds from now: 0 and 1 are its left and right edge at t0,
	/// 2 and 3 its right and left edge at t1.
	/// </summary>
	public void GetTrajectory(float t0, float t1, Vector2[] corners) {
		Vector3 p0 = PositionAt(clock + t0);
		Vector3 p1 = PositionAt(clock + t1);
		corners[0] = new Vector2(p0.x - width * 0.5f, p0.y);
		corners[1] = new Vector2(p0.x + width * 0.5f, p0.y);
		corners[2] = new Vector2(p1.x + width * 0.5f, p1.y);
		corners[3] = new Vector2(p1.x - width * 0.5f, p1.y);
	}

	void OnTriggerEnter(Collider other) {
		if (other.gameObject.tag != "PlayerBody") return;
		Player player = other.transform.parent.GetComponent<Player>();

		if (player.CanWin(typeof(Eagle))) {
			Die();
		} else if (player.IsInvulnerable(typeof(Eagle))) {
			Debug.Log("invulnerable!!");
		} else {
			Utils.EffectDamage(transform);
			// DieOnce lets only the first fatal hit end the game.
			if (player.DieOnce(GameManager.GameOverState.Enemy)) {
				Global.gameManager.GameOver(GameManager.GameOverState.Enemy);
			}
		}
	}

	public override void Die() {
		base.Die();
		Global.gameManagerLocal.GetScore(score);
	}
}
