/*
 * Drives a large foe that, every timeThrow seconds while idle or moving, turns to the player,
 * plays a throw and launches a pooled smaller foe with an impulse. CheckCanThrow starts the throw
 * from UpdateEnemy, and StartThrowingMaokaiChild spawns the child. OutThrow must then be called to
 * return to moving and restart the timer. The child gets this foe's spawn-time scale factors.
 * Plain attacks get no reaction, and skills knock it up only when it is not already knocked up or
 * throwing.
 */
using UnityEngine;

public class MaokaiMController : EnemySkeletonController
{
    [SerializeField] private GameObject maokaiChild;
    [SerializeField] private Transform throwPos;
    private float timeThrow;
    private Vector3 forceThrow;
    private float timePendingThrow;
    private float scaleDamage;
    private float scaleArmor;
    private float scaleHP;
    private float scaleSpeed;
    private float scaleCoin;
    private float scaleSoul;
    /// <summary>
    /// Impulse for the current throw, chosen in SetStateThrowing: either forceThrow as stored or
    /// forceThrow with x mirrored.
    /// </summary>
    private Vector3 forceThrowTemp;


    protected override void SetDirection()
    {
        direction = GetDistanceToPlayer().normalized.x;
        if (direction > 0)
        {
            m_Transform.eulerAngles = new Vector3(0, 180, 0);
        }
        else if (direction < 0)
        {
            m_Transform.eulerAngles = Vector3.zero;
        }
    }

    protected override void UpdateEnemy()
    {
        if (enemyState.In(EnemyState.Idle, EnemyState.Move))
        {
            CheckCanThrow();
        }

        base.UpdateEnemy();
    }

    public override void DamagedByAttack()
    {
    }

    public override void DamagedBySkill(bool isSkill2)
    {
        // A skill that lands mid-throw leaves the throw running.
        if (!enemyState.In(EnemyState.KnockUp, EnemyState.Throwing))
        {
            SetStateKnockDown(isSkill2);
        }
    }

    protected override void SetStateKnockDown(bool isSkill2)
    {
        base.SetStateKnockDown(isSkill2);
        // Replaces whatever state the base sets, so DamagedBySkill ignores further skills until
        // the state changes.
        enemyState = EnemyState.KnockUp;
    }

    private void SetStateThrowing()
    {
        enemyState = EnemyState.Throwing;

        direction = GetDistanceToPlayer().normalized.x;
        // A direction of 0 leaves forceThrowTemp at its previous value. With forceThrow (4, 6),
        // direction -1 gives (4, 6) and +1 gives (-4, 6).
        if (direction < 0)
        {
            forceThrowTemp = forceThrow;
        }
        else if (direction > 0)
        {
            forceThrowTemp = new Vector2(-forceThrow.x, forceThrow.y);
        }

        PlayAnimation("Throw");
    }

    public void StartThrowingMaokaiChild()
    {
        // Scales are copied before SetActive(true), so code that reads them on enable, as
        // Enemy4SkeletonManager.OnEnable does, sees this foe's values.
        GameObject temp = PoolManager.instance.ReuseNotActive(maokaiChild, throwPos.position, Quaternion.identity);
        Entity entity = temp.GetComponent<Entity>();
        entity.scaleSpeed = scaleSpeed;
        entity.scaleHP = scaleHP;
        entity.scaleArmor = scaleArmor;
        entity.scaleDamage = scaleDamage;
        entity.scaleSpeed = scaleSpeed;
        entity.scaleCoin = scaleCoin;
        entity.scaleSoul = scaleSoul;
        entity.isBorn = true;
        temp.SetActive(true);
        temp.GetComponent<Rigidbody>().AddForce(forceThrowTemp, ForceMode.Impulse);
        GamePlayManager.instance.listCurEnemies.Add(temp);
    }

    public void OutThrow()
    {
        SetStateMoving();
        // Restarting the timer here means the next throw comes timeThrow seconds after this throw
        // ends, not after it began.
        timePendingThrow = Time.time;
    }

    private void CheckCanThrow()
    {
        if (Time.time - timePendingThrow > timeThrow)
        {
            SetDirection();
            SetStateThrowing();
        }
    }

    protected override void OnCollisionEnter(Collision col)
    {
    }

    protected override void Init()
    {
        base.Init();

        timeThrow = data.timeThrow;
        forceThrow = data.forceThrow;
        forceThrowTemp = forceThrow;
        // The first throw can come timeThrow seconds after Init.
        timePendingThrow = Time.time;

        Entity entity = GetComponent<Entity>();
        scaleDamage = entity.scaleDamage;
        scaleArmor = entity.scaleArmor;
        scaleHP = entity.scaleHP;
        scaleSpeed = entity.scaleSpeed;
        scaleSoul = entity.scaleSoul;
        scaleCoin = entity.scaleCoin;

        m_Mat = GetComponent<Renderer>();
        block = new MaterialPropertyBlock();
        orgColor = fillPhaseColor;
        fillPhase = Shader.PropertyToID("_Black");

        StartCoroutine(ChangeColorIE());
    }
}
