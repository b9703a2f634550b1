/*
 * Drives a ground enemy through a state machine held in enemyState: each frame it reads which side
 * of the player it is on, walks toward the player, and starts an attack once inside
 * curAttackRange. Hits passed in from outside move it into Behit or KnockDown with impulses taken
 * from the EnemySkeleton data, and touching the ground turns KnockDown into KnockUp. OnEnable
 * re-reads all stats, scaled by the sibling Entity, each time the pooled object is reused, which
 * relies on Awake having cached the components first. Death starts a flicker coroutine that ends
 * in Destroy, and reports rewards and the kill to GamePlayManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class EnemySkeletonController : PoolObject 
{
    public EnemySkeleton data;
    protected float moveSpeed;
    protected float attackRange,curAttackRange;
    float minTimeAttackPending, maxTimeAttackPending;
    int coinReward, soulReward;

    Vector3 forceBehit, forceAirborne, forceAirborne2, forceAirborneSkill2;
    public EnemyState enemyState;
    public MoveState moveState;

    protected Vector3 velocityRight, velocityLeft;
    protected bool isNearPlayer;
    /// <summary>
    /// Cleared for a random pause by CanNextAttack after each attack; it only holds back attacks
    /// that start from Idle.
    /// </summary>
    bool canAttack = true;

    /// <summary>
    /// The x part of the unit vector from the player to this enemy, from -1 to 1; it is positive
    /// when the enemy is to the player's right and is refreshed at the top of each UpdateEnemy.
    /// </summary>
    protected float direction;
    protected Rigidbody m_Rigidbody;
    protected Transform m_Transform;
    protected Animator m_Animator;
    protected MeshRenderer m_Sprite;
    protected PlayerController player;

    protected Renderer m_Mat;
    /// <summary>
    /// Shader property id of "_Black", looked up in Init and used by the flash fade.
    /// </summary>
    protected int fillPhase;
    [SerializeField] protected Color fillPhaseColor;
    protected Color orgColor;
    protected MaterialPropertyBlock block;

    private void Awake()
    {
        CacheComponent();
    }

    private void OnEnable()
    {
        Init();
        SetDirection();
    }

    void Update()
    {
        UpdateEnemy();
    }

    protected virtual void UpdateEnemy()
    {
        direction = GetDistanceToPlayer().normalized.x;
        switch (enemyState)
        {
            case EnemyState.Idle:
                // Idle holds still only while the player is in range; once the player leaves range
                // the enemy walks again.
                if (!isNearPlayer) SetStateMoving();
                break;
            case EnemyState.Move:
                Moving();
                break;
            default:
                break;
        }

        // Hit, knocked or attacking enemies keep their facing and cannot start an attack until
        // OutAttack or OutAnimToMoveState puts them back in Idle or Move.
        if (enemyState.In(EnemyState.Move, EnemyState.Idle)) SetDirection();
        if (enemyState.In(EnemyState.Move, EnemyState.Idle)) CheckAttackPlayer();
    }

    public void SetStateIdle() {        
        enemyState = EnemyState.Idle;
        PlayAnimation("Idle");
    }

    protected void SetStateMoving()
    {
        enemyState = EnemyState.Move;
        PlayAnimation("Move");
    }

    protected virtual void Moving()
    {
        // A positive offset means the player is to the left, so the enemy walks left; at exactly
        // zero the velocity is left unchanged.
        if (direction > 0f) m_Rigidbody.velocity = velocityLeft;
        else if (direction < 0f) m_Rigidbody.velocity = velocityRight;
    }

    protected virtual void SetDirection()
    {
        if (direction < 0) m_Transform.eulerAngles = new Vector3(0, 180, 0);
        else if (direction > 0) m_Transform.eulerAngles = new Vector3(0, 0, 0);
    }

    protected virtual void SetStateAttack()
    {
        enemyState = EnemyState.Attack;
        // Integer Random.Range excludes its upper bound, so this picks Attack1 or Attack2.
        int randomAttack = Random.Range(1, 3);
        PlayAnimation("Attack" + randomAttack);
    }

    protected void CheckAttackPlayer()
    {
        // From Move the attack starts at once; from Idle it also needs canAttack, which enforces
        // the pause set after OutAttack.
        if (GetDistanceToPlayer().magnitude <= curAttackRange)
        {
            isNearPlayer = true;
            if (enemyState == EnemyState.Move) SetStateAttack();
            else if(enemyState == EnemyState.Idle && canAttack) SetStateAttack();
        }
        else isNearPlayer = false;
    }

    public virtual void OutAttack() {
        SetStateIdle();
        StartCoroutine(CanNextAttack());
    }

    public virtual void DamagedByAttack()
    {
        // A hit while already knocked down, or when the player's curAttack is 5, launches the
        // enemy again instead of making it flinch, so combos can juggle it.
        if (player.curAttack == 5 || enemyState == EnemyState.KnockDown) SetStateKnockDown(false);
        else SetStateBehit();
    }

    public virtual void DamagedBySkill(bool isSkill2)
    {
        SetStateKnockDown(isSkill2);
    }

    protected void SetStateBehit()
    {
        // Rounding gives -1, 0 or 1, so the push is away from the player; when |direction| is 0.5
        // or less, for example with the player mostly above or below, there is no sideways push.
        m_Rigidbody.AddForce(new Vector2(forceBehit.x * Mathf.Round(direction), forceBehit.y), ForceMode.Impulse);
        enemyState = EnemyState.Behit;
        PlayAnimation("Behit");
    }

    protected virtual void SetStateKnockDown(bool isSkill2)
    {
        // Zeroing velocity first makes the launch depend only on the chosen impulse, not on
        // earlier motion.
        m_Rigidbody.velocity = Vector2.zero;
        if(isSkill2)
        {
            m_Rigidbody.AddForce(new Vector2(forceAirborneSkill2.x * Mathf.Round(direction), forceAirborneSkill2.y), ForceMode.Impulse);
        }
        else {
            if (enemyState == EnemyState.KnockDown)
            {
                // A follow-up launch uses the sign of direction rather than rounding it, so it
                // always gets a sideways push; at exactly zero it goes toward negative x.
                if (direction > 0) m_Rigidbody.AddForce(new Vector2(forceAirborne2.x, forceAirborne2.y), ForceMode.Impulse);
                else m_Rigidbody.AddForce(new Vector2(-forceAirborne2.x, forceAirborne2.y), ForceMode.Impulse);
            }
            else m_Rigidbody.AddForce(new Vector2(forceAirborne.x * Mathf.Round(direction), forceAirborne.y), ForceMode.Impulse);
        }
        enemyState = EnemyState.KnockDown;
        PlayAnimation("KnockDown");
    }

    //Out Anim
    public virtual void OutAnimToMoveState()
    {
        SetStateMoving();
    }

    public void ChangeColor()
    {
        PoolManager.instance.ReuseHitSlash(m_Transform.position);
        StartCoroutine(ChangeColorIE());
    }

    protected virtual void OnCollisionEnter(Collision col)
    {
        if(col.gameObject.tag == "Ground")
        {
            // Only a knocked-down enemy reacts to landing; KnockUp then makes EnemySkeletonManager
            // ignore normal attacks until an animation call moves it on.
            if(enemyState == EnemyState.KnockDown)
            {
                enemyState = EnemyState.KnockUp;
                PlayAnimation("KnockUp");
            }
        }
    }

    public override void Death()
    {
        enemyState = EnemyState.Death;
        PlayAnimation("Death");
        StartCoroutine(AnimLedDeath());
        // Rewards use coinReward and soulReward as already scaled in Init; the kill counter is
        // raised only while the game is in Playing.
        GamePlayManager.instance.EnemyDeath(m_Rigidbody.position, coinReward, soulReward, false);
        if (GamePlayManager.instance.gameState == GDEnum.GameState.Playing)
            GamePlayManager.instance.IncToTalKillWave(GetComponent<Entity>().isBorn, false, gameObject);
    }

    IEnumerator CanNextAttack()
    {
        canAttack = false;
        // Float Random.Range picks a pause between minTimeAttackPending and maxTimeAttackPending
        // seconds.
        yield return new WaitForSeconds(Random.Range(minTimeAttackPending,maxTimeAttackPending));
        canAttack = true;
    }

    public IEnumerator ChangeColorIE()
    {
        // Applies the fill colour at once, then lowers each channel by 0.06 every 0.02 s until all
        // reach zero; a channel of 1.0 takes 17 steps, about 0.34 s or longer at low frame rates.
        // After that fillPhaseColor is reset to orgColor for the next flash.
        block.SetColor(fillPhase, fillPhaseColor);
        m_Mat.SetPropertyBlock(block);
        while (true)
        {            
            fillPhaseColor = new Color(Mathf.MoveTowards(fillPhaseColor.r, 0f, 0.06f),
                                            Mathf.MoveTowards(fillPhaseColor.g, 0f, 0.06f),
                                            Mathf.MoveTowards(fillPhaseColor.b, 0f, 0.06f));                       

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

    IEnumerator AnimLedDeath()
    {
        yield return new WaitForSeconds(1.5f);
        // Six toggles over 1.2 s leave the renderer as it started before Destroy returns the
        // object; with the 1.5 s wait the whole death takes about 2.7 s.
        for (int i = 0; i <= 5; i++)
        {
            m_Sprite.enabled = !m_Sprite.enabled;
            yield return new WaitForSeconds(0.2f);
        }
        Destroy();
    }

    protected void PlayAnimation(string name)
    {
        // Layer 0 at normalized time 0 restarts the state even if it is already playing, so
        // repeated hits replay Behit from its first frame.
        m_Animator.Play(name, 0, 0);
    }

    protected Vector3 GetDistanceToPlayer()
    {
        // Points from the player to this enemy, so the sign of its x tells which side the enemy is
        // on.
        return m_Transform.position - player.position;
    }

    protected virtual void Init()
    {
        player = PlayerController.instance;
        enemyState = EnemyState.Idle;
        // The pause after an attack may have been cut off when the enemy was pooled.
        canAttack = true;
        Entity entity = GetComponent<Entity>();
        // Speed and rewards are scaled by the Entity multipliers, and the int casts truncate:
        // coinReward 5 times scaleCoin 1.5 gives 7.
        moveSpeed = data.moveSpeed * entity.scaleSpeed;
        coinReward = (int)(data.coinReward * entity.scaleCoin);
        soulReward = (int)(data.soulReward * entity.scaleSoul);
        attackRange = data.attackRange;
        // curAttackRange is the range CheckAttackPlayer tests, and it is reset to attackRange on
        // every reuse.
        curAttackRange = attackRange;
        forceBehit = data.forceBehit;
        forceAirborne = data.forceAirborne;
        forceAirborne2 = data.forceAirborne2;
        forceAirborneSkill2 = data.forceAirborneSkill2;
        minTimeAttackPending = data.minTimeAttackPending;
        maxTimeAttackPending = data.maxTimeAttackPending;
        velocityRight = Vector3.right * moveSpeed;
        velocityLeft = Vector3.left * moveSpeed;
        m_Mat = GetComponent<Renderer>();
        block = new MaterialPropertyBlock();
        // orgColor keeps the inspector colour from before any fade so that ChangeColorIE can
        // restore it.
        orgColor = fillPhaseColor;
        fillPhase = Shader.PropertyToID("_Black");
        // Each spawn starts with one flash that fades out.
        StartCoroutine(ChangeColorIE());
    }

    private void CacheComponent()
    {
        // Awake runs before the first OnEnable, so these are ready when Init uses them.
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Animator = GetComponent<Animator>();
        m_Sprite = GetComponent<MeshRenderer>();
        m_Transform = transform;
    }
}
