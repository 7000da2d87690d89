/*
 * Drives the player character as a state machine that Update ticks each frame. The states are an
 * auto-run tutorial that steers toward waypoints, normal play with lane steering, double jumps and
 * speed ramps, a four-second invincible respawn phase, death, and a stop state that plays a win
 * sequence. Health is a static life count plus a 0–100 life tube that persist between instances.
 * Obstacle hits drain the tube and cut speed, and an empty tube costs a life when
 * ChangeStateToInvincible is next called. Collectibles reach static counters through iTween
 * completion callbacks.
 */
using UnityEngine;

public class PRPlayer : MonoBehaviour
{
	public enum PlayerState
	{
		STATE_INIT,
		STATE_AUTO,
		STATE_INVINCIBLE,
		STATE_NORMAL,
		STATE_DEAD,
        STATE_STOP,
	}

	/// <summary>
	/// Step of the win sequence: -1 until ChangeToStop(true) starts it, then 0 to 3 as
	/// HandleWinAnim advances.
	/// </summary>
	private int winAnimState = -1;

    public PlayerState playerState;
    public Transform dirTrans;
    public float gravity;
    public float minSpeed = 5f;
    public float runAnimSpeed = 1f;
    /// <summary>
    /// Per-level lane limits on x, indexed by GameController.levelIndex; steering targets are
    /// clamped between the left and right entries.
    /// </summary>
    public float[] leftPosClamp;
    public float[] rightPosClamp;

    public static int lifeCount = 0;
    public static int lifeTube;
    /// <summary>
    /// Restores two spare lives, a full tube and zeroed counters. These are statics, so without
    /// this call they keep their values from the previous run.
    /// </summary>
    public static void Reset()
    {
		lifeCount = 2;
        lifeTube = 100;
		mushroomCount = 0;
		bambooCount = 0;
    }


    public GameObject guardEffect;
    public GameObject addLifeEffect;
	public GameObject addFinalEffect;

    private bool isOnGround = true;

    public GameObject addSecond;
    /// <summary>
    /// Per-level multiplier giving maxSpeed = rate * minSpeed; for example 1.5 * 5 = 7.5.
    /// </summary>
    public float[] speedUpRate;
    /// <summary>
    /// Per-level z position beyond which normal motion accelerates toward maxSpeed; a value of 0 or
    /// less disables the ramp.
    /// </summary>
    public float[] speedUpDis;
    public GameObject speedEffect;

    PRCamera mainCamS;

    private CharacterController cc;
    private GameController gameMg;
    private PRPlaformManager platformMg;
    private PRUImanager uiMg;

    private PRSoundManager soundMg;
    private AudioSource audioSound1;

    /// <summary>
    /// Seconds spent in win step 1, which loops winner_2 for two seconds.
    /// </summary>
    private float anim2DelTime = 0;
    /// <summary>
    /// Dropped to one frame's delta on hits and at the end of the tutorial, then grows back to 1
    /// while no sideways push is active.
    /// </summary>
    private float lrPosLerpC = 1f;
    private float maxSpeed;
    private bool isJumping;
    private bool isPlayDeadAnim;

    private int tutorialStateIndex = 0;
    /// <summary>
    /// Tutorial waypoints that NextAutoMotionState faces in order; SetAutoPos replaces the array.
    /// </summary>
    private Vector3[] autoPosVects = new Vector3[2];

    private float startPosZ;
    private float posX;
    private float curSpeed;
    /// <summary>
    /// Rate that speed is regained from: each second adds half of it until the cap is reached.
    /// </summary>
    private float lostSpeed;
    private float lastSpeed;
    private float jumpSpeed;
    private float upSpeed;
    /// <summary>
    /// Sideways push from cactus, hill or horizontal-stone hits; it decays by 10 units per second.
    /// </summary>
    private float lrOffsetSpeed;
    private float invincTime;
	private float runSoundGap;
	/// <summary>
	/// Jumps left before landing, so two jumps are allowed in the air; it is reset to 2 on ground
	/// contact.
	/// </summary>
	private int leftJumpTime = 2;

    private string lastAnimName;

    public Transform tipParentTrans;

    public GameObject[] tipGos;
    public GameObject[] phizGos;

    /// <summary>
    /// The managers must be found before Init, which reads level data and updates the UI through
    /// them.
    /// </summary>
    void Start()
    {
        cc = GetComponent<CharacterController>();
        platformMg = (PRPlaformManager)FindObjectOfType(typeof(PRPlaformManager));
        gameMg = (GameController)FindObjectOfType(typeof(GameController));
        uiMg = (PRUImanager)FindObjectOfType(typeof(PRUImanager));
		soundMg = (PRSoundManager)FindObjectOfType(typeof(PRSoundManager));
		mainCamS = (PRCamera)FindObjectOfType(typeof(PRCamera));
		
        Init();
    }

    private void Init()
    {
        // Footsteps get their own AudioSource so they play separately from the clips routed
        // through soundMg.audio.
        audioSound1 = gameObject.AddComponent<AudioSource>();
        PlayAnim("run", runAnimSpeed, 0, WrapMode.Loop, true);
        playerState = PlayerState.STATE_INIT;
        // Distance measured from startPosZ at which either motion state reports success.
        endPosZ = platformMg.totalDistancePerScene[GameController.levelIndex];

        uiMg.SetLife(lifeCount, lifeTube);

        maxSpeed = speedUpRate[GameController.levelIndex] * minSpeed;

        // Ground height that the invincible phase lands on and clamps to.
        invincPosY = transform.position.y;

        uiMg.SetMushroomCountTextUI(mushroomCount);
    }

    /// <summary>
    /// Faces the first waypoint right away, which moves the index on to 1, and shows the first tip
    /// a second later.
    /// </summary>
    public void SetAutoPos(Vector3[] pos)
    {
        autoPosVects = pos;
        NextAutoMotionState(true);

        Invoke("CallTip1", 1f);
    }

    private void CallTip1()
    {
        CreateTip(0);
    }

    /// <summary>
    /// The index chooses both the tip prefab and, in the Chinese build, the matching voice clip in
    /// soundMg.tips.
    /// </summary>
    private void CreateTip(int index)
    {
        GameObject go = Instantiate(tipGos[index]) as GameObject;
        PRTip tipS = go.GetComponent<PRTip>();
        tipS.SetTip(tipParentTrans);

        if (TAGlobal.isChineseVersion)
        {
            soundMg.PlayEffectOneShot(soundMg.audio, soundMg.tips[index]);
        }
    }

    private float endPosZ;
    /// <summary>
    /// Sets the z origin for both success checks, so it has to run before normal or invincible
    /// motion measures progress.
    /// </summary>
    public void SetStartInfo()
    {
        startPosZ = transform.position.z;
        uiMg.ActiveDistanceBar(startPosZ);
    }

    public void ChangeStateToAuto()
    {
		Reset();
        uiMg.SetLife(lifeCount, lifeTube);
        curSpeed = minSpeed;
        playerState = PlayerState.STATE_AUTO;
    }

    private float invincDelTime;
    /// <summary>
    /// Respawn entry with three cases: both counters empty ends the game with no state change, an
    /// empty tube with lives left spends one life and refills to 100 (for example, life 1 and tube
    /// 0 become life 0 and tube 100), and any other case keeps the counters.
    /// </summary>
    public void ChangeStateToInvincible(float posY)
    {
        if (lifeCount <= 0 && lifeTube <= 0)
        {
            gameMg.ChangeToFailure(0f);
            return;
        }
        else if(lifeCount > 0 && lifeTube <=0)
        {
            lifeCount--;
            lifeTube = 100;
            uiMg.SetLife(lifeCount, lifeTube);
        }
        

        playerState = PlayerState.STATE_INVINCIBLE;
        transform.position = new Vector3(0f, posY, transform.position.z);
        leftJumpTime = 2;
        // Movement switches from the CharacterController to the rigidbody and box collider,
        // because InvincibleMotion moves by Translate instead of cc.Move.
        cc.enabled = false;
        rigidbody.isKinematic = false;
        GetComponent<BoxCollider>().enabled = true;

        invincTime = Time.time;
        // Starting from standstill with lostSpeed = minSpeed, speed grows at minSpeed * 0.5 per
        // second; with minSpeed 5 it climbs 2.5 per second and reaches full speed in 2 seconds.
        curSpeed = 0f;
        lostSpeed = minSpeed;

        if (!guardEffect.active)
        {
            guardEffect.SetActive(true);
        }

        PlayAnim("run", runAnimSpeed, 0f, WrapMode.Loop, true);
    }

    public void ChangeStateToNormal()
    {
        playerState = PlayerState.STATE_NORMAL;
        lostSpeed = minSpeed;
        cc.enabled = true;
        // Clearing this lets NormalMotion run again after a fall.
        isWaitingReset = false;

        if (guardEffect.active)
        {
            guardEffect.SetActive(false);
        }
    }

    /// <summary>
    /// The caller has already started the death clip; the DEAD case in Update waits for that clip
    /// to end.
    /// </summary>
    public void ChangeToDead()
    {
        playerState = PlayerState.STATE_DEAD;
        isPlayDeadAnim = true;
    }

    /// <summary>
    /// On a win the CharacterController comes back and physics is turned off, so the STOP case in
    /// Update can lower the body with cc.Move.
    /// </summary>
    public void ChangeToStop(bool win)
    {
        playerState = PlayerState.STATE_STOP;
        if (win)
        {
			transform.eulerAngles = Vector3.zero;
            cc.enabled = true;
            rigidbody.isKinematic = true;
            GetComponent<BoxCollider>().enabled = false;

            if (guardEffect.active)
            {
                guardEffect.SetActive(false);
            }

			ChangeWinAnimTo(0);
        }
        else
        {
            PlayAnim("big_dead", 1f, 0f, WrapMode.ClampForever, false);
        }

    }

    private bool isWaitingReset;
    /// <summary>
    /// Per-state motion comes first. The run clip speed and the speed effect are then updated every
    /// frame, whatever the state.
    /// </summary>
    void Update()
    {
        switch (playerState)
        {
            case PlayerState.STATE_AUTO:
                AutoMotion();
                break;
            case PlayerState.STATE_NORMAL:
                NormalMotion();
                break;
            case PlayerState.STATE_INVINCIBLE:
                InvincibleMotion();
                break;
            case PlayerState.STATE_DEAD:
                // The body keeps sliding forward at its last speed while low_dead plays.
                if (isPlayDeadAnim && animation.IsPlaying("low_dead"))
                {
                    transform.Translate(transform.forward * curSpeed * Time.smoothDeltaTime);
                }

                // isPlayDeadAnim makes the camera pause fire once, after both death clips have
                // finished.
                if (isPlayDeadAnim && !animation.IsPlaying("low_dead")
                    && !animation.IsPlaying("big_dead"))
                {
                    isPlayDeadAnim = false;
                    mainCamS.ChangeToPause(true);
                }

                if (transform.position.y > 0f)
                {
                    cc.Move(Vector3.down * gravity * Time.smoothDeltaTime);
                }
                break;
            case PlayerState.STATE_STOP:
                if (transform.position.y > 0)
                {
                    cc.Move(Vector3.down * gravity * Time.smoothDeltaTime);
                }

			HandleWinAnim();
                break;
        }

        if (lastAnimName == "run")
        {
            animation["run"].speed = runAnimSpeed;
        }

        // The speed effect shows at or above the midpoint of the speed range; with 5 and 7.5 it
        // appears at 6.25. It stays off for levels with no ramp.
        if (maxSpeed > minSpeed && curSpeed >= (minSpeed + maxSpeed) * 0.5f)
        {
            if (!speedEffect.active)
            {
                speedEffect.SetActive(true);
            }
        }
        else
        {
            if (speedEffect.active)
            {
                speedEffect.SetActive(false);
            }
        }
    }

	/// <summary>
	/// Step 0 waits for winner_1 to finish, step 1 loops winner_2 for 2 seconds, step 2 waits for
	/// winner_3, and step 3 idles after the win board is shown.
	/// </summary>
	private void HandleWinAnim()
	{
		switch(winAnimState)
		{
			case 0:
				if (!animation.IsPlaying("winner_1"))
				{
					ChangeWinAnimTo(1);
				}
				break;
			case 1:
				anim2DelTime += Time.smoothDeltaTime;
				if (anim2DelTime > 2f)
				{
					anim2DelTime = 0f;
					ChangeWinAnimTo(2);
				}
				break;
			case 2:
				if (!animation.IsPlaying("winner_3"))
				{
					ChangeWinAnimTo(3);
				}
				break;
			case 3:

				break;
		}
	}

	/// <summary>
	/// Starts the clip and side effects for the step, then records the step so HandleWinAnim checks
	/// the new one next frame.
	/// </summary>
	private void ChangeWinAnimTo(int value)
	{
		switch(value)
		{
			case 0:
				PlayAnim("winner_1", 1.0f, 0, WrapMode.ClampForever, false);
				break;
			case 1:
				PlayAnim("winner_2", 1.0f, 0, WrapMode.Loop, true);
				break;
			case 2:
				PlayAnim("winner_3", 1.0f, 0, WrapMode.ClampForever, false);
				Instantiate(addFinalEffect, new Vector3(transform.position.x, transform.position.y + 0.2f, transform.position.z), Quaternion.identity);
				break;
			case 3:
				PlayAnim("winner_2", 1.0f, 0, WrapMode.Loop, true);
				uiMg.ShowWinBoard(1f);
				break;
		}

		winAnimState = value;
	}

	/// <summary>
	/// Allows at most one footstep every 0.25 s while grounded. The countdown keeps running in the
	/// air, so a landing after the gap has expired plays at once.
	/// </summary>
	private void PlayRunSound()
	{
		if (isOnGround && runSoundGap <= 0f)
		{
            runSoundGap = 0.25f;
            soundMg.PlayEffectOneShot(audioSound1, soundMg.run);
		}

		if (runSoundGap > 0f)
		{
			runSoundGap -= Time.smoothDeltaTime;

		}
	}

    /// <summary>
    /// Tutorial run that moves forward and down only. Ground is assumed, so footsteps always play.
    /// </summary>
    private void AutoMotion()
    {
        posX = transform.position.x;
        cc.Move((transform.forward * curSpeed + Vector3.down * gravity) * Time.smoothDeltaTime);
        isOnGround = true;

        PlayRunSound();
    }

    /// <summary>
    /// Faces the waypoint at the current index before incrementing, so autoPosVects needs an entry
    /// there whenever changeDir is true. Reaching index 6 shows tip 1; reaching 7 shows tip 2,
    /// starts the game and puts the camera in normal mode.
    /// </summary>
    public void NextAutoMotionState(bool changeDir = true)
    {
        if (changeDir)
        {
            transform.LookAt(new Vector3(autoPosVects[tutorialStateIndex].x, transform.position.y, autoPosVects[tutorialStateIndex].z));
        }
        tutorialStateIndex++;

        if (tutorialStateIndex == 6)
        {
            CreateTip(1);
        }
        else if (tutorialStateIndex == 7)
		{
            CreateTip(2);

            gameMg.StartGame(false);

            mainCamS.ChangeToNormal();
            lrPosLerpC = Time.smoothDeltaTime;
		}
    }

    /// <summary>
    /// The success check comes first, then the 4-second timeout that restores kinematic,
    /// collider-off movement and normal state, then steering and jumping.
    /// </summary>
    private void InvincibleMotion()
    {
        if (transform.position.z - startPosZ >= endPosZ)
        {
            gameMg.ChangeToSuccess();
            return;
        }

        if (Time.time - invincTime > 4f)
        {
            rigidbody.isKinematic = true;
            GetComponent<BoxCollider>().enabled = false;
            ChangeStateToNormal();
            return;
        }

		PlayRunSound();

        // Input is read as a percentage of the right limit, then clamped to the lane, and posX
        // eases toward it at 12.5 * delta per frame. For example, a right limit of 2 and input 50
        // give a target x of 1.
        posX = Mathf.Lerp(posX, Mathf.Clamp(rightPosClamp[GameController.levelIndex] * 0.01f * PRKeyvalue.posX, leftPosClamp[GameController.levelIndex], rightPosClamp[GameController.levelIndex]), 12.5f * Time.smoothDeltaTime);
        // A point one unit ahead at the target x, so LookAt turns the runner toward its lane.
        dirTrans.position = new Vector3(posX, transform.position.y, transform.position.z + 1f);
        transform.LookAt(dirTrans);
        transform.Translate((transform.forward * curSpeed + Vector3.up * jumpSpeed) * Time.smoothDeltaTime, Space.World);

        // Grounded means at or below the height recorded at respawn.
        isOnGround = transform.position.y <= invincPosY;

        if (curSpeed < minSpeed)
        {
            curSpeed += lostSpeed * Time.smoothDeltaTime * 0.5f;
            curSpeed = Mathf.Min(curSpeed, minSpeed);
        }

        // While airborne, gravity pulls down, and the height is clamped so the body never sinks
        // below the respawn ground.
        if (!isOnGround)
        {
            transform.Translate(Vector3.down * gravity * Time.smoothDeltaTime);

            if (transform.position.y < invincPosY)
            {
                transform.position = new Vector3(transform.position.x, invincPosY, transform.position.z);
            }
        }
        else
        {
            leftJumpTime = 2;
            if (isJumping)
            {
                PlayAnim("run", runAnimSpeed, 0f, WrapMode.Loop, true);
                isJumping = false;
            }
        }

		// Jump lift fades by 2 per second, so a jump of 3 lasts 1.5 s.
		if (jumpSpeed > 0)
		{
			jumpSpeed -= 2 * Time.smoothDeltaTime;
			jumpSpeed = Mathf.Max(0, jumpSpeed);
		}

		// Each press uses one of the two jumps and resets lift to 3.
		if (PRKeyvalue.jumping && leftJumpTime > 0)
		{
			jumpSpeed = 3f;
			PlayAnim("jump", 1f, 0f, WrapMode.ClampForever, true);
			leftJumpTime--;
			isJumping = true;
            soundMg.PlayEffectOneShot(soundMg.audio, soundMg.jump);
		}
    }

    /// <summary>
    /// Runs in a fixed order: the fall check, success, steering and movement, speed, decays, jump
    /// input, the animation return, footsteps and then the ground flag reset.
    /// </summary>
    private void NormalMotion()
    {
		if (isWaitingReset)
		{
			return;
		}

        // Falling past a fixed height deals 100 damage, which empties the tube. The wait flag
        // freezes this method until ChangeStateToNormal clears it.
        if (transform.position.y <= -0.7529572f)
        {
            isWaitingReset = true;
            Attacked(100);
            mainCamS.ChangeToPause(true);
            soundMg.PlayEffectOneShot(soundMg.audio, soundMg.fallDown);
            return;
        }

		if (transform.position.z - startPosZ >= endPosZ)
		{
			gameMg.ChangeToSuccess();
			return;
		}

		posX = Mathf.Lerp(posX, Mathf.Clamp(rightPosClamp[GameController.levelIndex] * 0.01f * PRKeyvalue.posX, leftPosClamp[GameController.levelIndex], rightPosClamp[GameController.levelIndex]), 12.5f * Time.smoothDeltaTime);
		dirTrans.position = new Vector3(posX, transform.position.y, transform.position.z + 1f);

        transform.LookAt(dirTrans);
        // One cc.Move applies the forward speed, constant gravity, the stump bump plus jump lift,
        // and the sideways push. The Move call also triggers OnControllerColliderHit.
        cc.Move((transform.forward * curSpeed + Vector3.down * gravity + Vector3.up * (upSpeed + jumpSpeed) + Vector3.right * lrOffsetSpeed) * Time.smoothDeltaTime);

		// Past the ramp distance, speed climbs toward maxSpeed and is capped there. Before it, or
		// when the level has no ramp, speed only recovers up to minSpeed, and speed already above
		// minSpeed is kept.
		if (speedUpDis[GameController.levelIndex] > 0f)
		{
			if (transform.position.z > speedUpDis[GameController.levelIndex])
			{
				if (curSpeed < maxSpeed)
				{
					curSpeed += lostSpeed * Time.smoothDeltaTime * 0.5f;
				}
				curSpeed = Mathf.Min(curSpeed, maxSpeed);
			}
			else
			{
				if (curSpeed < minSpeed)
				{
                    curSpeed += lostSpeed * Time.smoothDeltaTime * 0.5f;
					curSpeed = Mathf.Min(curSpeed, minSpeed);
				}
			}
		}
		else
		{
			if (curSpeed < minSpeed)
			{
                curSpeed += lostSpeed * Time.smoothDeltaTime * 0.5f;
				curSpeed = Mathf.Min(curSpeed, minSpeed);
			}
		}

        // The stump bump of 2 fades at 5 per second, which takes about 0.4 s.
        if (upSpeed > 0f)
        {
            upSpeed -= 5f * Time.smoothDeltaTime;
        }


		// The push shrinks by 10 per second with its direction kept, so 3 lasts 0.3 s and 5 lasts
		// 0.5 s. It stops at once when x reaches or passes a lane limit.
		float offsetSize = Mathf.Abs(lrOffsetSpeed);
		if (offsetSize > 0)
		{
			offsetSize -= 10f * Time.smoothDeltaTime;

			if (transform.position.x <= leftPosClamp[GameController.levelIndex] || transform.position.x > rightPosClamp[GameController.levelIndex])
			{
				offsetSize = 0f;
			}

			if (offsetSize < 0)
			{
				offsetSize = 0f;
			}

			lrOffsetSpeed = Mathf.Sign(lrOffsetSpeed) * offsetSize;
		}
		else
		{
			if (lrPosLerpC < 1f)
			{
				lrPosLerpC += Time.smoothDeltaTime;
				lrPosLerpC = lrPosLerpC > 1f ? 1f : lrPosLerpC;
			}
		}

		if (jumpSpeed > 0)
		{
			jumpSpeed -= 2 * Time.smoothDeltaTime;
			jumpSpeed = Mathf.Max(0, jumpSpeed);
		}

        if (PRKeyvalue.jumping && leftJumpTime > 0)
        {
            jumpSpeed = 3f;
            PlayAnim("jump", 1f, 0f, WrapMode.ClampForever, true);
            leftJumpTime--;
            isJumping = true;
            soundMg.PlayEffectOneShot(soundMg.audio, soundMg.jump);
        }

        // After a non-looping hit clip ends, running resumes.
        if (!animation.isPlaying)
        {
            if (lastAnimName == "fall" || lastAnimName == "attacked")
            {
                PlayAnim("run", runAnimSpeed, 0f, WrapMode.Loop, true);
            }
        }

        PlayRunSound();

		// The flag is cleared here so that the next frame's cc.Move, through a ground hit in
		// OnControllerColliderHit, decides whether footsteps play.
		isOnGround = false;
    }

    /// <summary>
    /// Spawns a reaction icon at the origin of the tip anchor.
    /// </summary>
    private void CreatePhiz(int index)
    {
        GameObject phizGo = Instantiate(phizGos[index]) as GameObject;
        phizGo.transform.parent = tipParentTrans;
        phizGo.transform.localPosition = Vector3.zero;
    }

    [HideInInspector]
    public float invincPosY;
    /// <summary>
    /// Hits only count in normal state. Ground contact restores the jumps. Any other collider is
    /// looked up for a PRProp on its root object, and CanHit plus DisableHit make each prop hurt
    /// once.
    /// </summary>
    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
		switch (playerState)
		{
			case PlayerState.STATE_AUTO:

				break;
			case PlayerState.STATE_NORMAL:
				if (hit.collider.tag == "ground")
				{
					leftJumpTime = 2;
					if (isJumping)
					{
                        PlayAnim("run", runAnimSpeed, 0f, WrapMode.Loop, true);
						isJumping = false;
					}

					isOnGround = true;
				}
				else
				{
					PRProp propS = hit.collider.transform.root.gameObject.GetComponent<PRProp>();
					if (propS && propS.CanHit)
					{
						bool isDead = Attacked(propS.hitHealthValue);
						propS.DisableHit();

						// Each kind scales speed and sets lostSpeed to the share removed. Wood
						// keeps 80%, so 5 becomes 4 with lostSpeed 1, which is regained at 0.5 per
						// second in 2 s. The other kinds keep 60%, so 5 becomes 3 with lostSpeed
						// 2, regained at 1 per second, also in 2 s.
						lrPosLerpC = Time.smoothDeltaTime;
						switch (propS.propKind)
						{
							case PRProp.PropKind.wood:

								if (isDead)
								{
									PlayAnim("low_dead", 1f, 0.1f, WrapMode.ClampForever, true);
									ChangeToDead();
								}
								else
								{
									PlayAnim("fall", 1f, 0.1f, WrapMode.ClampForever, false);
								}
                                soundMg.PlayEffectOneShot(soundMg.audio, soundMg.hitWood);
                                soundMg.PlayEffectOneShot(soundMg.audio, soundMg.hitVoice[Random.Range(0, soundMg.hitVoice.Length)]);

								lostSpeed = curSpeed * 0.2f;
								curSpeed = curSpeed * 0.8f;
								break;
							case PRProp.PropKind.cactus:
								if (isDead)
								{
									PlayAnim("big_dead", 1f, 0.1f, WrapMode.ClampForever, false);
									ChangeToDead();
								}
								else
								{
									PlayAnim("attacked", 1f, 0f, WrapMode.ClampForever, false);
								}
                                soundMg.PlayEffectOneShot(soundMg.audio, soundMg.hitWood);
                                soundMg.PlayEffectOneShot(soundMg.audio, soundMg.hitVoice[Random.Range(0, soundMg.hitVoice.Length)]);

								// The push goes away from the cactus side: a cactus at positive
								// local x gives -3.
								Vector3 cactusLPos = transform.InverseTransformPoint(hit.transform.position);
								lrOffsetSpeed = -Mathf.Sign(cactusLPos.x) * 3f;

								lostSpeed = curSpeed * 0.4f;
								curSpeed = curSpeed * 0.6f;
								CreatePhiz(0);
								break;
							case PRProp.PropKind.hill:
								if (isDead)
								{
									PlayAnim("big_dead", 1f, 0.1f, WrapMode.ClampForever, false);
									ChangeToDead();
								}
								else
								{
									PlayAnim("attacked", 1f, 0f, WrapMode.ClampForever, false);
								}
                                soundMg.PlayEffectOneShot(soundMg.audio, soundMg.hitWood);
                                soundMg.PlayEffectOneShot(soundMg.audio, soundMg.hitVoice[Random.Range(0, soundMg.hitVoice.Length)]);

								// A right hill pushes toward negative x and a left hill toward
								// positive x. Because Mathf.Sign gives only ±1, a left hill pushes
								// 3 when it lies at negative local x and 5 otherwise, and a right
								// hill pushes 3 at positive local x and 5 otherwise.
								int forceDir = ((PRPropHill)propS).rightHill ? -1 : 1;
								Vector3 hillLPos = transform.InverseTransformPoint(hit.transform.position);

								if (forceDir > 0f)
								{
									lrOffsetSpeed = (Mathf.Sign(hillLPos.x) < -0.25f ? 3 : 5) * forceDir;
								}
								else
								{
									lrOffsetSpeed = (Mathf.Sign(hillLPos.x) > 0.25f ? 3 : 5) * forceDir;
								}

								lostSpeed = curSpeed * 0.4f;
								curSpeed = curSpeed * 0.6f;
								break;
							case PRProp.PropKind.stump:
								if (isDead)
								{
									PlayAnim("low_dead", 1f, 0.1f, WrapMode.ClampForever, false);
									ChangeToDead();
								}
								else
								{
									PlayAnim("fall", 1f, 0f, WrapMode.ClampForever, false);
								}
                                soundMg.PlayEffectOneShot(soundMg.audio, soundMg.hitWood);
                                soundMg.PlayEffectOneShot(soundMg.audio, soundMg.hitVoice[Random.Range(0, soundMg.hitVoice.Length)]);

								// The stump also bumps the runner upward, and NormalMotion fades
								// the bump.
								upSpeed = 2f;
								lostSpeed = curSpeed * 0.4f;
								curSpeed = curSpeed * 0.6f;

                                CreatePhiz(1);
								break;
							case PRProp.PropKind.stone:
								if (isDead)
								{
									PlayAnim("big_dead", 1f, 0.1f, WrapMode.ClampForever, false);
									ChangeToDead();
								}
								else
								{
									PlayAnim("attacked", 1f, 0f, WrapMode.ClampForever, false);
								}
                                soundMg.PlayEffectOneShot(soundMg.audio, soundMg.hitStone);
                                soundMg.PlayEffectOneShot(soundMg.audio, soundMg.hitVoice[Random.Range(0, soundMg.hitVoice.Length)]);
                                lostSpeed = curSpeed * 0.4f;
								curSpeed = curSpeed * 0.6f;

                                CreatePhiz(1);
								break;
							case PRProp.PropKind.horstone:
								if (isDead)
								{
									PlayAnim("big_dead", 1f, 0.1f, WrapMode.ClampForever, false);
									ChangeToDead();
								}
								else
								{
									PlayAnim("attacked", 1f, 0f, WrapMode.ClampForever, false);
								}
                                soundMg.PlayEffectOneShot(soundMg.audio, soundMg.hitStone);
                                soundMg.PlayEffectOneShot(soundMg.audio, soundMg.hitVoice[Random.Range(0, soundMg.hitVoice.Length)]);

								Vector3 horstoneLPos = transform.InverseTransformPoint(hit.transform.position);
								lrOffsetSpeed = -Mathf.Sign(horstoneLPos.x) * 3f;
								lostSpeed = curSpeed * 0.4f;
								curSpeed = curSpeed * 0.6f;

                                CreatePhiz(1);
								break;
						}
					}
				}

				break;
		}
    }

    /// <summary>
    /// Takes the damage from the tube and floors it at 0. It reports true when the tube is empty
    /// but never changes lifeCount; that only happens in ChangeStateToInvincible.
    /// </summary>
    public bool Attacked(int value)
    {
        bool isDead = false;
        lifeTube -= value;
        lifeTube = Mathf.Max(lifeTube, 0);
        if (lifeTube <= 0)
        {
            isDead = true;
        }
        
        uiMg.SetLife(lifeCount, lifeTube);
        return isDead;
    }

    public static int mushroomCount = 0;
	public static int bambooCount = 0;
    /// <summary>
    /// The mushroom is reparented to the camera and flown to its HUD spot. When the flight
    /// completes, iTween calls MushroomFinishFly on the mushroom, which counts it and destroys it.
    /// </summary>
    public void HandMushroom(GameObject mushroom)
    {
        mushroom.transform.parent = mainCamS.transform;
        iTween.MoveTo(mushroom, iTween.Hash("islocal", true, "position", mainCamS.mushroomFlyLocalPos, "time", 0.8f, "oncomplete", "MushroomFinishFly", "oncompletetarget", mushroom));
        iTween.ScaleTo(mushroom, iTween.Hash("scale", new Vector3(0.1f, 0.1f, 0.1f), "time", 0.5f));
		
        soundMg.PlayEffectOneShot(soundMg.audio, soundMg.eatMushroom);
    }
    
    public void AddMushroomCount()
    {
        uiMg.SetMushroomCountTextUI(++mushroomCount);
        // Every 100th mushroom adds a life; for example, going from 99 to 100 triggers it.
        if (mushroomCount % 100 == 0)
        {
            uiMg.ShowAddLifeBoard();
            lifeCount++;
            uiMg.SetPandaLifeTextUI(lifeCount);

            GameObject lifeEffectGo = Instantiate(addLifeEffect, transform.position, Quaternion.identity) as GameObject;
            lifeEffectGo.transform.parent = transform;
        }
    }

	public void AddBambooCount()
	{
		bambooCount++;
	}

    /// <summary>
    /// A time sign flies to the HUD over 0.8 s while shrinking to 0.1, then to zero from 0.5 s to
    /// 0.8 s, and is destroyed at 1 s. On completion iTween calls AddTime on this object unless
    /// noAddTime gives it an empty method name.
    /// </summary>
    public void HandBamboo(GameObject bamboo, bool noAddTime = false)
    {
        GameObject secondGo = Instantiate(addSecond, transform.position + transform.up * 0.3998453f, Quaternion.identity) as GameObject;
        secondGo.transform.parent = mainCamS.transform;

		string delayName = "AddTime";
		if (noAddTime)
		{
			delayName = string.Empty;
		}

        iTween.MoveTo(secondGo, iTween.Hash("islocal", true, "position", mainCamS.timeSignFlyLocalPos, "time", 0.8f, "oncomplete", delayName, "oncompletetarget", base.gameObject));
        iTween.ScaleTo(secondGo, iTween.Hash("scale", Vector3.one * 0.1f, "time", 0.4f));
        iTween.ScaleTo(secondGo, iTween.Hash("scale", Vector3.zero, "delay", 0.5f, "time", 0.3f));
        Destroy(secondGo, 1f);

        soundMg.PlayEffectOneShot(soundMg.audio, soundMg.eatBamboo);
    }

    /// <summary>
    /// Adds ten to the UI timer for each bamboo.
    /// </summary>
    private void AddTime()
    {
        uiMg.AddTime(10);
    }

    /// <summary>
    /// Wrap mode, speed and start time are set before playing. The recorded name drives the
    /// run-speed update in Update and the return to running in NormalMotion.
    /// </summary>
    public void PlayAnim(string name, float speed, float time, WrapMode wrapMode, bool crossFade)
    {
        animation[name].wrapMode = wrapMode;
        animation[name].speed = speed;
        animation[name].normalizedTime = time;

        if (crossFade)
        {
            animation.CrossFade(name);
        }
        else
        {
            animation.Play(name);
        }

        lastAnimName = name;
    }
}
