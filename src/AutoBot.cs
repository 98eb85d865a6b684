/*
 * Drives a computer-controlled runner that reuses Player's physics but replaces input with a jump
 * planner. Each FixedUpdate, while it stands ready on a platform, OkToJumpNow predicts the launch
 * arc from the current velocity plus jumpVelocity0. It jumps only if IsSafeFromEnemy finds no
 * eagle hit along the arc and CanLandSafely finds a falling segment that crosses the next
 * platform's top while that platform stays safe. SetRank sets grade, which picks one entry from
 * each per-grade table: how far off target a landing may be, how large the eagle-avoidance box is,
 * how much landing-time margin is needed and how long to wait. OnStandAlignCompleted, reached
 * after each landing alignment, loads the next platform and enemy and restarts the wait timer.
 */
using PathologicalGames;
using UnityEngine;

public class AutoBot : Player
{
    public bool bPassedByPlayer = false;

    public int passBonusCoin;
    public int passBonusScore;
    public AudioClip audioClipPassedByPlayer;

    /// <summary>
    /// Each table is indexed by grade (0 to 4), so every table must keep exactly five entries.
    /// Index 0 has the widest aim slack, the largest timing margin and the longest wait, and it
    /// doubles the eagle box. Index 4 adds no slack, margin or wait, and leaves the box factor at
    /// 1.0.
    /// </summary>
    private readonly float[] error_x_min_max_target = new float[] { 0.6f, 0.4f, 0.25f, 0.1f, 0.0f };
    private readonly float[] error_width_collision_prediction = new float[] { 2.0f, 1.5f, 1.2f, 1.05f, 1.0f };
    private readonly float[] error_landing_t = new float[] { 0.5f, 0.3f, 0.15f, 0.05f, 0.0f };
    private readonly float[] waitTimesOnPlatform = new float[] { 2.0f, 1.5f, 1.0f, 0.5f, 0.0f };

    /// <summary>
    /// Target of the next jump and the enemy guarding it, both copied from the current Platform;
    /// while null, no jump is planned.
    /// </summary>
    private Transform nextSupportingPlatform;
    private Transform nextEnemy;
    /// <summary>
    /// Real-time moment before which OkToJumpNow refuses a normal jump; it uses
    /// realtimeSinceStartup, so it does not follow timeScale.
    /// </summary>
    private float timeToBeJumpOK = 0.0f;
    /// <summary>
    /// Replaced by waitTimesOnPlatform[grade] in SetRank, so the inspector value only matters until
    /// SetRank runs.
    /// </summary>
    public float waitTimeOnPlatform = 0.5f;
    private BoxCollider colliderMain;

    private Transform trnRankInfo;
    private Transform trnPanel;

    /// <summary>
    /// 0, 1, 2, 3, 4를 가지며, 4( 5 == error_x_min_max_target.Length )에 근접할수록 1위에 가깝다.
    /// </summary>
    private int grade = 0;

    private int ai_stamina0;    // 초기 값, Read Only.
    /// <summary>
    /// Decremented once per jump, so ai_stamina0 - ai_stamina is the number of jumps since SetRank,
    /// which sets the suicide chance in OkToJumpNow.
    /// </summary>
    private int ai_stamina;

    /// <summary>
    /// Velocities held from Pause until Resume.
    /// </summary>
    private Vector3 savedVelocity;
    private Vector3 savedAngularVelocity;

    public AutoBot()
    {
    }

    protected override void Awake()
    {
        base.Awake();

        // v = sqrt(|g|): with gravity -9.81 this is about 3.13, giving a launch vector of roughly
        // (3.13, 6.26). The prediction code adds this vector to the current velocity.
        float v = Mathf.Sqrt(4 * -Physics.gravity.y * 0.25f);
        jumpVelocity0 = new Vector3(v, v * 2, 0.0f);
        // Stays on for good because CheckIfInvulnerableExpired is overridden to return false.
        bInvulnerable = true;

        timeToBeJumpOK = 0;
    }

    protected override void Start()
    {
        base.Start();

        // The size and center of this trigger are the bot's body in IsSafeFromEnemy; if the child
        // is missing, FindChild returns null and this line throws.
        colliderMain = transform.FindChild("CollisionTrigger").GetComponent<BoxCollider>();
    }

    /// <summary>
    /// Overridden to do nothing without calling base, so none of Player's SetGlobal work runs for a
    /// bot.
    /// </summary>
    public override void SetGlobal()
    {
        return;
    }

    protected override void OnSpawned()
    {
        base.OnSpawned();

        // Pooled instances are reused, so the passed flag is cleared on every spawn.
        bPassedByPlayer = false;

        // Registers the bot under its instance ID until OnDespawned removes it.
        Global.htGhost.Add(gameObject.GetInstanceID(), gameObject);
    }

    protected override void OnDespawned()
    {
        SpawnPool pool = PoolManager.Pools["Effects"];
        // trnRankInfo is not cleared after despawn, so the IsSpawned check keeps an already
        // returned HUD from being despawned again.
        if (trnRankInfo != null && pool.IsSpawned(trnRankInfo))
        {
            UIFollowTarget uifollowTarget = trnRankInfo.GetComponent<UIFollowTarget>();
            // Undoes the AnchorTag target set in SetRank before the HUD goes back to the pool.
            uifollowTarget.target = trnRankInfo;    // restore

            pool.Despawn(trnRankInfo, null);
        }

        // A reused bot falls back to table index 0 until SetRank runs again.
        grade = 0;

        // remove from dictionary
        Global.htGhost.Remove(gameObject.GetInstanceID());
    }

    /// <summary>
    /// Empty: bots read no input.
    /// </summary>
    protected override void HandleInput()
    {
    }

    protected override void FixedUpdate()
    {
        // While paused, no planning, jumping or stamina use happens.
        if (bPaused == true)
        {
            return;
        }

        // Common Update Partial 실행
        base.FixedUpdate_Sub();

        // Planning only runs while standing on a platform after alignment has finished and set
        // bReadyToJump.
        if (currentSupportingPlatform != null && bReadyToJump == true)
        {
            // Covers a platform that had no next platform at alignment time: it is polled every
            // step until one appears, then the plain waitTimeOnPlatform applies with no random
            // factor.
            if (nextSupportingPlatform == null)
            {
                Platform platform = currentSupportingPlatform.GetComponent<Platform>();
                if (platform.nextPlatform != null)
                {
                    nextSupportingPlatform = platform.nextPlatform;
                    nextEnemy = platform.nextEnemy;

                    timeToBeJumpOK = Time.realtimeSinceStartup + waitTimeOnPlatform;    // 모든 step에서 동일한 plaform에서 점프하지 않도록 한다.
                }
            }

            if (OkToJumpNow() == true)
            {
                Jump();

                // Each jump spends one point, which raises the chance of a random jump later.
                ai_stamina--;
            }
        }
    }

    /// <summary>
    /// Empty so Player's per-frame Update does not run for bots.
    /// </summary>
    protected override void Update()
    {
    }

    /// <summary>
    /// Order matters. A missing target blocks everything. A current platform that will be unsafe
    /// 0.1 s from now forces an immediate jump, even during the wait. Then come the wait, the
    /// random early jump, and only then the arc predictions.
    /// </summary>
    private bool OkToJumpNow()
    {
        if (nextSupportingPlatform == null)
        {
            return false;
        }

        if (currentSupportingPlatform != null)
        {
            // 앞플랫폼이 무너지려고 하면 즉시 점프한다.
            Platform platform = currentSupportingPlatform.GetComponent<Platform>();
            if (platform.IsItSafeAt(Time.timeSinceLevelLoad + 0.1f) == false)
            {
                return true;
            }
        }

        if (Time.realtimeSinceStartup < timeToBeJumpOK)
        {
            return false;
        }

        // suicide
        float r = (ai_stamina0 - ai_stamina) * 0.0001f;
        // r grows by 0.0001 per jump made: after 10 jumps there is a 0.1% chance on each physics
        // step of jumping with no arc or enemy check.
        if (Random.Range(0.0f, 1.0f) <= r)
        {
            Debug.Log(name + " Suicided?");
            return true;
        }

        Rigidbody rb = GetComponent<Rigidbody>();

        // Update vy_init
        float vy_init = rb.velocity.y + jumpVelocity0.y;
        // t is the time to the top of the arc, and all predictions sample the flight in 0.5t steps
        // up to 3t; for example, vy_init 6.26 with gravity -9.81 gives t of about 0.64 s.
        float t = vy_init / -Physics.gravity.y;
        // The landing span is the platform x plus or minus 0.5, plus the grade's slack: grade 0
        // accepts x-1.1 to x+1.1, and grade 4 only x-0.5 to x+0.5. The target height is 0.6 above
        // the platform's origin.
        float x_min_target = nextSupportingPlatform.position.x - 0.5f - error_x_min_max_target[grade];
        float x_max_target = nextSupportingPlatform.position.x + 0.5f + error_x_min_max_target[grade];
        float y_target = nextSupportingPlatform.position.y + 0.6f;

        Debug.DrawLine(new Vector3(x_min_target, y_target), new Vector3(x_max_target, y_target), Color.green, 0, false);

        // unit trajectory debug
        float x0 = 0;
        float x1 = 0;
        float y0 = 0;
        float y1 = 0;
        // Draws the predicted arc for the scene view only, as six segments from time 0 to 3t; it
        // does not affect the decision.
        for (int i = 0; i < 6; i++)
        {
            float t0 = t * i * 5 / 10;
            float t1 = t * (i + 1) * 5 / 10;

            if (i == 0)
            {
                x0 = transform.position.x + (rb.velocity.x + jumpVelocity0.x) * t0;
                y0 = transform.position.y + (vy_init * t0) + (0.5f * Physics.gravity.y * t0 * t0);
            }
            else
            {
                x0 = x1;
                y0 = y1;
            }
            x1 = transform.position.x + (rb.velocity.x + jumpVelocity0.x) * t1;
            y1 = transform.position.y + (vy_init * t1) + (0.5f * Physics.gravity.y * t1 * t1);

            Debug.DrawLine(new Vector3(x0, y0), new Vector3(x1, y1), Color.blue, 0, false);
        }

        // check enemy
        if (IsSafeFromEnemy(rb, vy_init, t) == false)
        {
            // A predicted eagle contact vetoes the jump for this step only; it is tried again next
            // FixedUpdate with the new velocity.
            return false;
        }

        // check
        return CanLandSafely(rb, vy_init, t, x_min_target, x_max_target, y_target);
    }

    /// <summary>
    /// Walks the arc from the apex in 0.5t segments up to 3t. The first segment, t to 1.5t, is only
    /// drawn; the segments from 1.5t to 3t are tested. All of them start after the apex, so only a
    /// descending crossing of the target line counts. Returns true at the first crossing where the
    /// platform is safe at both ends of the widened landing window, and false if nothing crosses by
    /// 3t.
    /// </summary>
    private bool CanLandSafely(Rigidbody rb, float vy_init, float t, float x_min_target, float x_max_target, float y_target)
    {
        // 전체 trajectory의 근사 구간 중 0.5에서 1.0 구간에 대하여 체크하면 충분하다.
        float x0 = transform.position.x + (rb.velocity.x + jumpVelocity0.x) * t;
        float y0 = transform.position.y + (vy_init * t) + (0.5f * Physics.gravity.y * t * t);
        for (int i = 0; i < 4; i++)
        {
            // i*5 is an integer but is divided by 10.0f, so the factor is 1 + 0.5i; for i = 1, t0
            // = 1.5t and t1 = 2t.
            float t0 = t * (1.0f + i * 5 / 10.0f);
            float t1 = t * (1.0f + (i + 1) * 5 / 10.0f);
            
            float x1 = transform.position.x + (rb.velocity.x + jumpVelocity0.x) * t1;
            float y1 = transform.position.y + (vy_init * t1) + (0.5f * Physics.gravity.y * t1 * t1);

            Debug.DrawLine(new Vector3(x0, y0), new Vector3(x1, y1), Color.magenta, 0, false);
            if (i > 0)  // i = 1, 2, 3
            {
                Platform platform = null;

                if (Utils.FasterLineSegmentIntersection(new Vector2(x0, y0), new Vector2(x1, y1), new Vector2(x_min_target, y_target), new Vector2(x_max_target, y_target)) == true)
                {
                    // The window widens the segment's time span by the grade's margin on both
                    // sides. With t = 0.64, grade 0 and the 1.5t to 2t segment, the platform must
                    // be safe at now+0.46 and at now+1.78.
                    float t_landing0 = Time.timeSinceLevelLoad + t0 - error_landing_t[grade];
                    float t_landing1 = Time.timeSinceLevelLoad + t1 + error_landing_t[grade];

                    if (platform == null)
                    {
                        platform = nextSupportingPlatform.GetComponent<Platform>();
                    }

                    if (platform.IsItSafeAt(t_landing0) == true && platform.IsItSafeAt(t_landing1) == true)
                    {
                        return true;
                    }
                }
            }

            x0 = x1;
            y0 = y1;
        }

        return false;
    }

    /// <summary>
    /// Only an Eagle is checked; no enemy, or an enemy without an Eagle component, counts as safe.
    /// The arc from launch to 3t is cut into six 0.5t segments: i = -2 gives 0 to 0.5t, and i = 3
    /// gives 2.5t to 3t. For each segment, the eagle's movement over the same interval comes back
    /// as four corners. Three lines across those corners are tested against the bot's box swept
    /// along the segment.
    /// </summary>
    private bool IsSafeFromEnemy(Rigidbody rb, float vy_init, float t)
    {
        if (nextEnemy != null)
        {
            Eagle eagle = nextEnemy.GetComponent<Eagle>();
            if (eagle != null)
            {
                // Time 0, so the first segment starts at the bot's current position.
                float t0 = t * 0.0f;
                float x0 = transform.position.x + (rb.velocity.x + jumpVelocity0.x) * t0;
                float y0 = transform.position.y + (vy_init * t0) + (0.5f * Physics.gravity.y * t0 * t0);

                for (int i = -2; i < 4; i++)
                {
                    t0 = t * (1.0f + (i) * 5 / 10.0f);
                    float t1 = t * (1.0f + (i + 1) * 5 / 10.0f);

                    float x1 = transform.position.x + (rb.velocity.x + jumpVelocity0.x) * t1;
                    float y1 = transform.position.y + (vy_init * t1) + (0.5f * Physics.gravity.y * t1 * t1);

                    Vector2[] corners = new Vector2[4];
                    eagle.GetTrajectory(t0, t1, corners);

                    Debug.DrawLine(new Vector3(corners[0].x, corners[0].y), new Vector3(corners[1].x, corners[1].y), Color.red);
                    Debug.DrawLine(new Vector3(corners[1].x, corners[1].y), new Vector3(corners[2].x, corners[2].y), Color.red);
                    Debug.DrawLine(new Vector3(corners[2].x, corners[2].y), new Vector3(corners[3].x, corners[3].y), Color.red);
                    Debug.DrawLine(new Vector3(corners[3].x, corners[3].y), new Vector3(corners[0].x, corners[0].y), Color.red);

                    // The box is the collision trigger enlarged 1.2 times, then scaled by the
                    // grade factor: grade 0 gives 2.4 times the trigger size, grade 4 gives 1.2
                    // times.
                    float width = colliderMain.size.x * 1.2f * error_width_collision_prediction[grade];    // 넉넉하게
                    float height = colliderMain.size.y * 1.2f * error_width_collision_prediction[grade];
                    float cx0 = x0 + colliderMain.center.x;
                    float cy0 = y0 + colliderMain.center.y;
                    float cx1 = x1 + colliderMain.center.x;
                    float cy1 = y1 + colliderMain.center.y;

                    // x midway between corners 0 and 1, giving a third test line between the
                    // corner 0 to 3 and corner 1 to 2 lines.
                    float px = (corners[0].x + corners[1].x) * 0.5f;
                    // For the two segments before the apex, the height is negated so
                    // PredictCollision's outline fits a rising box instead of a falling one.
                    float pheight = (i < 0) ? -height : height;

                    if (PredictCollision(corners[0].x, corners[0].y, corners[3].x, corners[3].y, cx0, cy0, cx1, cy1, width, pheight) ||
                        PredictCollision(corners[1].x, corners[1].y, corners[2].x, corners[2].y, cx0, cy0, cx1, cy1, width, pheight) ||
                        PredictCollision(px, corners[0].y, px, corners[3].y, cx0, cy0, cx1, cy1, width, pheight))
                    {
                        return false;
                    }

                    x0 = x1;
                    y0 = y1;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Tests segment (x0,y0)-(x1,y1) against the hull of a width by height box moved from (cx0,cy0)
    /// to (cx1,cy1). With positive height, the six edges trace the hull of a box moving right and
    /// down; a negative height mirrors it vertically. A seventh edge, a diagonal from the start's
    /// top-left to the end's bottom-right, lets a segment lying inside the hull still register if
    /// it crosses that diagonal. Returns true if any edge is crossed.
    /// </summary>
    private bool PredictCollision(float x0, float y0, float x1, float y1, float cx0, float cy0, float cx1, float cy1, float width, float height)
    {
        Vector2 v0 = new Vector2(x0, y0);
        Vector2 v1 = new Vector2(x1, y1);

        // The drawn lines match the seven tested edges one for one.
        Debug.DrawLine(new Vector2(cx0 - width*0.5f, cy0 + height*0.5f), new Vector2(cx0 + width*0.5f, cy0 + height*0.5f), Color.red);
        Debug.DrawLine(new Vector2(cx0 + width*0.5f, cy0 + height*0.5f), new Vector2(cx1 + width*0.5f, cy1 + height*0.5f), Color.red);
        Debug.DrawLine(new Vector2(cx1 + width*0.5f, cy1 + height*0.5f), new Vector2(cx1 + width*0.5f, cy1 - height*0.5f), Color.red);
        Debug.DrawLine(new Vector2(cx1 + width*0.5f, cy1 - height*0.5f), new Vector2(cx1 - width*0.5f, cy1 - height*0.5f), Color.red);
        Debug.DrawLine(new Vector2(cx1 - width*0.5f, cy1 - height*0.5f), new Vector2(cx0 - width*0.5f, cy0 - height*0.5f), Color.red);
        Debug.DrawLine(new Vector2(cx0 - width*0.5f, cy0 - height*0.5f), new Vector2(cx0 - width*0.5f, cy0 + height*0.5f), Color.red);
        Debug.DrawLine(new Vector2(cx0 - width*0.5f, cy0 + height*0.5f), new Vector2(cx1 + width*0.5f, cy1 - height*0.5f), Color.red);

        return
            Utils.FasterLineSegmentIntersection(v0, v1, new Vector2(cx0 - width * 0.5f, cy0 + height * 0.5f), new Vector2(cx0 + width * 0.5f, cy0 + height * 0.5f)) ||
            Utils.FasterLineSegmentIntersection(v0, v1, new Vector2(cx0 + width * 0.5f, cy0 + height * 0.5f), new Vector2(cx1 + width * 0.5f, cy1 + height * 0.5f)) ||
            Utils.FasterLineSegmentIntersection(v0, v1, new Vector2(cx1 + width * 0.5f, cy1 + height * 0.5f), new Vector2(cx1 + width * 0.5f, cy1 - height * 0.5f)) ||
            Utils.FasterLineSegmentIntersection(v0, v1, new Vector2(cx1 + width * 0.5f, cy1 - height * 0.5f), new Vector2(cx1 - width * 0.5f, cy1 - height * 0.5f)) ||
            Utils.FasterLineSegmentIntersection(v0, v1, new Vector2(cx1 - width * 0.5f, cy1 - height * 0.5f), new Vector2(cx0 - width * 0.5f, cy0 - height * 0.5f)) ||
            Utils.FasterLineSegmentIntersection(v0, v1, new Vector2(cx0 - width * 0.5f, cy0 - height * 0.5f), new Vector2(cx0 - width * 0.5f, cy0 + height * 0.5f)) ||
            Utils.FasterLineSegmentIntersection(v0, v1, new Vector2(cx0 - width * 0.5f, cy0 + height * 0.5f), new Vector2(cx1 + width * 0.5f, cy1 - height * 0.5f));
    }

    public override void StandAlign(Transform supportingPlatform, Transform trigger)
    {
        // Adds nothing to Character's StandAlign; its completion leads to OnStandAlignCompleted
        // below.
        base.StandAlign(supportingPlatform, trigger);
    }

    public override void OnStandAlignCompleted(Transform trigger)
    {
        base.OnStandAlignCompleted(trigger);

        // The next platform and enemy are re-read after every landing; with no current platform or
        // no Platform component, both are cleared. The wait that follows is waitTimeOnPlatform
        // times a random 0.5 to 1.5, divided by 1 + 0.5·grade: grade 2 (wait 1.0) gives 0.25 to
        // 0.75 s, and grade 4 gives none.
        if (currentSupportingPlatform != null)
        {
            Platform platform = currentSupportingPlatform.GetComponent<Platform>();
            if (platform != null)
            {
                nextSupportingPlatform = platform.nextPlatform;
                nextEnemy = platform.nextEnemy;
            }
            else
            {
                nextSupportingPlatform = null;
                nextEnemy = null;
            }
        }
        else
        {
            nextSupportingPlatform = null;
            nextEnemy = null;
        }

        // 모든 step에서 동일한 plaform에서 점프하지 않도록 한다.
        timeToBeJumpOK = Time.realtimeSinceStartup + waitTimeOnPlatform * Random.Range(0.5f, 1.5f) / (grade * 0.5f + 1.0f);
    }

    /// <summary>
    /// Empty overrides: bots do not sync platforms with a server, check overtaking or collect
    /// score.
    /// </summary>
    protected override void SyncUpSupportingPlatformWithServer()
    {
    }

    protected override void CheckAutoBotsOvertaken()
    {
    }

    protected override void GetScore()
    {
    }

    /// <summary>
    /// Always false, so the invulnerability set in Awake never expires.
    /// </summary>
    protected override bool CheckIfInvulnerableExpired()
    {
        return false;
    }

    /// <summary>
    /// Gives the bot its grade, HUD badge, bonuses, stamina and wait. A rankRatio of 0 yields the
    /// largest bonuses and 1 the smallest.
    /// </summary>
    public void SetRank(float rankRatio)
    {
        Transform anchorTag = transform.FindChild("AnchorTag");

        // 등수 표시
        SpawnPool pool = PoolManager.Pools["Effects"];

        if (trnPanel == null)
        {
            // Looked up by tag once and cached; the HUD is spawned under it.
            trnPanel = GameObject.FindWithTag("GUIPanel").transform;
        }
        trnRankInfo = pool.Spawn("HUDRank", trnPanel.transform);
        trnRankInfo.position = transform.position;

        HUDRank hudRank = trnRankInfo.GetComponent<HUDRank>();
        // grade comes from HUDRank and indexes the five-entry tables, so it must stay within 0 to
        // 4.
        grade = hudRank.SetRank(rankRatio);

        // 진행량?
        ai_stamina0 = 10 + (grade * grade);
        // Stamina starts at 10 + grade² (grade 3 gives 19), but the suicide chance reads only the
        // jumps made since this reset.
        ai_stamina = ai_stamina0;

        // Bonuses fall quadratically from 300 coins and 50 score at rankRatio 0 to 10 and 5 at 1.
        // For example, 0.5 gives 82.5 coins and 16.25 score, which Mathf.RoundToInt turns into 82
        // and 16.
        passBonusCoin = Mathf.RoundToInt((1.0f - rankRatio) * (1.0f - rankRatio) * (300.0f - 10.0f) + 10.0f);
        passBonusScore = Mathf.RoundToInt((1.0f - rankRatio) * (1.0f - rankRatio) * (50.0f - 5.0f) + 5.0f);

        waitTimeOnPlatform = waitTimesOnPlatform[grade];

        UIFollowTarget uif = trnRankInfo.GetComponent<UIFollowTarget>();
        // The HUD now follows the bot's AnchorTag child; OnDespawned points it back at itself.
        uif.target = anchorTag;
    }

    /// <summary>
    /// Freezes the body by storing and zeroing its velocities and turning gravity off, and stops
    /// tweens and the animator; Resume undoes each step.
    /// </summary>
    public override void Pause()
    {
        bPaused = true;

        iTween.Pause(this.gameObject);
        LeanTween.pause(this.gameObject);

        Rigidbody rb = GetComponent<Rigidbody>();
        savedVelocity = rb.velocity;
        savedAngularVelocity = rb.angularVelocity;
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        rb.useGravity = false;

        anim.enabled = false;
    }

    public override void Resume()
    {
        anim.enabled = true;

        Rigidbody rb = GetComponent<Rigidbody>();
        rb.useGravity = true;

        // The velocity was zeroed in Pause, so adding the saved values as VelocityChange brings it
        // back to the stored speed.
        rb.AddForce(savedVelocity, ForceMode.VelocityChange);
        rb.AddTorque(savedAngularVelocity, ForceMode.VelocityChange);

        LeanTween.resume(this.gameObject);
        iTween.Resume(this.gameObject);

        bPaused = false;
    }

    /// <summary>
    /// The flag stays set until the next OnSpawned; the sound plays on every call.
    /// </summary>
    public void PassedByPlayer()
    {
        bPassedByPlayer = true;

        Utils.PlayAudio(audioClipPassedByPlayer);
    }

    /// <summary>
    /// Always false, so bots are never pruned through this check.
    /// </summary>
    protected override bool PrunedByNonLocalPlayer()
    {
        return false;
    }
}
