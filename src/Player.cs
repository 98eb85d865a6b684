/*
 * Controls the local jumping character. A tap becomes a physics jump, and the landing callbacks
 * (StandAlign, then OnStandAlignCompleted) advance the step count, award score and passing
 * bonuses, and may start a warp. A death either respawns the player above a recent platform or
 * ends the game. Update handles idle voice clips, input and the scroll target. FixedUpdate returns
 * the landing animation to idle and carries out pause or resume requests queued by input and
 * landing code, at most once per frame. On Start or a PoolManager spawn, a saved timed level-up
 * sets the level, skills are assigned, and the jump velocity is recomputed from them. Warps and
 * animated respawns are LeanTween sequences on unscaled time, chained through completion callbacks
 * and gated by the shared bReincarnating, bWarping and bWarpTriggered flags.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

public class Player : Character {
    /// <summary>
    /// Number of platforms one warp skips. DoWarping passes it to WarpBy and also stores it as the
    /// step count credited on the landing after the warp.
    /// </summary>
    private const int WarpStep = 5;
    /// <summary>
    /// Longest gap, in seconds, between becoming ready to jump and the next tap for that tap to
    /// count as a combo. Skills overwrite it: InitSkills sets 0.5, and the level-2 combo skill
    /// raises it to 1.
    /// </summary>
    public float TimeThresholdForComboJump = 1.0F;
    /// <summary>
    /// Platform the player last left or warped from. Reincarnation prefers it over the current
    /// platform as the respawn point.
    /// </summary>
    public Transform previousSupportingPlatform;
    public bool canWinEagle;
    /// <summary>
    /// Set by SetInvulnerable. Cleared by Update_Sub once timeInvulnerableEnd passes, or by
    /// Reincarnation; when it goes false, the flash coroutine also ends.
    /// </summary>
    public bool bInvulnerable;
    /// <summary>
    /// True from WarpBy until the next GetScore, which awards the warp bonus and clears it.
    /// IsInvulnerable also reports true while it is set.
    /// </summary>
    public bool bWarping;
    /// <summary>
    /// Zero after a spawn or respawn. DisableToStand does nothing while it is zero, so the player
    /// cannot drop through a platform before the first jump of a life.
    /// </summary>
    public int jumpCountInLife;
    public bool timeStopWhenJump;
    public bool moneyBoost;
    public bool scoreBoost;
    public string playerName = string.Empty;
    /// <summary>
    /// Read only by UpdatePhysicalSpec, so a change takes effect only after that method runs again.
    /// Values above 1 make the jump higher and shorten its horizontal speed.
    /// </summary>
    public float jumpBoost = 1f;
    /// <summary>
    /// Multiplies the scroll target's automatic forward creep in Scroll. Skills set it to 0.5 or
    /// 0.1.
    /// </summary>
    public float scrollSpeedBoost = 1f;
    /// <summary>
    /// How many distinct random skills GiveRandomSkills draws; a level-2 player draws one more.
    /// </summary>
    public int numOfRandomSkills = 0;
    public AudioClip audioCharacter1;
    public AudioClip audioCharacter2;
    public AudioClip audioCharacter3;
    /// <summary>
    /// Indexed by skill number. GiveSkill copies the entry for each granted skill into one of the
    /// three voice slots above.
    /// </summary>
    public AudioClip[] audioCharacterList;
    /// <summary>
    /// Element 0 plays when the animated respawn starts and element 1 when it completes, so that
    /// path needs at least two entries.
    /// </summary>
    public AudioClip[] audioReincarnation;
    public AudioClip audioJump;
    public AudioClip audioLandingNormal;
    public AudioClip audioLandingSteel;
    public Transform meshModel;

    // hack: using script property inspector causes infinite loop
    // use serialized property instead
    private bool _bJumpYOnly;
    public int numSteps;

    // for local multiplayer
    public Camera cameraRegion;

    // work for normal game
    private GameObject goGameManager;
    /// <summary>
    /// Velocity change applied on every jump, computed by UpdatePhysicalSpec.
    /// </summary>
    protected Vector3 jumpVelocity0;

    // for animation
    private int idleHash       = Animator.StringToHash("Base Layer.Idle");
    private int jumpHash       = Animator.StringToHash("Base Layer.Jump");
    private int landingHash    = Animator.StringToHash("Base Layer.Landing");
    private int jumpTriggerHash = Animator.StringToHash("Jump");
    private int landingTriggerHash  = Animator.StringToHash("Landing");
    private int landedTriggerHash = Animator.StringToHash("Landed");
    private Transform playerModel;
    private Quaternion rotationOriginal;
    protected Animator anim;
    private float timeToTop;
    private float jumpAnimSpeed = 1f;
    /// <summary>
    /// Real time of the last completed landing, or -1 while airborne. The idle voice waits until at
    /// least one second after it.
    /// </summary>
    private float timeStandCompleted = -1F;
    private AudioSource audioSrc;
    private AudioSource audioSrcChar;
    /// <summary>
    /// Earliest real time at which Update_Sub may try to play the next idle voice clip.
    /// </summary>
    private float timeToPlayAudioChar;

    private CameraEffect cameraEffect;
    private bool bLastJumpIsCombo;

    /// <summary>
    /// Remaining lives. DieOnce decrements it and RefillLifeToMax resets it to maxLifeCount.
    /// </summary>
    private int lifeCount;
    public int maxLifeCount = 1;
    /// <summary>
    /// Steps credited to numSteps at the next completed landing: 1 after a jump, WarpStep after a
    /// warp. It is set to 0 once credited, so a repeated completion adds nothing.
    /// </summary>
    private int curStepSize = 1;

    public bool bWarpTriggered;
    /// <summary>
    /// Instance id of the platform the last warp started from, so each platform starts at most one
    /// warp. It is seeded with this component's own id, which no platform has.
    /// </summary>
    private int lastSupportingPlatformIdBeforeWarping = -1;

    /// <summary>
    /// Real-time deadline for invulnerability; SetInvulnerable only ever moves it later.
    /// </summary>
    private float timeInvulnerableEnd;
    /// <summary>
    /// Non-null while the flash coroutine runs, which stops SetInvulnerable from starting a second
    /// one.
    /// </summary>
    private IEnumerator coroutineInvulnerableFlash;
    Shader shaderFlash;
    public bool bReincarnating;

    /// <summary>
    /// Input and landing code only set these flags; HandleRequestedPauseResume acts on them during
    /// FixedUpdate_Sub.
    /// </summary>
    private bool bPauseRequested = false;
    private bool bResumeRequested = false;
    /// <summary>
    /// Time.frameCount at which requests were last handled. FixedUpdate can run several times in
    /// one frame, and this value blocks repeated handling.
    /// </summary>
    private int lastPauseResumeRequestProcessedFrame = -1;

    // level up
    public int playerLevel = 1;

    /// <summary>
    /// Level-up particle effect spawned under the player; OnDespawned returns it to its pool.
    /// </summary>
    private Transform trnLevelUpAura;

    public bool bJumpYOnly {
        get { return _bJumpYOnly; }
		set {
			_bJumpYOnly = value;
			UpdatePhysicalSpec(); // to process when this property is changed in Inspector
		}
	}
	public bool bEnableToStand = true;

    /// <summary>
    /// Whole seconds left, truncated. For example, 2.7 s left gives "2", and any time past the
    /// deadline gives "0".
    /// </summary>
    public string RemainingInvulnerableTimeStr {
        get { 
            float sec = timeInvulnerableEnd - Time.realtimeSinceStartup;
            return sec >= 0 ? ((int)sec).ToString() : "0";
        }
    }

    /// <summary>
    /// Computes the jump from the current settings, caches the GameManager object, the child
    /// Animator and the camera effect, and fills the lives. Start or OnSpawned later redo the
    /// skill-dependent parts.
    /// </summary>
    protected override void Awake() {
        UpdatePhysicalSpec();
        goGameManager = GameObject.Find("GameManager");
        
        // graphics and motion
        anim = GetComponentInChildren<Animator>();
        playerModel = anim.transform;
        rotationOriginal = playerModel.transform.rotation;
        // Shader put onto material copies during the invulnerability flash.
        shaderFlash = Shader.Find("Mobile/DiffuseColorized");

        // for warping and extra life
        GameObject goCameraEffect = GameObject.Find("CameraEffect");
        if (goCameraEffect != null) {
            cameraEffect = goCameraEffect.GetComponent<CameraEffect>();
        }
		bLastJumpIsCombo = false;
		lifeCount = maxLifeCount;
		bWarpTriggered = false;
        bPauseRequested = bResumeRequested = false;
    }


    // initialization
    protected override void Start() {
        previousSupportingPlatform = null;
        // Seeds the warp guard with an id that no platform has, so the first warp is allowed.
        lastSupportingPlatformIdBeforeWarping = GetInstanceID();
        
        audioSrc = NGUITools.AddMissingComponent<AudioSource>(gameObject);
        audioSrcChar = NGUITools.AddMissingComponent<AudioSource>(gameObject);
		anim.Play(idleHash);
        // The first idle voice clip becomes eligible within one second of start.
        timeToPlayAudioChar = Time.realtimeSinceStartup + UnityEngine.Random.Range(0f, 1f);
		EnableToStand();
		jumpCountInLife = 0;
        
        // The order matters here. The level decides which skills are given, and the jump velocity
        // depends on the jumpBoost those skills set.
        playerLevel = IsLeveledUp() ? 2 : 1;
        LevelUpSkills();
        GiveRandomSkills();
        UpdatePhysicalSpec();

        bPauseRequested = bResumeRequested = false;
    }
    /// <summary>
    /// Counterpart of Start for PoolManager spawns: the same resets and skill setup, plus the
    /// level-up aura and numSteps reset to -1.
    /// </summary>
    protected virtual void OnSpawned() {
        lastSupportingPlatformIdBeforeWarping = GetInstanceID();
        
        audioSrc = NGUITools.AddMissingComponent<AudioSource>(gameObject);
        audioSrcChar = NGUITools.AddMissingComponent<AudioSource>(gameObject);
		EnableToStand();
        timeToPlayAudioChar = Time.realtimeSinceStartup + UnityEngine.Random.Range(0f, 1f);
		jumpCountInLife = 0;
        
        playerLevel = IsLeveledUp() ? 2 : 1;
        LevelUpSkills();
        GiveRandomSkills();
        UpdatePhysicalSpec();
        if( playerLevel >= 2 ) {
            AttachLevelUpAura();
        }
		
        numSteps = -1;

        bPauseRequested = bResumeRequested = false;
    }

    protected virtual void OnDespawned() {
        if( trnLevelUpAura != null ) {
            // Uses the Effects pool when it exists and ShopEffects otherwise, the same choice
            // AttachLevelUpAura makes.
            SpawnPool poolEffects = PoolManager.Pools.ContainsKey("Effects") ? PoolManager.Pools["Effects"] : PoolManager.Pools["ShopEffects"];
            if( poolEffects.IsSpawned(trnLevelUpAura) ) {
                poolEffects.Despawn(trnLevelUpAura);
            }
        }
    }

    protected void OnEnable()
    {
    }
    
    /// <summary>
    /// Registers this instance as the global player and empties the ghost table that
    /// CheckAutoBotsOvertaken reads.
    /// </summary>
    public virtual void SetGlobal() {
        Global.player = this;
        Global.htGhost.Clear();
    }

    private void AttachLevelUpAura() {
        SpawnPool poolEffects = null;
        if( PoolManager.Pools.ContainsKey("Effects") ) {
            poolEffects = PoolManager.Pools["Effects"];
        } else if( PoolManager.Pools.ContainsKey("ShopEffects") ) {
            poolEffects = PoolManager.Pools["ShopEffects"];
        }
        // Spawns the ChargeEff effect parented to the player, then resets its local position,
        // rotation and scale so it sits on the player.
        trnLevelUpAura = poolEffects.Spawn("ChargeEff", transform);
        trnLevelUpAura.localPosition = Vector3.zero;
        trnLevelUpAura.rotation = Quaternion.identity;
        trnLevelUpAura.localScale = Vector3.one;

        ParticleSystem particle = trnLevelUpAura.GetComponent<ParticleSystem>();
        // Plays the particles at a fifth of normal speed.
        particle.playbackSpeed = 0.2f;
        particle.Play();
    }
    
    protected override void Update() {
        if( PrunedByNonLocalPlayer() ) {
            return;
        }
        Update_Sub();
    }
    /// <summary>
    /// Runs each frame: it ends expired invulnerability, may play an idle voice clip, reads input
    /// unless respawning, and moves the scroll target.
    /// </summary>
    protected virtual void Update_Sub() {
        if( CheckIfInvulnerableExpired() ) {
            bInvulnerable = false;
        }
        if( Time.realtimeSinceStartup >= timeToPlayAudioChar && Global.isPlaying ) {
            // The player counts as static only when a landing has completed at least one second
            // ago; Jump resets the landing time to -1.
            bool bStatic = (timeStandCompleted >= 0F && (Time.realtimeSinceStartup - timeStandCompleted >= 1f));
            if( bStatic ) {
                AnimatorStateInfo stateinfo = anim.GetCurrentAnimatorStateInfo(0);
                if( stateinfo.nameHash == idleHash ) {
                    if( !bReincarnating ) {
                        if( audioCharacter3 == null ) {
                            // Integer Random.Range excludes its upper bound, so this line picks 0
                            // or 1 and the branch below picks 0, 1 or 2.
                            audioSrcChar.clip = UnityEngine.Random.Range(0, 2) == 0 ? audioCharacter1 : audioCharacter2;
                        } else {
                            int r = UnityEngine.Random.Range(0, 3);
                            if( r == 0 ) {
                                audioSrcChar.clip = audioCharacter1;
                            } else if( r == 1 ) {
                                audioSrcChar.clip = audioCharacter2;
                            } else {
                                audioSrcChar.clip = audioCharacter3;
                            }
                        }
                        audioSrcChar.Play();   
                    }
                    // The timer is only re-armed here, once the player is idle. Otherwise the
                    // check repeats every frame until the player is idle and settled.
                    timeToPlayAudioChar = Time.realtimeSinceStartup + UnityEngine.Random.Range(3f, 10f);
                }
            }
        }
		// HandleInput: must be in Update for PC version
		// otherwise the reaction towards key stroke is too late
		if( !bReincarnating ) {
            HandleInput();   
        }
        Scroll();
    }
    protected override void FixedUpdate() {
        if( PrunedByNonLocalPlayer() ) {
            return;
        }
        FixedUpdate_Sub();
    }
    protected virtual void FixedUpdate_Sub() {
        if( !Global.isPlaying ) {
            // Freezes the animation while play is stopped. Jump, StandAlign and WarpBy set the
            // speed again.
            anim.speed = 0F;
        }
        
        AnimatorStateInfo stateinfo = anim.GetCurrentAnimatorStateInfo(0);
 
        // return to idle after landing
        if( stateinfo.nameHash == landingHash && stateinfo.normalizedTime >= 1F ) {
            // Landed fires only once the base class marks the player ready, so the return to idle
            // waits for that.
            if( bReadyToJump ) {
                anim.SetTrigger(landedTriggerHash);
            }
        }
 
        // cut off the horizontal velocity during reincarnation
        if( bReincarnating ) {
            // Keeps the player from drifting sideways while respawning. Vertical motion is
            // untouched, so the player can still fall onto the respawn platform.
            GetComponent<Rigidbody>().velocity = new Vector3( 0, GetComponent<Rigidbody>().velocity.y, GetComponent<Rigidbody>().velocity.z );
        }

        HandleRequestedPauseResume();
    }
    /// <summary>
    /// Pause is handled before resume, so a pause and a resume flagged in the same frame leave the
    /// game resumed.
    /// </summary>
    private void HandleRequestedPauseResume() {
		if( lastPauseResumeRequestProcessedFrame == Time.frameCount ) { return; } // prevent from processing a request twice within a cycle
		lastPauseResumeRequestProcessedFrame = Time.frameCount;
		if( bPauseRequested ) {
		    bPauseRequested = false;
		    GameManager gmScript = goGameManager.GetComponent<GameManager>();
		    gmScript.Pause();
		}
		
		if ( bResumeRequested ) {  // resume comes after pause
			bResumeRequested = false;
		    if ( goGameManager != null ) {
		        GameManager gmScript = goGameManager.GetComponent<GameManager>();
		        gmScript.Resume();
		    }
		}
   }
	private void PauseAtLateUpdate() {
		bPauseRequested = true;
	}
	private void ResumeAtLateUpdate() {
		bResumeRequested = true;
	}


    /// <summary>
    /// Turns a new tap into a jump, then handles the time-stop skill and the combo count for jumps
    /// that actually happen.
    /// </summary>
    protected virtual void HandleInput() {
		if( !Global.isPlaying ) { return; }
		if( Time.timeScale == 0F ) { return; }
        if( PrunedByNonLocalPlayer() ) { return; }
        
        bool bButtonDown = false;
        // In local multiplayer, only a touch that begins inside this player's camera rectangle
        // counts, so each player has their own screen region.
        if( Global.gameManager != null && Global.gameManager.bLocalMultiPlayer && cameraRegion != null ) {
			//check if first player's camera detects any input
            if( Input.touchCount > 0 ) {
    	    	foreach(Touch t in Input.touches) {
    				if (t.phase == TouchPhase.Began) {
    		    		if( cameraRegion.pixelRect.Contains(t.position) ) {
    		    			bButtonDown = true;
    						break;
    		    		}
    				}
        		}
    		}
        } else {
            bButtonDown = Input.GetMouseButtonDown(0);
        }
		
		if( bButtonDown ) {
			bool bTouchedUI = false;

            // A tap that hits the UI collider tagged ButtonPause is treated as UI and does not
            // jump.
            if ( UICamera.Raycast(UICamera.lastTouchPosition) ) {
                if( UICamera.lastHit.collider.gameObject.tag == "ButtonPause" ) {
                    bTouchedUI = true;
                }
            }

			// 터치가 UI이면, 억제함.
			if( !bTouchedUI ) {
				if( bReadyToJump ) {
					// Jump returns false while still leaving the landing animation. Only a real
					// jump pauses time or changes the combo.
					bool bActuallyJumped = Jump();
					if( bActuallyJumped && goGameManager != null ) {
						// Time-stop skill: the game pauses and goes black and white here, and
						// StandAlign queues the resume on landing.
						if( timeStopWhenJump ) {
							PauseAtLateUpdate();
							if( cameraEffect != null ) {
								cameraEffect.SetBlackAndWhite(0f);
							}
						}
						// For example, with a threshold of 0.7, readiness at 10.0 s and a tap at
						// 10.5 s, the gap of 0.5 counts as a combo.
						bLastJumpIsCombo = IsComboJump();
						if( bLastJumpIsCombo ) {
	                        Global.gameManagerLocal.AddCombo();
	                    } else {
	                        Global.gameManagerLocal.ResetCombo();
	                    }
					}
				}
			}
        }
    }
    
    /// <summary>
    /// The base vertical speed is sqrt(4·g·0.25) = sqrt(g), about 3.13 when gravity is -9.81. With
    /// jumpBoost 1 the jump is (3.13, 6.26, 0) and timeToTop ≈ 0.64 s. With 1.5 it becomes (2.09,
    /// 9.40, 0).
    /// </summary>
    private void UpdatePhysicalSpec() {
        float jumpVelocityY = Mathf.Sqrt(4 * -Physics.gravity.y * 0.25F);
        if( bJumpYOnly ) {
	        jumpVelocity0 = new Vector3( 0f, jumpVelocityY*2f*jumpBoost, 0f );
	    } else {
	        jumpVelocity0 = new Vector3( jumpVelocityY/jumpBoost, jumpVelocityY*2f*jumpBoost, 0f );
		}
        timeToTop = jumpVelocity0.y / -Physics.gravity.y;
        jumpAnimSpeed = 0.5f / (timeToTop * 2f);
    }
    /// <summary>
    /// Grants the one fixed skill tied to each character name, at level 2, but only when the player
    /// is leveled up.
    /// </summary>
    private void LevelUpSkills() {
        if( playerLevel < 2 ) { return; }
        switch( playerName ) {
            case "PlayerMountainGoat":
                GiveSkill(7, 0, 2);
                break;
            case "PlayerSheep":
            case "PlayerSheepBlack":
                GiveSkill(0, 0, 2);
                break;
            case "PlayerCat":
            case "PlayerCatStripe":
                GiveSkill(3, 0, 2);
                break;
            case "PlayerTurtle":
                GiveSkill(2, 0, 2);
                break;
            case "PlayerMallardDuck":
            case "PlayerDuckWater":
                GiveSkill(1, 0, 2);
                break;
            case "PlayerDog":
            case "PlayerDachshund":
                GiveSkill(4, 0, 2);
                break;
            case "PlayerReindeer":
            case "PlayerReindeerBrown":
                GiveSkill(5, 0, 2);
                break;
            case "PlayerPig":
            case "PlayerYellowPig":
                GiveSkill(6, 0, 2);
                break;
            case "PlayerWoodHorse":
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Draws distinct skills 0 to 6 into a bit mask and grants them in ascending skill order.
    /// InitSkills resets every skill field first, so with any random skills the result comes only
    /// from this draw.
    /// </summary>
    private void GiveRandomSkills() {
        if( this.numOfRandomSkills <= 0 ) { return; }
        InitSkills();
        int numOfRandomSkills = this.numOfRandomSkills;
        int chosenSkillMask = 0;

        if( playerLevel >= 2 ) {
            numOfRandomSkills += 1; // level-up
        }

        int cntSkillsChosen;
        // Each pass redraws until it finds an unused bit. The loop can only finish while at most
        // seven skills are wanted, so the total must stay at seven or below.
        for( cntSkillsChosen=0; cntSkillsChosen<numOfRandomSkills; cntSkillsChosen++ ) {
            int skillNum;
            while(true) {
                skillNum = UnityEngine.Random.Range(0, 7);
                if( (chosenSkillMask & (1<<skillNum)) == 0 ) {
                    chosenSkillMask |= 1<<(skillNum);
                    break;
                }
            }
        }
        // A level-2 player gets one of the drawn skills at level 2. The slot is chosen uniformly
        // among the drawn skills.
        int levelUpSkillIdx = -1;
        if( playerLevel == 2 ) { // UnityEngine.Random.Range(0,1) returns 0 always, and Random.Range(0,2) returns 0, 1
            levelUpSkillIdx = UnityEngine.Random.Range(0, numOfRandomSkills);  
        }
        int skillIdx = 0;
        // Example: with bits 1, 4 and 6 set (mask 82) and levelUpSkillIdx 1, skill 1 goes to slot
        // 0, skill 4 to slot 1 at level 2, and skill 6 to slot 2.
        for( byte i=0; i<7; i++ ) {
            if( (chosenSkillMask & (1<<i)) > 0 ) {
                if( skillIdx == levelUpSkillIdx ) {
                    GiveSkill(i, skillIdx, 2);
                } else {
                    GiveSkill(i, skillIdx, 1);
                }
                skillIdx++;
            }
        }
        Debug.Log("mask: " + chosenSkillMask + " " + skillIdx);
    }

    /// <summary>
    /// Restores the baseline of every skill field, including a full refill of lives, before skills
    /// are granted.
    /// </summary>
    private void InitSkills() {
        TimeThresholdForComboJump = 0.5F;
        jumpBoost = 1.0f;
        scrollSpeedBoost = 1.0f;
        maxLifeCount = 1;
        RefillLifeToMax();
        canWinEagle = false;
        timeStopWhenJump = false;
        moneyBoost = false;
        scoreBoost = false;
    }
    
    /// <summary>
    /// Applies one skill's effect and chooses its voice clip. Slot 0 fills audioCharacter1, slot 1
    /// fills audioCharacter2, and any higher slot fills audioCharacter3.
    /// </summary>
    private void GiveSkill(int skillNum, int skillIdx, int level) {
        // skillNum: 0 -> 7
        // level: 1 -> normal, 2 -> level-up skill
        if( audioCharacterList != null && skillNum < audioCharacterList.Length ) {
            if( skillIdx == 0 ) {
                audioCharacter1 = audioCharacterList[skillNum];
                Debug.Log(audioCharacter1);
            } else if( skillIdx == 1 ) {
                audioCharacter2 = audioCharacterList[skillNum];
                Debug.Log(audioCharacter2);
            }
            else {
                audioCharacter3 = audioCharacterList[skillNum];
                Debug.Log(audioCharacter3);
            }
        }
        // Level 2 gives the stronger value. Skill 1 also sets the combo threshold. Skill 7 is
        // never drawn at random and sets scoreBoost only at level 2.
        switch( skillNum ) {
            case 0:
                Debug.Log("Given 'time threshold for combo'");
                TimeThresholdForComboJump = level == 1 ? 0.7F : 1f;
                break;
            case 1:
                Debug.Log("Given 'jump boost'");
                jumpBoost = level == 1 ? 1.2F : 1.5F;
                TimeThresholdForComboJump = level == 1 ? 0.5F : 0.6F; // latter slightly more
                break;
            case 2:
                Debug.Log("Given 'scroll speed boost'");
                scrollSpeedBoost = level == 1 ? 0.5F : 0.1F;
                break;
            case 3:
                Debug.Log("Given 'max life count'");
                maxLifeCount = level == 1 ? 2 : 3;
                RefillLifeToMax();
                break;
            case 4:
                Debug.Log("Given 'can win eagle'");
                canWinEagle = true;
                break;
            case 5:
                Debug.Log("Given 'time stop when jump'");
                timeStopWhenJump = true;
                break;
            case 6:
                Debug.Log("Given 'money boost'");
                moneyBoost = true;
                break;
            case 7:
                scoreBoost = (level == 2);
                break;
        }
    }

    /// <summary>
    /// Logs the name of the idle, jump or landing state that matches the hash, for debugging.
    /// </summary>
    private void OutputNameHash(int nameHash) {
        if( nameHash == idleHash ) {
            Debug.Log("Idle");
        }
        if( nameHash == jumpHash ) {
            Debug.Log("Jump");
        }
        if( nameHash == landingHash ) {
            Debug.Log("Landing");
        }
    }
    protected virtual bool Jump() {
        if( bPaused ) { return false; }
        // A jump can only start from the idle state.
        if( anim.GetCurrentAnimatorStateInfo(0).nameHash != idleHash ) {
            anim.speed = 2F; // to accelerate idle <- landing, which allows fast jump
            return false;
        }
        // Clears triggers left over from the previous landing so they cannot fire during this
        // jump.
        anim.ResetTrigger(landingTriggerHash);
        anim.ResetTrigger(landedTriggerHash);

        bReadyToJump = false;
        bIsJumping = true;
        // VelocityChange adds jumpVelocity0 straight to the velocity, ignoring mass.
        GetComponent<Rigidbody>().AddForce( jumpVelocity0, ForceMode.VelocityChange );

        anim.SetTrigger(jumpTriggerHash);

        if( audioJump != null ) {
            audioSrc.PlayOneShot( audioJump );
        }
        jumpCountInLife++;
        curStepSize = 1;
        // Marks the player airborne, so the idle voice stays quiet until the next landing
        // completes.
        timeStandCompleted = -1F;
        return true;
    }

    private bool IsComboJump() {
        float now = Time.realtimeSinceStartup;
        // Measures from the moment the base class last marked the player ready to jump, so it
        // captures how quickly the player tapped after landing.
        return now - lastTimeReadyToJump < TimeThresholdForComboJump;
    }

    /// <summary>
    /// True only on the first check after the deadline while the flag is still set; Update_Sub then
    /// clears the flag.
    /// </summary>
    protected virtual bool CheckIfInvulnerableExpired() {
        return bInvulnerable && Time.realtimeSinceStartup >= timeInvulnerableEnd;
    }

    public override void StandAlign(Transform supportingPlatform, Transform trigger) {
        if( PrunedByNonLocalPlayer() ) {
            return;
        }

        // called only when 1) jump OR 2) fall
        if( !bEnableToStand ) { return; }

        // The long foot trigger notifies the platform on every contact, even with the platform
        // already being stood on.
        if( trigger.name == "FootTriggerLong" ) {
            Platform platform = supportingPlatform.GetComponent<Platform>();
            platform.OnPlayerStands();
        }

        // Repeated contacts with the same platform go no further.
        if( supportingPlatform == currentSupportingPlatform ) { return; }
        // Read before base.StandAlign runs, so the check below uses the value from before that
        // call.
        bool bJumping = bIsJumping;

        base.StandAlign(supportingPlatform, trigger);
        SyncUpSupportingPlatformWithServer();
		
        // Only a landing from a jump gets the landing animation, sound and resume. Arriving on a
        // platform without jumping does not.
        if ( !bJumping ) { return; }
        
        // sound and VFX
        anim.speed = 1F;
        anim.SetTrigger(landingTriggerHash);
        
        // Platforms tagged Platform get the normal sound and landing effect; anything else gets
        // the steel sound only.
        if ( supportingPlatform.tag == "Platform" ) {
            if( audioLandingNormal != null ) {
                audioSrc.PlayOneShot(audioLandingNormal); 
            }
            Utils.EffectLandedToPlatform(supportingPlatform);
        } else {
            if( audioLandingSteel != null ) {
                audioSrc.PlayOneShot(audioLandingSteel);
            }
        }

        // post-process: resume
        if( timeStopWhenJump ) {
            ResumeAtLateUpdate();
            if( cameraEffect != null ) {
                cameraEffect.SetDefault(0f);
            }
        }
    }

    protected virtual void SyncUpSupportingPlatformWithServer() {
        // in network play the server learns the platform this player stands on
        if( Global.bNetworkPlayer ) {
            CmdSetPlayerPlatformSeq( currentSupportingPlatform.GetComponent<Platform>().seqNum );
        }
    }
    /// <summary>
    /// Passes this player's instance id, the platform's sequence number and the current x position
    /// to the game manager.
    /// </summary>
    private void CmdSetPlayerPlatformSeq(int seqNum) {
        Debug.Log("Server: SyncUpSupportingPlatformWithServer: " + Global.player.playerName + ": " + transform.position.x);
        Global.gameManager.SetPlayerPlatformSeq(GetInstanceID(), seqNum, transform.position.x);
    }

	/// <summary>
	/// Runs when a landing completes. It credits steps, scores the landing, ends a respawn, runs a
	/// pending warp, and checks for passed bots, in that order.
	/// </summary>
	public override void OnStandAlignCompleted(Transform trigger) {
        // called when landing completed (exiting trigger plane)
        timeStandCompleted = Time.realtimeSinceStartup;
        if( !bReincarnating ) {
            // After a warp this adds WarpStep. For example, 20 steps followed by a warp landing
            // gives 25.
            numSteps += curStepSize;
        }
        curStepSize = 0;
        
        base.OnStandAlignCompleted(trigger);
        
        anim.ResetTrigger(jumpTriggerHash);

        // Scoring runs before bReincarnating is cleared, so the landing that ends a respawn earns
        // no score.
        GetScore();

        // reincarnating (falling death and continuation)
        if( bReincarnating ) {
            bReincarnating = false;
            // After a respawn, the step count is resynced to the sequence number of the platform
            // landed on.
            numSteps = currentSupportingPlatform.GetComponent<Platform>().seqNum;
        }
        // warping
        if( bWarpTriggered ) {
            // A warp flagged while airborne starts here, after the steps for this landing have
            // been credited.
            DoWarping();
        }

        CheckAutoBotsOvertaken();
	}
    
    /// <summary>
    /// Awards a one-time bonus for each ghost bot that is not yet passed and has fewer steps than
    /// the player. For example, a bot at 12 steps is passed when the player reaches 13.
    /// </summary>
    protected virtual void CheckAutoBotsOvertaken() {
        if( currentSupportingPlatform == null ) { return; }
        if( Global.htGhost != null && Global.htGhost.Count > 0 ) {
            foreach(KeyValuePair<int, GameObject> kv in Global.htGhost) {
                GameObject goAutoPlayer = kv.Value;
                if( goAutoPlayer == null ) {
                    continue;
                }
                AutoBot autoPlayer = goAutoPlayer.GetComponent<AutoBot>();
                if( autoPlayer != null && !autoPlayer.bPassedByPlayer ) {
                    if( autoPlayer.numSteps < numSteps ) {
                        autoPlayer.PassedByPlayer();
                        // for local multiplayer
                        Global.gameManagerLocal.GetCoin(autoPlayer.passBonusCoin);
                        Global.gameManagerLocal.GetScore(autoPlayer.passBonusScore);
                        // The coin bonus appears 1 unit above the platform and the score bonus
                        // 1.75 units above it, so the two labels do not overlap.
                        Utils.PutHUDMessage3D("+" + autoPlayer.passBonusCoin.ToString(), currentSupportingPlatform.position + Vector3.up * 1F, true );
                        Utils.PutHUDMessage3D("+" + autoPlayer.passBonusScore.ToString(), currentSupportingPlatform.position + Vector3.up * 1.75F, false );
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Gives nothing in local multiplayer or during a respawn. A warp landing gives the combo plus
    /// 5, or plus 10 with scoreBoost. A normal landing gives the combo count after a combo jump and
    /// 1 otherwise, each one higher with scoreBoost.
    /// </summary>
    protected virtual void GetScore() {
        if( Global.gameManager != null && Global.gameManager.bLocalMultiPlayer ) {
            return;
        }
        if( bWarping ) {
            bWarping = false;
            if( goGameManager != null ) {
                if( scoreBoost ) {
                    Global.gameManagerLocal.GetScore(Global.gameManagerLocal.comboCount + 10);
                } else {
                    Global.gameManagerLocal.GetScore(Global.gameManagerLocal.comboCount + 5);
                }
            }
        } else if( !bReincarnating && goGameManager != null ) {
            int gain;
            if( scoreBoost ) {
                gain = bLastJumpIsCombo ? Global.gameManagerLocal.comboCount+1 : 2;
            } else {
                gain = bLastJumpIsCombo ? Global.gameManagerLocal.comboCount : 1;
            }
            Global.gameManagerLocal.GetScore(gain);
        }
    }
    
    /// <summary>
    /// Warps only from a platform that has not warped before. It clears the pending flag and queues
    /// WarpStep steps for the landing after the warp.
    /// </summary>
    private void DoWarping() {
        if( currentSupportingPlatform == null ) { return; }
        if( lastSupportingPlatformIdBeforeWarping != currentSupportingPlatform.GetInstanceID() ) {
            lastSupportingPlatformIdBeforeWarping = currentSupportingPlatform.GetInstanceID();
            bWarpTriggered = false;
            curStepSize = WarpStep;
            WarpBy(WarpStep);
        }
    }
    
    /// <summary>
    /// Records the platform being left as the respawn candidate. During a respawn it is ignored
    /// entirely, so the respawn platform set earlier stays.
    /// </summary>
    public override void EscapeFromPlatform(Transform supportingPlatform, Transform trigger) {
        if( bReincarnating ) { return; }
        if( supportingPlatform != null ) {
            previousSupportingPlatform = supportingPlatform;
            Platform platform = supportingPlatform.GetComponent<Platform>();
            platform.OnPlayerLeaves();
        }
        base.EscapeFromPlatform( supportingPlatform, trigger );
    }
    
    /// <summary>
    /// Returns true when the game should end. For example, with 3 lives the first two deaths
    /// respawn and return false, and the third returns true. Deaths during a respawn are ignored.
    /// </summary>
    public bool DieOnce(GameManager.GameOverState cause) {
        if( PrunedByNonLocalPlayer() ) {
            return false;
        }
        Debug.Log("Player.DieOnce is called: " + bReincarnating );
        if( bReincarnating ) { return false; } // in reincarnating
        Debug.Log(lifeCount);
        lifeCount--;
        if( lifeCount <= 0 ) {
            return true;
        } else {
            // A failed respawn, with no platform to return to, also ends the game.
            if( !Reincarnation(cause) ) {
                return true;
            }
        }
        return false;
    }
    
    public bool Reincarnation(GameManager.GameOverState cause) {
        Debug.Log("Player.Reincarnation is called: " + bReincarnating);
        // Falls back to the current platform only when none was left before.
        Transform continuePlatform = (previousSupportingPlatform != null) ? previousSupportingPlatform : currentSupportingPlatform;
        if( continuePlatform == null ) {
            return false;
        }
        LeanTween.cancel(gameObject);
        bReincarnating = true;
        bWarpTriggered = false;
        if( bInvulnerable ) { bInvulnerable = false; }
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        // The Continue cause respawns at once. Every other cause plays the animated spiral respawn
        // first.
        if( cause == GameManager.GameOverState.Continue ) {
            ReincarnationForContinue(continuePlatform);
        } else {
            StartCoroutine( DoReincarnation(cause, continuePlatform) );
        }
        return true;
    }
    
    /// <summary>
    /// Instant respawn. It clears the current platform and places the player 5 units above the
    /// respawn platform to fall onto it. bReincarnating stays set until OnStandAlignCompleted
    /// clears it on landing.
    /// </summary>
    public bool ReincarnationForContinue(Transform continuePlatform) {
        Debug.Log("set this.currentSupportingPlatform = null");
        this.currentSupportingPlatform = null;
        previousSupportingPlatform = continuePlatform;
	    Vector3 pos = continuePlatform.position;
        anim.CrossFade(idleHash, 0f);

        // position follow to the original platform        
        transform.position = pos + Vector3.up * 5f;            
        Debug.Log( "reincarnated to " + continuePlatform.name + " at " + pos );
        
        Platform platformScript = continuePlatform.GetComponent<Platform>();
        if( platformScript != null ) {
            // Marks the respawn platform out of order, as the animated path also does.
            platformScript.OutOfOrder();
        }

        GameManager gmScript = goGameManager.GetComponent<GameManager>();
        if( gmScript != null ) {
            gmScript.Reincarnation();
        }
        
        jumpCountInLife = 0;
        EnableToStand();

        return true;
    }
    /// <summary>
    /// Freezes physics and the game, and plays the first respawn clip. After two short waits it
    /// goes black and white and snaps to idle. It then runs a 2 s unscaled tween that spirals the
    /// player to 5 units above the platform.
    /// </summary>
    IEnumerator DoReincarnation(GameManager.GameOverState cause, Transform continuePlatform) {
        previousSupportingPlatform = continuePlatform;
	    Vector3 pos = continuePlatform.position;
        GetComponent<Rigidbody>().isKinematic = true;
        GameManager gm = goGameManager.GetComponent<GameManager>();
        gm.PauseGameLikeGameOver();
        Utils.PlayAudio(audioReincarnation[0]);
        yield return new WaitForSeconds(0.25F * Time.timeScale);
        cameraEffect.SetBlackAndWhite(0.25f);

        yield return new WaitForSeconds(0.25F * Time.timeScale);
        anim.CrossFade(idleHash, 0f);
        
        Vector3 srcPos  = transform.position;
        Vector3 destPos = pos + Vector3.up * 5f;
        LTDescr desc = LeanTween.value(gameObject, 0f, 1f, 2.0f);
        desc.setEase(LeanTweenType.easeOutQuad);
        desc.setIgnoreTimeScale(true);
        // The angle from the destination to the start point, so the spiral begins exactly at the
        // player's current position.
        Vector3 dv = srcPos - destPos;
        float angle = Mathf.Atan2(dv.y, dv.x);
        List<System.Object> updateParamList = new List<System.Object>(); 
        updateParamList.Add(srcPos);
        updateParamList.Add(destPos);
        updateParamList.Add(dv.magnitude);
        updateParamList.Add(angle);
        desc.setOnUpdate(OnUpdateReincarnationAnimation, updateParamList);
        List<System.Object> completeParamList = new List<System.Object>(); 
        completeParamList.Add(continuePlatform);
        completeParamList.Add(gm);
        desc.setOnComplete(OnCompleteReincarnationAnimation, completeParamList);
    }
    
    /// <summary>
    /// The radius shrinks as R·(1−t)²·(1−t/2) while the angle turns by 4π·t², two full turns. At t
    /// = 0.5 the radius is 0.1875R at half a turn, and at t = 1 the player sits on the destination.
    /// </summary>
    private void OnUpdateReincarnationAnimation(float t, object param) {
        List<System.Object> updateParamList = (List<System.Object>)param;
        Vector3 ptCenter  = (Vector3)updateParamList[1];
        float rangeRadius = (float)updateParamList[2];
        float srcAngle    = (float)updateParamList[3];

        float rt = 1f - t;
        float effectiveRadius = rangeRadius * rt * rt * (1f - t*0.5f);
        // desc.time 는 0~1 값이며 PI 곱한 이후의 모양은 y=x*x
        float angle = t*t * 2F*2F * Mathf.PI + srcAngle;
        Vector3 newPos = (new Vector3(
            effectiveRadius * Mathf.Cos(angle),
            effectiveRadius * Mathf.Sin(angle),
            0)) + ptCenter;
        transform.position = newPos;
            
        // Each update lerps from the camera's current position, so the camera closes in gradually
        // and reaches the target exactly at t = 1.
        Vector3 posCamera = Camera.main.transform.position;
        // The camera eases toward the point it follows, ScrollTargetOffsetX ahead of the destination.
        float x = Mathf.Lerp( posCamera.x, ptCenter.x + GameManager.ScrollTargetOffsetX, t);
        float y = Mathf.Lerp( posCamera.y, ptCenter.y, t);
        Camera.main.transform.position = new Vector3(x, y, posCamera.z );
    }
    
    /// <summary>
    /// Completes the animated respawn: it restores physics, marks the platform, notifies the game
    /// manager and lets the player stand again. Landing on the platform afterwards clears
    /// bReincarnating.
    /// </summary>
    private void OnCompleteReincarnationAnimation(object param) {
        List<object> platformAndGameManager = (List<object>)param;
        Transform continuePlatform = (Transform)platformAndGameManager[0];
        GameManager gm = (GameManager)platformAndGameManager[1];
        Utils.PlayAudio(audioReincarnation[1]);

        GetComponent<Rigidbody>().isKinematic = false;
        
        Platform platformScript = continuePlatform.GetComponent<Platform>();
        if( platformScript != null ) {
            platformScript.OutOfOrder();
        }

        this.currentSupportingPlatform = null;
        if( gm != null ) {
            gm.Reincarnation();
        }

        jumpCountInLife = 0;
        EnableToStand();
        
        cameraEffect.SetDefault(0.25f);
    }
    
    /// <summary>
    /// Starts a warp. It turns gravity off, treats the player as jumping and warping, and rises to
    /// AreaTop + 8 just past the platform in 0.5 s. OnWarped1 then glides nSteps platforms forward,
    /// and OnWarped drops the player.
    /// </summary>
    public void WarpBy(int nSteps) {
        Debug.Log("WarpBy " + nSteps);
        GetComponent<Rigidbody>().useGravity = false;
        bWarping = true;
        bReadyToJump = false;
        bIsJumping = true;
        
        if( this.currentSupportingPlatform == null ) {
            Debug.Log("canceled WarpBy");
            return;
        }
        float xPos = this.currentSupportingPlatform.position.x;

        previousSupportingPlatform = this.currentSupportingPlatform;
        Debug.Log("set this.currentSupportingPlatform = null");
        this.currentSupportingPlatform = null;
        
        LeanTween.cancel(gameObject);
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

        anim.CrossFade(idleHash, 0f);
        
        anim.SetTrigger(jumpTriggerHash);
        
        anim.CrossFade(jumpHash, 0F);
        anim.speed = 0.5F;

        if( goGameManager != null ) {
            GameManager gmScript = goGameManager.GetComponent<GameManager>();
            // Stops the camera follower from moving vertically during the warp;
            // TurnOnCameraFollower turns it back on.
            gmScript.stcFollowerY.outputPosY = false;
        }
        Debug.Log("warping......." + name);
        
        Vector3 pos = new Vector3(xPos + 1.5F, Global.AreaTop + 8F, 0F);
        LTDescr desc = LeanTween.move(gameObject, pos, 0.5F);
        desc.setEase(LeanTweenType.linear);
        desc.setIgnoreTimeScale(true);
        // The float and int are boxed here and must be unboxed as exactly those types, so
        // OnWarped1 depends on this order and these element types.
        List<object> xposAndNsteps = new List<object>();
        xposAndNsteps.Add(xPos);
        xposAndNsteps.Add(nSteps);
        desc.setOnComplete(OnWarped1, xposAndNsteps );
    }
    private void OnWarped1(System.Object param) {
        List<System.Object> xposAndNsteps = (List<System.Object>)param;
        float xPos = (float)xposAndNsteps[0];
        int nSteps = (int)xposAndNsteps[1];
        // For example, a start at x = 10 with 5 steps moves to x = 10 + 5·PlatformStep at the same
        // height, over 1 s of unscaled time.
        Vector3 aboveDestPos = new Vector3(xPos + (GameManager.PlatformStep * nSteps), Global.AreaTop + 8F, 0F);
        LTDescr desc = LeanTween.move(gameObject, aboveDestPos, 1F);
        desc.setEase(LeanTweenType.linear);
        desc.setIgnoreTimeScale(true);
        desc.setOnComplete(OnWarped);
    }
    /// <summary>
    /// Restores physics so the player falls onto the destination platform. The camera follower
    /// resumes half a second later.
    /// </summary>
    private void OnWarped() {
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        GetComponent<Rigidbody>().useGravity = true;
        // Invoke looks the method up by name, so renaming TurnOnCameraFollower requires changing
        // this string too.
        Invoke("TurnOnCameraFollower", 0.5f);
    }
	void TurnOnCameraFollower() {
        if( goGameManager != null ) {
            GameManager gmScript = goGameManager.GetComponent<GameManager>();
            gmScript.stcFollowerY.outputPosY = true;
        }
	}
    
    /// <summary>
    /// A warp requested while standing starts at once. Otherwise it waits for the next completed
    /// landing.
    /// </summary>
    public void TriggerWarp() {
        bWarpTriggered = true;
        if( bReadyToJump ) {
            DoWarping();
        }
    }
    
    /// <summary>
    /// Extends but never shortens the deadline. For example, with 3 s left, a call for 1 s keeps
    /// the 3 s.
    /// </summary>
    public void SetInvulnerable(float duration) {
        timeInvulnerableEnd = Mathf.Max(
            timeInvulnerableEnd,
            Time.realtimeSinceStartup + duration
        );
        bInvulnerable = true;
        
        if( coroutineInvulnerableFlash == null ) {
            coroutineInvulnerableFlash = InvulnerableFlash();
            StartCoroutine( coroutineInvulnerableFlash );
        }
    }
    
    /// <summary>
    /// Alternates red-tinted copies of the renderers' materials with the originals until
    /// invulnerability ends, then restores the originals.
    /// </summary>
    IEnumerator InvulnerableFlash() {
        Renderer[] renderers = meshModel.GetComponentsInChildren<Renderer>();
        if( renderers == null || renderers.Length == 0 ) {
            yield break;
        }
        Material[] original_materials = new Material[ renderers.Length ];
        for( int i=0; i<renderers.Length; i++ ) {
            original_materials[i] = renderers[i].material;
        }
        
        while( bInvulnerable ) {
            float remainingTime = timeInvulnerableEnd - Time.realtimeSinceStartup;
            // The flash speeds up near the end. With 10 s left the period is 0.1, and with 1 s
            // left it is 0.05. Each cycle shows red for 2 periods and normal for 3.
            float period = Mathf.Min( 0.1f, remainingTime*0.05f );
            
            for( int i=0; i<renderers.Length; i++ ) {
                // A fresh copy is made on every red phase so the shader change never touches the
                // cached original.
                renderers[i].material = new Material(original_materials[i]);
                renderers[i].material.shader = shaderFlash;
                renderers[i].material.color = Color.red;
            }
            if( !bInvulnerable ) { break; }
            yield return new WaitForSeconds(period*Time.timeScale);
            if( !bInvulnerable ) { break; }
            yield return new WaitForSeconds(period*Time.timeScale);
            if( !bInvulnerable ) { break; }
            
            for( int i=0; i<renderers.Length; i++ ) {
                renderers[i].material = original_materials[i];
                renderers[i].material.color = Color.white;
            }
            yield return new WaitForSeconds(3f*period*Time.timeScale);
        }
        // Clearing the handle lets a later SetInvulnerable start the flash again.
        coroutineInvulnerableFlash = null;
        
        for( int i=0; i<renderers.Length; i++ ) {
            renderers[i].material = original_materials[i];
            renderers[i].material.color = Color.white;
        }
    }
    
    public void RefillLifeToMax() {
        lifeCount = maxLifeCount;
    }
    public bool CanWin(System.Type enemyType) {
        // Only the Eagle type can be beaten, and only with the eagle skill.
        return (enemyType == typeof(Eagle) && canWinEagle);
    }
    public bool IsInvulnerable(System.Type enemyType) {
        // Warping counts as invulnerable as well.
        return bInvulnerable || bWarping;
    }
    public override void EnableToStand() {
        bEnableToStand = true;
        BoxCollider colliderMain = GetComponent<BoxCollider>();
        // A solid collider lets platforms hold the player up.
        colliderMain.isTrigger = false;
    }
    public override void DisableToStand() {
        // While respawning, or before the first jump of a life, the player always stays solid.
        if( bReincarnating || jumpCountInLife == 0 ) { return; }
        bEnableToStand = false;
        BoxCollider colliderMain = GetComponent<BoxCollider>();
		// As a trigger, the collider no longer collides with platforms, so the player falls
		// through.
		colliderMain.isTrigger = true;
    }

    /// <summary>
    /// A saved level-up lasts under six hours. The margin of 5:59:59.999 truncates to 21599 s. For
    /// example, stored 1000 and now 20000 gives 19000 s, which is still leveled up. A stored time
    /// later than now counts as not leveled up.
    /// </summary>
    public bool IsLeveledUp() {
        string key = Utils.GetPlayerLevelUpKey(playerName);
        if( CryptoPlayerPrefs.HasKey(key) ) {
            int timeLevelUpSince2015 = CryptoPlayerPrefs.GetInt(key);
            int now = Utils.GetSecondsSince20150613();
            TimeSpan timespanLevelUp = new TimeSpan(0, 5, 59, 59, 999);
            int secondsLevelUpMargin = (int)timespanLevelUp.TotalSeconds;
            if( now < timeLevelUpSince2015 ) {
                return false; // timer err
            } else if( (now - timeLevelUpSince2015) >= secondsLevelUpMargin ) {
                CryptoPlayerPrefs.DeleteKey(key); // expired;
                return false; // expired;
            } else {
                return true;
            }
        } else {
            return false; // time-out
        }
    }

    /// <summary>
    /// Moves the shared scroll target. It jumps to the player's x when the player is ahead of it,
    /// and otherwise creeps forward at a rate scaled by scrollSpeedBoost.
    /// </summary>
    private void Scroll() {
        if( PrunedByNonLocalPlayer() ) { 
            Debug.LogError( "RpcScroll failed: " + playerName );
            return;
        }
        if( Global.gameManagerLocal == null ) {
            return;
        }
        float posX = transform.position.x;

        Transform target = Global.gameManagerLocal.trnScrollTarget;
        float minX = Global.gameManagerLocal.trnScrollTarget.position.x;
        // The scroll target tracks the player when ahead, or else creeps forward by ScrollSpeed units per
        // second times scrollSpeedBoost.
        if( minX < posX ) {
            target.position = new Vector3(posX, target.position.y, target.position.z);
        } else {
            target.position += new Vector3(GameManager.ScrollSpeed * scrollSpeedBoost, 0F, 0F) * Time.deltaTime;
        }
    }
    /// <summary>
    /// Passes score and coins straight to the local game manager.
    /// </summary>
    public void RpcGetScore(int gain) {
        Global.gameManagerLocal.GetScore(gain);
    }
    public void RpcGetCoin(int value) {
        Global.gameManagerLocal.GetCoin(value);
    }
    
    /// <summary>
    /// The local player in this class is never pruned; the Update, FixedUpdate, input, landing,
    /// death and scroll paths check this first.
    /// </summary>
    protected virtual bool PrunedByNonLocalPlayer() {
        return false; // may be overriden in MultiPlayer.cs
    }
    
    /// <summary>
    /// Forces the idle state, looking up the Animator first if none is cached yet.
    /// </summary>
    public void PlayIdleAnimation() {
        if( anim == null ) {
            anim = GetComponentInChildren<Animator>();
        }

        anim.SetTrigger(landingTriggerHash);
        anim.SetTrigger(landedTriggerHash);
        anim.Play(idleHash);
    }
}
