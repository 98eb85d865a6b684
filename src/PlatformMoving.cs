/*
 * Moves a platform up and down between y_min and y_max with chained linear iTween moves. Each
 * finished move calls OnArrived, which flips the direction and lets Turn start the next move. The
 * bounds, half period and start direction come from inspector values in Start when the platform
 * isn't automated, and are set randomly on spawn from the Global area limits and difficulty. While
 * the player stands on it, the move time is divided by a boost. Pause and Resume freeze the tween
 * and hold, then reapply, the Rigidbody velocities.
 */
using UnityEngine;

public class PlatformMoving : Platform {

	public bool bAutomated = true;

    public bool bRandom = false;
    public float manual_y_min;
    public float manual_y_max;
    public float manual_halfPeriod;
    public bool manual_bGoingDown;

    float y_min;
    float y_max;
    float halfPeriod;
    bool bGoingDown;

    bool bPaused = false;
    LTDescr desc;
    Vector3 savedVelocity;
    Vector3 savedAngularVelocity;

    public override bool IsPaused { get {return bPaused;}  }

    public float boostWhenPlayerIsOn = 1.0f;
    float curBoost = 1.0f;

    void Start () {

		iTween.Init(gameObject);

		curBoost = 1.0f;


		if( !bAutomated )
		{
			y_min = manual_y_min;
			y_max = manual_y_max;
			halfPeriod = manual_halfPeriod;
			bGoingDown = manual_bGoingDown;

			Turn();
		}
	}

	protected override void OnSpawned()
	{
		base.OnSpawned();

		// For example, with AreaBottom -10 this gives y_min in -10 to -7. With AreaBottom -1 both
		// ends are -1.
		y_min = UnityEngine.Random.Range(Global.AreaBottom,Mathf.Min(-1,Global.AreaBottom*0.7f));
		y_max = UnityEngine.Random.Range(Mathf.Min(1,Global.AreaTop*0.7f),Global.AreaTop);

		// With difficulty 0, t is 1, so sec falls in 2.5 to 3 and the half period in 12.5 to 15
		// seconds. With difficulty 1, sec falls in 0.5 to 3.
		float t = 1.0f - Global.difficultyValue;

		float secMin = (t)*2.0f  +  0.5f;
		
		float sec = UnityEngine.Random.Range(secMin,3.0f);
		
		halfPeriod = sec*5.0f;



		// This shrinks the range at lower difficulty. For example, t 1 and sec 3 give a factor of
		// 0.25, while difficulty 1 leaves the bounds unchanged.
		y_min *= ( 1 - (t)*sec/4.0f );
		y_max *= ( 1 - (t)*sec/4.0f );

		bGoingDown = (UnityEngine.Random.Range(0,2) == 0);

		curBoost = 1.0f;
		Turn();
	}
	protected override void OnDespawned()
	{
		base.OnDespawned();
	}



	void Update () {
	
	}

	void Turn()
	{
		float y;
		float now = transform.position.y;

		if( bGoingDown )
		{
			if( bRandom)
				y = UnityEngine.Random.Range(y_min,now + (y_min-now)*0.2f);
			else
				y = y_min;

			// A target within 0.01 of the current height would give a near-zero move, so the
			// direction flips and the other bound is tried instead.
			if( Mathf.Abs(y - now) >= 0.01f )
			{
				// The time scales with distance, so a full span takes halfPeriod. For example,
				// halfPeriod 10, bounds -4 to 4 and now 0 give 5 seconds, or 2.5 seconds with a
				// boost of 2.
				float newHalfPeriod = halfPeriod*(now - y)/(y_max - y_min);

				newHalfPeriod /= curBoost;


				if ( Global.gameManager != null && Global.gameManager.bNetworkPlayer )
				{
					iTween.MoveTo(gameObject,iTween.Hash("y",y,"time",newHalfPeriod,"easetype", "linear", "onupdate","OnMoveToUpdate","oncomplete","OnArrived"));
				}
				else
				{
					iTween.MoveTo(gameObject,iTween.Hash("y",y,"time",newHalfPeriod,"easetype", "linear","oncomplete","OnArrived"));
				}
			}
			else
			{
				bGoingDown = !bGoingDown;
				Turn();
			}
		}
		else
		{
			if( bRandom)
				y = UnityEngine.Random.Range(now + (y_max-now)*0.2f,y_max);
			else
				y = y_max;


			if( Mathf.Abs(y - now) >= 0.01f )
			{
				float newHalfPeriod = halfPeriod*(y - now)/(y_max - y_min);
				newHalfPeriod /= curBoost;
				if ( Global.gameManager  != null && Global.gameManager.bNetworkPlayer)
				{
					iTween.MoveTo(gameObject,iTween.Hash("y",y,"time",newHalfPeriod,"easetype", "linear", "onupdate","OnMoveToUpdate","oncomplete","OnArrived"));
				}
				else
				{
					iTween.MoveTo(gameObject,iTween.Hash("y",y,"time",newHalfPeriod,"easetype", "linear","oncomplete","OnArrived"));
				}

			}
			else
			{
				bGoingDown = !bGoingDown;

				Turn();
			}

		}
	}

	public override void OnPlayerStands()
	{
		base.OnPlayerStands();

		// The running tween is restarted from the current height with the boosted speed. The
		// direction is kept, and nothing changes when the boost is 1.
		if( boostWhenPlayerIsOn!=1.0f)
		{
			iTween.Stop(gameObject);

			curBoost = boostWhenPlayerIsOn;

			Turn();
		}
	}
	
	public override void OnPlayerLeaves()
	{
		base.OnPlayerLeaves();

		if( boostWhenPlayerIsOn !=1.0f)
		{
			iTween.Stop(gameObject);

			curBoost = 1.0f;
			
			Turn();
		}
	}


	void OnMoveToUpdate()
	{
		GetComponent<UnityEngine.Networking.NetworkTransform>().SetDirtyBit (1);
	}


	void OnArrived()
	{
		bGoingDown = !bGoingDown;

		Turn();

	}

	public override void Pause()
	{
		bPaused = true;


		Rigidbody rig = GetComponent<Rigidbody>();

		iTween.Pause(gameObject);

		savedVelocity = rig.velocity;
		savedAngularVelocity = rig.angularVelocity;

		rig.velocity = Vector3.zero;
		rig.angularVelocity = Vector3.zero;
	}

	public override void Resume()
	{
		Rigidbody rig = GetComponent<Rigidbody>();
		// The velocities were zeroed in Pause, so adding them as a velocity change puts them back.
		rig.AddForce(savedVelocity,ForceMode.VelocityChange);
		rig.AddTorque(savedAngularVelocity,ForceMode.VelocityChange);

		iTween.Resume(gameObject);


		bPaused = false;
	}
}
