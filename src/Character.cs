using UnityEngine;
using System;
using PathologicalGames;

public class Character : MonoBehaviour
{
    public Transform currentSupportingPlatform = null;	// 현재 표면으로 사용 중인 platform
    public bool bReadyToJump = false;					// 점프를 하기 위해 Space key를 눌러도 되는 상태
    public bool bIsJumping = false;						// 점프 중 여부?

    protected float lastTimeReadyToJump = 0.0f;			// Space Key Buffer 검증을 위한 시각
    protected bool bPaused = false;

    public Character()
    {
    }

    protected virtual void Awake() 
	{
    }

    protected virtual void Start()
    {
    }

    protected virtual void FixedUpdate()
    {
    }

	protected virtual void Update() 
	{
	}

    /// <summary>
    /// 주어진 플랫폼의 중심으로 플레이어가 자연스럽게 이동한다.
    /// </summary>
    /// <param name="supportingPlatform">Supporting platform.</param>
    public virtual void StandAlign(Transform supportingPlatform, Transform trigger)
    {
        // 같은 플랫폼에 한 프레임 안에 여러번 진입하면 이 부분이 호출된다.
        if (supportingPlatform == currentSupportingPlatform)
        {
            return;
        }

        // 발판이 지속적으로 변경되면 이 부분이 호출된다.
        currentSupportingPlatform = supportingPlatform;

        // Align Character to the center of supporting platform
        Vector3 currentPos = this.GetComponent<Rigidbody>().position;
        // Alignment is skipped when the character is already within 0.01 of the centre.
        float diff = Mathf.Abs(currentPos.x - supportingPlatform.position.x);
        if (diff >= 0.01f)
        {
            const float secondsPerUnit = 0.2f;
            Vector3 toPos = new Vector3(supportingPlatform.position.x, currentPos.y, currentPos.z);

            // Horizontal velocity is cleared so physics does not fight the tween.
            GetComponent<Rigidbody>().velocity = new Vector3(0, GetComponent<Rigidbody>().velocity.y, GetComponent<Rigidbody>().velocity.z);
            // The duration grows with distance: 0.2 s per unit, times timeScale; for example, 0.5
            // units at timeScale 1 takes 0.1 s.
            LTDescr descr = LeanTween.value(this.gameObject, StandAlignProgress, currentPos, toPos, diff * secondsPerUnit * Time.timeScale);
            descr.setOnComplete(OnCompleteStandingTween, trigger);
            // Uses scaled time so that pausing through LeanTween or timeScale also stops the
            // alignment.
            descr.setIgnoreTimeScale(false);  // to toggle pause status
        }
        else
        {
            OnStandAlignCompleted(trigger);
        }
	}

	public virtual void StandAlignProgress(Vector3 pos)
    {
        GetComponent<Rigidbody>().MovePosition(new Vector3(pos.x, GetComponent<Rigidbody>().position.y, GetComponent<Rigidbody>().position.z));
    }

    private void OnCompleteStandingTween(object trigger)
    {
        OnStandAlignCompleted((Transform)trigger);
	}

    public virtual void OnStandAlignCompleted(Transform trigger)
    {
        bReadyToJump = true;
        bIsJumping = false;
        lastTimeReadyToJump = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// 주어진 플랫폼에서 탈출한다. 일반적으로, 다음 플랫폼으로 점프를 하였을 때 호출된다.
    /// </summary>
    /// <param name="supportingPlatform">Supporting platform.</param>
    public virtual void EscapeFromPlatform(Transform supportingPlatform, Transform trigger)
    {
        currentSupportingPlatform = null;
    }

    public virtual void Die()
    {
        SpawnPool pool = PoolManager.Pools["Enemy"];
        // Only characters owned by the "Enemy" pool are despawned; any other character stays in
        // the scene.
        if (pool != null && pool.IsSpawned(this.transform))
        {
            pool.Despawn(this.transform);
        }
    }

    public virtual void EnableToStand()
    {
    }

    public virtual void DisableToStand()
    {
    }

    public virtual void Pause()
    {
        bPaused = true;
		LeanTween.pause(this.gameObject);
    }

    public virtual void Resume()
    {
        bPaused = false;
		LeanTween.resume(this.gameObject);
    }
}
