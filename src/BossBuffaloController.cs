/*
 * Runs the horned boss as a state machine driven from Update, where only Idle, Move and Dashing do
 * per-frame work and the other states wait for OutAttack, StartDash, OutAnimToMoveState or
 * OutThrow to move them on. In Idle or Move it faces the player, checks whether to throw stones
 * and checks whether the player is within attack range. Close attacks follow a fixed cycle of two
 * strikes and then a charge to the arena edge on the player's side. The boss throws when the
 * player is far enough away and a cooldown has passed, and when enraged it may drop a row of three
 * stones or use its skill instead. OnEnable scales rewards, damage and speed from the attached
 * Entity and builds the movement velocities, and Start runs afterwards to read the rest of the
 * tuning from data.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class BossBuffaloController : PoolObject
{
    #region DECLARE
    public BossBuffalo data;
    [SerializeField] Transform leftBorder, rightBorder, stoneUpPos, stoneThrowPos;
    [SerializeField] GameObject stonePrefab;
    [SerializeField] float shakeTimeStart;
    [SerializeField] Transform slashEffect;
    Vector3 orgScaleSlash;

    private float moveSpeed;
    private float dashSpeed;
    private float attackRange, curAttackRange;
    private float minTimeAttackPending, maxTimeAttackPending;
    /// <summary>
    /// distance2Stone is the horizontal gap between the three stones thrown in rage, and
    /// timeInit2Stone is the delay between spawning them.
    /// </summary>
    private float timeCountDownThrow, scaleDistanceThrow, distance2Stone, timeInit2Stone;

    public BuffaloState bossState;
    public MoveState moveState;

    bool canAttack = true;

    Vector3 velocityMoveRight, velocityMoveLeft;
    Vector3 targetDash;
    /// <summary>
    /// Counts 1 and 2 are strikes and 3 is a charge, and after 3 the count wraps back to 1.
    /// </summary>
    int curAttack;

    bool isNearPlayer;
    public bool isRage;

    /// <summary>
    /// The sign of the boss-minus-player x offset: 1 means the player is to the left, -1 to the
    /// right, 0 roughly straight above or below.
    /// </summary>
    float direction;
    /// <summary>
    /// timePendingThrow is the time the last throw or skill ended; it starts at 0, so the first
    /// throw is possible once Time.time passes the cooldown.
    /// </summary>
    float timePendingThrow, distanceThrow;

    int coinReward, soulReward;
    float scaleDamage;

    Rigidbody m_Rigidbody;
    Transform m_Transform;
    MeshRenderer m_Sprite;
    Animator m_Animator;
    AudioSource m_AudioSource;
    PlayerController player;
    Renderer m_Mat;

    /// <summary>
    /// Shader property id of "_Black", set in CacheComponent and used by the hit-flash fade.
    /// </summary>
    int fillPhase;
    [SerializeField] Color fillPhaseColor;
    Color orgColor;
    MaterialPropertyBlock block;
    #endregion

    void Awake()
    {
        CacheComponent();
    }

    void Start()
    {
        InitStart();
    }

    void OnEnable()
    {
        InitOnEnable();
        SetDirection();
    }

    void Update()
    {
        UpdateEnemy();
    }

    // Update Check
    void UpdateEnemy()
    {
        // For example, a boss at x=5 and a player at x=0 on the same height give a normalized x of
        // 1, so direction is 1; a player almost directly below gives a small x that rounds to 0,
        // which leaves facing and velocity unchanged.
        direction = Mathf.Round(GetDistanceToPlayer().normalized.x);

        // States not handled here keep their current animation until their own exit method runs.
        switch (bossState)
        {
            case BuffaloState.Idle:
                if (!isNearPlayer)
                {
                    SetStateMoving();
                }
                break;

            case BuffaloState.Move:
                Moving();
                break;

            case BuffaloState.Dashing:
                Dashing();
                break;
        }

        // Facing is set first so a throw or strike starts toward the player, and the attack check
        // runs after the throw check.
        if (bossState.In(BuffaloState.Move, BuffaloState.Idle))
        {
            SetDirection();
            CheckCanThrow();
            CheckAttackPlayer();
        }

    }

    //IDLE
    void SetStateIdle()
    {
        bossState = BuffaloState.Idle;
        PlayAnimation("Idle");
    }

    //MOVE
    void SetStateMoving()
    {
        bossState = BuffaloState.Move;
        PlayAnimation("Move");
    }

    void Moving()
    {
        if (direction > 0)
        {
            // A positive direction means the player is on the left, so the boss walks left toward
            // them.
            m_Rigidbody.velocity = velocityMoveLeft;
        }
        else if (direction < 0)
        {
            m_Rigidbody.velocity = velocityMoveRight;
        }

    }

    //SET DIRECTION
    void SetDirection()
    {
        if (direction < 0)
        {
            // Turned 180 degrees when the player is on the right; the unrotated model faces left.
            m_Transform.eulerAngles = new Vector3(0f, 180f, 0f);
        }
        else if (direction > 0)
        {
            m_Transform.eulerAngles = Vector3.zero;
        }
    }

    //ATTACK
    void SetStateAttack()
    {
        bossState = BuffaloState.Attack;
        int attackState;

        // Within 2 units the boss plays Attack2; otherwise it plays Attack1 and mirrors the slash
        // effect to the side the boss faces.
        if (GetDistanceToPlayer().magnitude < 2f)
        {
            attackState = 2;
        }
        else
        {
            attackState = 1;
            if (direction > 0)
            {
                slashEffect.localScale = orgScaleSlash;
            }
            else
            {
                slashEffect.localScale = new Vector3(-orgScaleSlash.x, orgScaleSlash.y, orgScaleSlash.z);
            }
        }

        PlayAnimation("Attack" + attackState);

    }

    void CheckAttackPlayer()
    {
        if (GetDistanceToPlayer().magnitude <= curAttackRange)
        {
            isNearPlayer = true;

            if (bossState == BuffaloState.Move || bossState == BuffaloState.Idle && canAttack)
            {
                // The count runs 1, 2, 3, 1, 2, 3, which gives strike, strike, charge, strike,
                // strike, charge.
                if (curAttack == 3)
                {
                    curAttack = 0;
                }
                curAttack++;

                if (curAttack < 3)
                {
                    SetStateAttack();
                }
                else
                {
                    SetStateDash();
                }

            }

        }
        else
        {
            isNearPlayer = false;
        }


    }

    /// <summary>
    /// Starts the random pause before the next attack. After the second strike it widens the range
    /// to 25, so the charge that follows starts even from far away.
    /// </summary>
    void OutAttack()
    {
        SetStateIdle();
        StartCoroutine(CanNextAttack());

        if (curAttack == 2)
        {
            curAttackRange = 25f;
        }
    }

    IEnumerator CanNextAttack()
    {
        canAttack = false;
        // A random pause between the two data bounds, during which canAttack stays false.
        float rangeDamage = Random.Range(minTimeAttackPending, maxTimeAttackPending);
        yield return new WaitForSeconds(rangeDamage);
        canAttack = true;
    }

    //DASH
    void SetStateDash()
    {
        bossState = BuffaloState.StartDash;
        PlayAnimation("StartDash");

        // The charge aims at the camera border on the player's side, so the boss runs through the
        // player to the edge, keeping its own height.
        if (direction > 0)
        {
            targetDash = new Vector3(leftBorder.position.x, m_Transform.position.y, 0f);
        }
        else
        {
            targetDash = new Vector3(rightBorder.position.x, m_Transform.position.y, 0f);
        }

    }

    void StartDash()
    {
        bossState = BuffaloState.Dashing;
        // The range widened by OutAttack goes back to the normal attack range once the charge
        // really starts.
        curAttackRange = attackRange;
    }

    void Dashing()
    {
        m_Transform.position = Vector3.MoveTowards(m_Transform.position, targetDash, dashSpeed * Time.deltaTime);

        // MoveTowards lands exactly on the target on the last step, so the exact x comparison does
        // end the charge.
        if (m_Transform.position.x == targetDash.x)
        {
            EndDash();
        }
    }

    void EndDash()
    {
        bossState = BuffaloState.EndDash;
        PlayAnimation("EndDash");
    }

    public void ChangeColor()
    {
        PoolManager.instance.ReuseHitSlash(m_Transform.position);
        StartCoroutine(ChangeColorIE());
    }

    //OUT MOVE
    void OutAnimToMoveState()
    {
        SetStateMoving();
    }

    //DEATH

    public override void Death()
    {
        bossState = BuffaloState.Death;
        gameObject.tag = "Untagged";

        StartCoroutine(AnimLedDeath());
        GamePlayManager.instance.EnemyDeath(m_Rigidbody.position, coinReward, soulReward, true);
        GamePlayManager.instance.IncToTalKillWave(false, true, gameObject);

        PlayAnimation("Death");
    }

    IEnumerator AnimLedDeath()
    {
        yield return new WaitForSeconds(2f);

        // Six toggles, 0.2 s apart, flash the renderer for 1.2 s after the 2 s wait and leave it
        // in its starting state before the object is returned with Destroy.
        for (int i = 0; i <= 5; i++)
        {
            m_Sprite.enabled = !m_Sprite.enabled;
            yield return new WaitForSeconds(0.2f);
        }

        Destroy();
    }

    public void SetStateRage()
    {
        isRage = true;
    }

    void SetStateThrow()
    {
        bossState = BuffaloState.Throw;
        PlayAnimation("Throw");

        InitStone();
    }

    void SetStateSkill()
    {
        bossState = BuffaloState.Skill;
        PlayAnimation("Skill");
    }

    void InitStone()
    {
        if (isRage)
        {
            StartCoroutine(InitOderStone());
        }
        else
        {
            GameObject stone = PoolManager.instance.ReuseNotActive(stonePrefab, stoneUpPos.position, Quaternion.identity);
            BossBuffaloStone s = stone.GetComponent<BossBuffaloStone>();

            s.throwPos = stoneThrowPos.position;
            s.scaleDamge = scaleDamage;
            stone.SetActive(true);
        }

    }

    IEnumerator InitOderStone()
    {
        // The row starts one gap behind the throw point. For example, with stoneUpPos at x=10, a
        // gap of 2 and direction 1 the stones appear at x=8, 10 and 12.
        float disInitStone = stoneUpPos.position.x - distance2Stone * direction;
        for (int i = 0; i < 3; i++)
        {
            Vector3 pos = new Vector3(disInitStone, stoneUpPos.position.y, 0f);
            GameObject stone = PoolManager.instance.ReuseNotActive(stonePrefab, pos, Quaternion.identity);
            BossBuffaloStone s = stone.GetComponent<BossBuffaloStone>();

            // throwPos and scaleDamge are set before SetActive because the stone's OnEnable copies
            // throwPos into its target and uses scaleDamge to compute its damage.
            s.throwPos = new Vector3(disInitStone, stoneThrowPos.position.y, 0f);
            s.scaleDamge = scaleDamage;
            disInitStone += distance2Stone * direction;
            stone.SetActive(true);

            // Set after SetActive so it overrides the 2 that OnEnable writes, which gives the
            // stones -1, 0 and 1 for their spread around the player.
            s.curStone = i - 1;
            yield return new WaitForSeconds(timeInit2Stone);
        }



    }

    // OUT THROW/SKILL
    public void OutThrow()
    {
        SetStateMoving();
        timePendingThrow = Time.time;
    }

    //THROW STONE
    void CheckCanThrow()
    {
        // A throw needs both the cooldown since OutThrow and a player at least distanceThrow away.
        if (Time.time - timePendingThrow > timeCountDownThrow)
        {
            if (distanceThrow <= GetDistanceToPlayer().magnitude )
            {
                if (isRage)
                {
                    // The integer overload excludes the upper bound, so ran is 1 or 2, an even
                    // split between throw and skill.
                    int ran = Random.Range(1, 3);
                    if (ran == 1)
                    {
                        SetStateThrow();
                    }
                    else
                    {
                        SetStateSkill();
                    }

                }
                else
                {
                    SetStateThrow();
                }
            }

        }

    }

    //STUN
    public void SetStateStun(float timeStun)
    {
        bossState = BuffaloState.Stun;
        PlayAnimation("Stun");
        StartCoroutine(StartStun(timeStun));
    }

    IEnumerator StartStun(float timeStun)
    {
        yield return new WaitForSeconds(timeStun);
        // If the boss died during the stun, it stays in Death.
        if (bossState != BuffaloState.Death)
        {
            SetStateIdle();
        }


    }

    //SHAKE
    void ShakeStartSkill()
    {
        StartCoroutine(CameraShake.instance.ShakeBuf(shakeTimeStart));
    }

    public void Shake(float time)
    {
        StartCoroutine(CameraShake.instance.Shake(time));
    }

    //AUDIO
    void AudioAttack()
    {
        SoundManager.instance.BufPlayAttack(m_AudioSource);
    }

    void AudioDash()
    {
        SoundManager.instance.BufPlayDash(m_AudioSource);
    }

    void AudioStartMagic()
    {
        SoundManager.instance.BufPlayStartThrow(m_AudioSource);
    }

    void AudioThrowStone()
    {
        SoundManager.instance.BufPlayThrow(m_AudioSource);
    }

    void AudioDie()
    {
        SoundManager.instance.BufPlayDie(m_AudioSource);
    }

    void AudioStartSkill2()
    {
        SoundManager.instance.BufPlayStartSkill2(m_AudioSource);
    }

    void AudioPlaySkill2()
    {
        SoundManager.instance.BufPlaySkill2(m_AudioSource);
    }

    void PlayAnimation(string name)
    {
        m_Animator.Play(name, 0, 0);
    }

    Vector3 GetDistanceToPlayer()
    {
        return m_Transform.position - player.position;
    }

    #region INIT
    void InitOnEnable()
    {
        Entity entity = GetComponent<Entity>();

        // The int cast truncates, so a reward of 10 scaled by 1.25 gives 12.
        coinReward = (int)(data.coinReward * entity.scaleCoin);
        soulReward = (int)(data.soulReward * entity.scaleSoul);
        scaleDamage = entity.scaleDamage;
        moveSpeed = data.moveSpeed * entity.scaleSpeed;
        velocityMoveRight = Vector3.right * moveSpeed;
        velocityMoveLeft = Vector3.left * moveSpeed;
        m_Animator.SetFloat("SpeedMove", entity.scaleSpeed);
        // A boss handed back by the pool starts again alive, calm and at its first strike.
        bossState = BuffaloState.Idle;
        gameObject.tag = "Enemy";
        curAttack = 0;
        isRage = false;

        block = new MaterialPropertyBlock();
        // The starting flash colour is kept so it can be restored when the fade ends.
        orgColor = fillPhaseColor;
        StartCoroutine(ChangeColorIE());
    }

    public IEnumerator ChangeColorIE()
    {
        block.SetColor(fillPhase, fillPhaseColor);
        m_Mat.SetPropertyBlock(block);

        // Each channel moves 0.06 toward black every 0.02 s; a full channel of 1 takes 17 steps,
        // about 0.34 s, and then the original colour is stored back for the next flash.
        do
        {
            fillPhaseColor = new Color(Mathf.MoveTowards(fillPhaseColor.r, 0, 0.06f), Mathf.MoveTowards(fillPhaseColor.g, 0, 0.06f), Mathf.MoveTowards(fillPhaseColor.b, 0, 0.06f));
            block.SetColor(fillPhase, fillPhaseColor);
            m_Mat.SetPropertyBlock(block);
            yield return new WaitForSeconds(0.02f);
        }
        while (fillPhaseColor.r != 0 || fillPhaseColor.g != 0 || fillPhaseColor.b != 0);

        if (fillPhaseColor.r == 0 && fillPhaseColor.g == 0 && fillPhaseColor.b == 0)
        {
            fillPhaseColor = orgColor;
        }

        yield break;
    }

    void InitStart()
    {
        player = PlayerController.instance;

        dashSpeed = data.dashSpeed;
        attackRange = data.attackRange;
        curAttackRange = attackRange;
        distance2Stone = data.distance2Stone;
        timeInit2Stone = data.timeInit2Stone;

        minTimeAttackPending = data.minTimeAttackPending;
        maxTimeAttackPending = data.maxTimeAttackPending;
        timeCountDownThrow = data.timeCountDownThrow;
        scaleDistanceThrow = data.scaleDistanceThrow;

        rightBorder = GamePlayManager.instance.rightBorderCam;
        leftBorder = GamePlayManager.instance.leftBorderCam;

        // The arena width divided by the scale; for example, borders 20 apart and a scale of 2
        // give a throw distance of 10.
        distanceThrow = (rightBorder.position - leftBorder.position).magnitude / scaleDistanceThrow;

        // OnEnable runs before Start on the first enable, so moveSpeed is already scaled here.
        velocityMoveRight = Vector3.right * moveSpeed;
        velocityMoveLeft = Vector3.left * moveSpeed;

        // The unmirrored slash scale, which SetStateAttack flips on x for one facing.
        orgScaleSlash = slashEffect.localScale;

    }

    void CacheComponent()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Animator = GetComponent<Animator>();
        m_Sprite = GetComponent<MeshRenderer>();
        m_AudioSource = GetComponent<AudioSource>();
        m_Mat = GetComponent<Renderer>();
        fillPhase = Shader.PropertyToID("_Black");

        m_Transform = transform;
    }
    #endregion
}
