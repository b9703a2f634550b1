/*
 * Drives the boss as a state machine held in bossState. Each frame, UpdateEnemy measures the
 * offset to the player, moves or idles, starts summons on a timer, and chooses either a melee
 * slash or a leap; the leap needs two slashes and a distant player. Animation events (OutAttack,
 * OutBorn, OutSkill2, StartBornHecarimChild) and coroutines end each state and return control to
 * Idle or Move, so the clips must raise those events. Per-spawn scales come from Entity in
 * OnEnable, and fixed tuning comes from data in Start. After BossHecarimManager calls
 * SetStateRage, each summon timer instead picks between a faster attack burst that ends in a Tired
 * pause and a larger summon.
 */
using System.Collections;
using UnityEngine;

public class BossHecarimController : PoolObject
{
    public BossHecarim data;
    [SerializeField] private GameObject hecarimChild;
    [SerializeField] private Transform slashEffect;
    /// <summary>
    /// Starting scale of slashEffect; its x is negated to mirror the slash when the player is on
    /// the other side.
    /// </summary>
    private Vector3 orgScaleSlash;
    private float moveSpeed;
    private float attackRange;
    /// <summary>
    /// Range used by both attack checks; InitStart sets it equal to attackRange.
    /// </summary>
    private float curAttackRange;
    private float minTimeAttackPending;
    private float maxTimeAttackPending;
    private float scaleDistanceSkill2;
    private float timeSkill2;
    private float minTimeBorn;
    private float maxTimeBorn;
    private float timeBorn;
    private int minHecarimChild;
    private int maxHecarimChild;
    private int minHecarimChildRage;
    private int maxHecarimChildRage;
    private float timeBorn2Child;
    private float timeBorn2ChildRage;
    private float rageMoveSpeed;
    private float rageMoveSpeedAnim;
    private float rageAttackSpeed;
    private float curMoveSpeed;
    private float rageAttackSpeedAnim;
    private float timeTired; 
    private int coinReward;
    private int soulReward;
    public HecarimState bossState;
    public MoveState moveState;
    public RageState rageState;
    /// <summary>
    /// Cleared during the random pause after a normal slash; it only gates attacks started from
    /// Idle.
    /// </summary>
    private bool canAttack = true;
    private Vector3 velocityMoveRight;
    private Vector3 velocityMoveLeft;
    /// <summary>
    /// Slashes since the last leap; a leap needs at least 2.
    /// </summary>
    public int curAttack;
    /// <summary>
    /// Slashes in the current rage burst; the third one leads to Tired.
    /// </summary>
    public int curAttackRage;
    /// <summary>
    /// True while the player is within curAttackRange; keeps Idle from switching back to Move.
    /// </summary>
    private bool isNearPlayer;
    public bool isRage;
    private float direction;
    /// <summary>
    /// Time.time when the last summon or tired pause ended; it starts at 0 and is not reset on
    /// enable, so the first check compares timeBorn against total game time.
    /// </summary>
    private float timePendingBorn;
    /// <summary>
    /// Player distance at or beyond which the leap may start; set from the camera width in
    /// InitStart.
    /// </summary>
    public float distanceSkill2;
    //refer
    private float scaleDamage;
    private float scaleArmor;
    private float scaleHP;
    private float scaleSpeed;
    private float scaleCoin;
    private float scaleSoul;
    private Rigidbody m_Rigidbody;
    private Transform m_Transform;
    private Animator m_Animator;
    private MeshRenderer m_Sprite;
    private AudioSource m_AudioSource;
    private PlayerController player;
    private Renderer m_Mat;
    private int fillPhase;
    [SerializeField] private Color fillPhaseColor;
    private Color orgColor;
    private MaterialPropertyBlock block;

    private void Awake()
    {
        CacheComponent();
    }

    private void Start()
    {
        InitStart();
    }

    private void OnEnable()
    {
        InitOnEnable();
        SetDirection();
    }
    
    private void Update()
    {
        UpdateEnemy();
    }

    private void UpdateEnemy()
    {
        // Rounded x of the player-to-boss direction: 1 when the boss is right of the player, -1
        // when left, and 0 when the offset is mostly vertical. For example, offset (0.4, 1, 0)
        // normalizes to x≈0.37, which rounds to 0.
        direction = Mathf.Round(GetDistanceToPlayer().normalized.x);
        switch (bossState)
        {
            case HecarimState.Idle:
                if (!isNearPlayer) SetStateMoving();
                break;
            case HecarimState.Move:
                Moving();
                break;
        }

        // The summon check runs before the attack check and the state is tested again, so a summon
        // started this frame skips the attack; CheckCanBorn runs only while rageState is None,
        // that is, not during a burst or a rage summon.
        if (bossState.In(HecarimState.Move, HecarimState.Idle))
        {
            SetDirection();
            if (rageState == RageState.None)
                CheckCanBorn();
        }

        // In rage, CheckCanBorn may just have set rageState to Skill without changing bossState,
        // so the burst's attacks can begin in this same frame.
        if (bossState.In(HecarimState.Move, HecarimState.Idle))
        {
            if (isRage && rageState == RageState.Skill)
            {
                CheckAttackPlayerWhenRage();
            }
            else
            {
                CheckAttackPlayer();
            }
        }
    }

    private void SetStateIdle()
    {
        bossState = HecarimState.Idle;
        PlayAnimation("Idle");
    }
    
    private void SetStateMoving()
    {
        bossState = HecarimState.Move;
        PlayAnimation("Move");
    }
    
    private void Moving()
    {
        // direction > 0 means the boss is right of the player, so it moves left toward them; at 0
        // the velocity is left unchanged.
        if (direction > 0)
        {
            m_Rigidbody.velocity = Vector3.left * curMoveSpeed;
        }
        else if (direction < 0)
        {
            m_Rigidbody.velocity = Vector3.right * curMoveSpeed;
        }
    }

    private void SetDirection()
    {
        // A direction of 0 keeps the current facing.
        if (direction < 0)
        {
            m_Transform.eulerAngles = new Vector3(0, 180f, 0);
        }
        else if (direction > 0)
        {
            m_Transform.eulerAngles = Vector3.zero;
        }
    }
    
    private void SetStateAttack()
    {
        bossState = HecarimState.Attack;
        PlayAnimation("Attack");
        if (direction > 0)
        {
            slashEffect.localScale = orgScaleSlash;
        }
        else
        {
            slashEffect.localScale = new Vector3(-orgScaleSlash.x, orgScaleSlash.y, orgScaleSlash.z);
        }
    }

    private void CheckAttackPlayer()
    {
        float dis = GetDistanceToPlayer().magnitude;
        if (dis <= curAttackRange)
        {
            isNearPlayer = true;
            // A moving boss slashes as soon as it reaches range; an idle one waits for canAttack.
            if (bossState == HecarimState.Move || (bossState == HecarimState.Idle && canAttack))
            {
                curAttack += 1;
                SetStateAttack();
                return;
            }
        }
        else
        {
            isNearPlayer = false;
        }

        // Reached only when no slash started this frame; the leap fires from Move or Idle once two
        // slashes are counted and the player is at least distanceSkill2 away.
        if (dis >= distanceSkill2 && curAttack >= 2)
        {
            SetStateStartSkill2();
        }
    }
    
    /// <summary>
    /// Same range test as CheckAttackPlayer, but it counts toward the rage burst and never leaps.
    /// </summary>
    private void CheckAttackPlayerWhenRage()
    {
        float dis = GetDistanceToPlayer().magnitude;
        if (dis <= curAttackRange)
        {
            isNearPlayer = true;
            if (bossState == HecarimState.Move || (bossState == HecarimState.Idle && canAttack))
            {
                curAttackRage += 1;
                SetStateAttack();
                return;
            }
        }
        else
        {
            isNearPlayer = false;
        }
    }
    
    // AnimEvent
    private void OutAttack()
    {
        // Outside rage, the next slash from Idle waits a random pause. Once isRage is set this
        // branch is skipped even for slashes counted by CheckAttackPlayer, so no pause applies and
        // only curAttackRage decides Tired.
        if (!isRage)
        {
            SetStateIdle();
            StartCoroutine(CanNextAttack());
        }
        else
        {
            // curAttackRage counts 1, 2, 3; the third OutAttack sends the boss to Tired instead of
            // Idle.
            if (curAttackRage >= 3)
            {
                SetStateTired();
            }
            else
            {
                SetStateIdle();
                canAttack = true;
            }
        }
    }
    
    IEnumerator CanNextAttack()
    {
        canAttack = false;
        float pendingTime = Random.Range(minTimeAttackPending, maxTimeAttackPending);
        yield return new WaitForSeconds(pendingTime);
        canAttack = true;
    }
    
    /// <summary>
    /// Called by BossHecarimManager on every accepted hit; it spawns a hit slash and starts a new
    /// fade.
    /// </summary>
    public void ChangeColor()
    {
        PoolManager.instance.ReuseHitSlash(m_Transform.position);
        StartCoroutine(ChangeColorIE());
    }
    
    /// <summary>
    /// Each channel moves 0.06 toward 0 every 0.02 s, so a channel starting at 1 reaches 0 after 17
    /// steps, about 0.34 s. fillPhaseColor itself is the working value and is restored to orgColor
    /// once every channel is 0.
    /// </summary>
    public IEnumerator ChangeColorIE()
    {
        block.SetColor(fillPhase, fillPhaseColor);
        m_Mat.SetPropertyBlock(block);
        while (true)
        {
            fillPhaseColor = new Color(Mathf.MoveTowards(fillPhaseColor.r, 0, 0.06f),
                Mathf.MoveTowards(fillPhaseColor.g, 0, 0.06f),
                Mathf.MoveTowards(fillPhaseColor.b, 0, 0.06f));
            block.SetColor(fillPhase, fillPhaseColor);
            m_Mat.SetPropertyBlock(block);
            yield return new WaitForSeconds(0.02f);
            if (fillPhaseColor.r == 0 && fillPhaseColor.g == 0 && fillPhaseColor.b == 0)
            {
                fillPhaseColor = orgColor;
                break;
            }
        }
    }
    
    // AnimEvent
    private void OutAnimToMoveState()
    {
        SetStateMoving();
    }
    
    public override void Death()
    {
        // The Death state stops UpdateEnemy's move and attack checks, and the leap and tired
        // coroutines check for it before changing state.
        bossState = HecarimState.Death;
        gameObject.tag = "Untagged";
        StartCoroutine(AnimLedDeath());
        GamePlayManager.instance.EnemyDeath(m_Rigidbody.position, coinReward, soulReward, true);
        GamePlayManager.instance.IncToTalKillWave(false, true, gameObject);
        PlayAnimation("Death");
    }

    private IEnumerator AnimLedDeath()
    {
        // i runs from 0 to 5, giving six toggles 0.2 s apart, so the renderer ends in its starting
        // state and Destroy comes about 2.7 s after death.
        yield return new WaitForSeconds(1.5f);
        int i = 0;
        int j = 5;
        while (i <= j)
        {
            m_Sprite.enabled = !m_Sprite.enabled;
            i++;
            yield return new WaitForSeconds(.2f);
        }
        Destroy();
    }
    
    /// <summary>
    /// The Born clip's events spawn the children and then call OutBorn to return to Move.
    /// </summary>
    private void SetStateBorn()
    {
        bossState = HecarimState.Borning;
        PlayAnimation("Born");
    }
    
    //AnimEvent
    private void StartBornHecarimChild()
    {
        int quantity;
        if (!isRage)
        {
            // Random.Range with ints excludes the max, so the +1 makes the count inclusive: min 2
            // and max 4 gives 2, 3 or 4.
            quantity = Random.Range(minHecarimChild, maxHecarimChild + 1);
            StartCoroutine(BornEachHecarimChild(quantity, timeBorn2Child));
        }
        else
        {
            quantity = Random.Range(minHecarimChildRage, maxHecarimChildRage + 1);
            StartCoroutine(BornEachHecarimChild(quantity, timeBorn2ChildRage));
        }
        // The next interval is chosen here, but the timer restarts only in OutBorn.
        RandomTimeBorn();
    }

    //AnimEvent
    public void OutBorn()
    {
        SetStateMoving();
        timePendingBorn = Time.time;
        // Clears a rage summon so CheckCanBorn runs again.
        rageState = RageState.None;
    }

    private void CheckCanBorn()
    {
        if (Time.time - timePendingBorn > timeBorn)
        {
            if (!isRage)
            {
                SetStateBorn();
            }
            else
            {
                // Random.Range(1, 11) gives 1 to 10: 5 to 10 (6 in 10) starts a burst, 1 to 4 (4
                // in 10) a summon. A burst does not reset timePendingBorn; CheckCanBorn stays off
                // until Tired ends and resets it.
                int ran = Random.Range(1, 11);
                if (ran >= 5)
                {
                    rageState = RageState.Skill;
                    IncreasePower();
                }
                else
                {
                    rageState = RageState.Born;
                    SetStateBorn();
                }
            }
        }
    }
    
    private void RandomTimeBorn()
    {
        timeBorn = Random.Range(minTimeBorn, maxTimeBorn);
    }

    /// <summary>
    /// Here timeBorn is the gap between children and hides the field of the same name.
    /// </summary>
    IEnumerator BornEachHecarimChild(int quantity, float timeBorn)
    {
        for (int i = 0; i < quantity; i++)
        {
            GameObject prefab = PoolManager.instance.ReuseNotActive(hecarimChild,
                m_Transform.position, Quaternion.identity);
            // Scale factors and isBorn are copied before SetActive, so they are already in place
            // when the child is enabled.
            Entity entity = prefab.GetComponent<Entity>();
            entity.scaleSpeed = scaleSpeed;
            entity.scaleHP = scaleHP;
            entity.scaleArmor = scaleArmor;
            entity.scaleDamage = scaleDamage;
            entity.scaleSpeed = scaleSpeed;
            entity.scaleCoin = scaleCoin;
            entity.scaleSoul = scaleSoul;
            entity.isBorn = true;
            prefab.SetActive(true);
            // Registered with GamePlayManager's list of current enemies.
            GamePlayManager.instance.listCurEnemies.Add(prefab);
            yield return new WaitForSeconds(timeBorn);
        }
    }
    
    private void SetStateStartSkill2()
    {
        // BossHecarimManager ignores all damage while bossState is StartSkill2.
        bossState = HecarimState.StartSkill2;
        PlayAnimation("StartSkill2");
        StartCoroutine(StartSkill2());
    }

    IEnumerator StartSkill2()
    {
        yield return new WaitForSeconds(timeSkill2);
        if (bossState != HecarimState.Death)
            SetStateEndSkill2();
    }
    
    private void SetStateEndSkill2()
    {
        bossState = HecarimState.EndSkill2;
        // Lands at the player's current x, keeps the boss's height and forces z to 0.
        m_Rigidbody.position = new Vector3(player.position.x, m_Rigidbody.position.y, 0);
        PlayAnimation("EndSkill2");
    }
    
    //AnimEvent
    private void OutSkill2()
    {
        OutAnimToMoveState();
        // Resetting the count means two more slashes are needed before the next leap.
        curAttack = 0;
    }
    
    /// <summary>
    /// Only sets the flag; the new behaviour starts at the next summon-timer check.
    /// </summary>
    public void SetStateRage()
    {
        isRage = true;
    }
    
    private void IncreasePower()
    {
        // rageMoveSpeed is used as is, not multiplied by scaleSpeed like moveSpeed.
        curMoveSpeed = rageMoveSpeed;
        m_Animator.SetFloat("MoveSpeed", rageMoveSpeedAnim);
        m_Animator.SetFloat("AttackSpeed", rageAttackSpeedAnim);
    }
    
    private void SetStateTired()
    {
        curAttackRage = 0;
        // Ends the burst so CheckCanBorn can run after the pause.
        rageState = RageState.None; 
        bossState = HecarimState.Tired;
        PlayAnimation("Tired");
        StartCoroutine(CountDownTired());
    }
    
    IEnumerator CountDownTired()
    {
        yield return new WaitForSeconds(timeTired);
        if (bossState != HecarimState.Death)
        {
            OutAnimToMoveState();
            ResetPower();
            // Restarts the summon timer from the end of the pause.
            timePendingBorn = Time.time;
        }
    }

    private void ResetPower()
    {
        curMoveSpeed = moveSpeed;
        m_Animator.SetFloat("MoveSpeed", 1.3f);
        m_Animator.SetFloat("AttackSpeed", 1f);
    }
    
    /// <summary>
    /// Only the animation changes; bossState keeps its value until StartStun sets Idle (a dead boss
    /// stays in Death), so UpdateEnemy keeps acting on it in the meantime.
    /// </summary>
    public void SetStateStun(float timeStun)
    {
        PlayAnimation("Stun");
        StartCoroutine(StartStun(timeStun));
    }
    
    private IEnumerator StartStun(float timeStun)
    {
        yield return new WaitForSeconds(timeStun);
        if (bossState != HecarimState.Death) SetStateIdle();
    }

    // AnimEvent
    private void AudioBorn()
    {
        SoundManager.instance.HecPlayBorn(m_AudioSource);
    }
    
    private void AudioDie()
    {
        SoundManager.instance.HecPlayDie(m_AudioSource);
    }
    
    private void AudioAttack()
    {
        SoundManager.instance.HecPlayAttack(m_AudioSource);
    }
    
    private void AudioStartJump()
    {
        SoundManager.instance.HecPlayStartJump(m_AudioSource);
    }
    
    private void AudioEndJump()
    {
        SoundManager.instance.HecPlayEndJump(m_AudioSource);
    }
    
    //AnimEvent
    private void Shake()
    {
        StartCoroutine(CameraShake.instance.Shake(0.1f));
    }

    private void PlayAnimation(string name)
    {
        // Layer 0 at time 0 restarts the clip from the beginning, even if it is already playing.
        m_Animator.Play(name, 0, 0f);
    }

    private Vector3 GetDistanceToPlayer()
    {
        // Returns an offset vector, not a distance; callers use its magnitude for range and the
        // sign of its x for direction.
        return m_Transform.position - player.position;
    }
    
    /// <summary>
    /// Runs once, after the first OnEnable; holds values that do not depend on the spawn's Entity
    /// scales.
    /// </summary>
    private void InitStart()
    {
        scaleDistanceSkill2 = data.scaleDistanceSkill2;
        // For example, camera borders 20 units apart with scaleDistanceSkill2 of 2 give a leap
        // threshold of 10.
        distanceSkill2 = (GamePlayManager.instance.rightBorderCam.position - 
                          GamePlayManager.instance.leftBorderCam.position).magnitude / scaleDistanceSkill2;
        player = PlayerController.instance;
        attackRange = data.attackRange;
        curAttackRange = attackRange;
        minTimeAttackPending = data.minTimeAttackPending;
        maxTimeAttackPending = data.maxTimeAttackPending;
        minTimeBorn = data.minTimeBorn;
        maxTimeBorn = data.maxTimeBorn;
        timeSkill2 = data.timeSkill2;
        minHecarimChild = data.minHecarimChild;
        maxHecarimChild = data.maxHecarimChild;
        minHecarimChildRage = data.minHecarimChildRage;
        maxHecarimChildRage = data.maxHecarimChildRage;
        timeBorn2Child = data.timeBorn2Child;
        timeBorn2ChildRage = data.timeBorn2ChildRage;
        rageMoveSpeed = data.rageMoveSpeed;
        rageMoveSpeedAnim = data.rageMoveSpeedAnim;
        rageAttackSpeedAnim = data.rageAttackSpeedAnim;
        timeTired = data.timeTired;
        orgScaleSlash = slashEffect.localScale;
    }
    
    /// <summary>
    /// Runs on every enable, including pool reuse, so per-spawn scales and rewards are refreshed
    /// here.
    /// </summary>
    private void InitOnEnable()
    {
        Entity entity = GetComponent<Entity>();
        scaleSpeed = entity.scaleSpeed;
        moveSpeed = data.moveSpeed * scaleSpeed;
        curMoveSpeed = moveSpeed;
        // A boss handed back by the pool starts again alive, calm and at its first strike.
        bossState = HecarimState.Idle;
        gameObject.tag = "Enemy";
        curAttack = curAttackRage = 0;
        isRage = false;
        rageState = RageState.None;
        RandomTimeBorn();
        // The cast truncates: 15 × 1.5 = 22.5 becomes 22.
        coinReward = (int)(data.coinReward * entity.scaleCoin);
        soulReward = (int)(data.soulReward * entity.scaleSoul);
        scaleSoul = entity.scaleSoul;
        scaleHP = entity.scaleHP;
        scaleDamage = entity.scaleDamage;
        scaleCoin = entity.scaleCoin;
        scaleArmor = entity.scaleArmor;
        block = new MaterialPropertyBlock();
        // orgColor is captured from the serialized tint before the opening fade, which restores it
        // when done.
        orgColor = fillPhaseColor;
        StartCoroutine(ChangeColorIE());
    }
    
    private void CacheComponent()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Animator = GetComponent<Animator>();
        m_Sprite = GetComponent<MeshRenderer>();
        m_AudioSource = GetComponent<AudioSource>();
        m_Mat = GetComponent<Renderer>();
        fillPhase = Shader.PropertyToID("_Black");
        m_Transform = transform;
    }
}
