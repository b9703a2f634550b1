/*
 * Drives a spider enemy that repeats a four-step attack cycle and fires pooled silk shots. While
 * idle or moving, once timeBorn seconds have passed, it turns opposite to its attack facing and
 * plays a birth animation. StartBorningSpiderChild then spawns a random number of pooled child
 * spiders 0.25 s apart, each given the stat multipliers copied from this object's Entity in Init.
 * OutBorn returns the spider to moving and restarts the birth timer.
 */
using System.Collections;
using UnityEngine;

public class SpiderMController : EnemySkeletonController
{
    [SerializeField] GameObject silkPrefab;
    [SerializeField] GameObject spiderChild;
    [SerializeField] Transform silkPos;
    [SerializeField] Transform bornPos;

    /// <summary>
    /// Position in the attack cycle: steps 1 to 3 play Attack1, step 4 plays Attack2, and the step
    /// after 4 wraps back to 1.
    /// </summary>
    public int curAttack;
    float silkRange;
    float timeBorn;
    int minSpiderChild;
    int maxSpiderChild;
    Vector3 forceBorn;
    float timePendingBorn;

    /// <summary>
    /// Stat multipliers copied in Init and handed on to each silk shot and child spider.
    /// </summary>
    float scaleDamage;
    float scaleArmor;
    float scaleHP;
    float scaleSpeed;
    float scaleCoin;
    float scaleSoul;
    Vector3 forceBornTemp;

    protected override void SetStateAttack()
    {
        // Starting from 0 the steps run 1, 2, 3 (Attack1), then 4 (Attack2), then 5 is reset to 1,
        // so every four attacks hold three Attack1 and one Attack2.
        curAttack++;
        enemyState = EnemyState.Attack;

        if (curAttack < 4)
        {
            PlayAnimation("Attack" + 1);
        }

        else if (curAttack == 4)
        {
            PlayAnimation("Attack" + 2);
        }

        else
        {
            curAttack = 1;
            PlayAnimation("Attack" + 1);
        }
    }

    protected override void SetDirection()
    {
        // SetDirectionToPlayer
        direction = GetDistanceToPlayer().normalized.x;

        // Yaw 180 is used when the player is to the right and yaw 0 when to the left; an x of
        // exactly 0 keeps the current facing.
        if (direction > 0)
        {
            m_Transform.eulerAngles = new Vector3(0, 180, 0);
        }
        else if (direction < 0)
        {
            m_Transform.eulerAngles = new Vector3(0, 0, 0);
        }
    }

    public void ShotSilk()
    {
        // Turns toward the player before spawning at silkPos. scaleDamage is set before SetActive
        // because SpiderMSilk computes its damage in OnEnable.
        SetDirection();
        GameObject silk = PoolManager.instance.ReuseNotActive(silkPrefab, silkPos.position, silkPos.rotation);
        silk.GetComponent<SpiderMSilk>().scaleDamage = scaleDamage;
        silk.SetActive(true);
    }

    protected override void UpdateEnemy()
    {
        // Births start only from Idle or Move, so an attack, hit reaction or knock-up delays them
        // until the spider is back in one of those states.
        if (enemyState.In(EnemyState.Idle, EnemyState.Move))
        {
            CheckCanBorn();
        }

        base.UpdateEnemy();
    }

    public override void DamagedByAttack()
    {
        // Ordinary hits cause a hit reaction only from the player's third combo attack onward, and
        // never during a birth.
        if (player.curAttack > 2 && enemyState != EnemyState.Borning)
        {
            SetStateBehit();
        }
    }

    public override void DamagedBySkill(bool isSkill2)
    {
        if (!enemyState.In(EnemyState.KnockUp, EnemyState.Borning))
        {
            SetStateKnockDown(isSkill2);
        }
    }

    protected override void SetStateKnockDown(bool isSkill2)
    {
        base.SetStateKnockDown(isSkill2);
        // The state set by the base call is replaced with KnockUp, which DamagedBySkill checks in
        // order to ignore further skills.
        enemyState = EnemyState.KnockUp;
    }

    public override void OutAttack()
    {
        base.OutAttack();
        // At step 3 the next SetStateAttack call reaches step 4 (Attack2), so the range switches
        // to silkRange for that step; every other step uses attackRange.
        if (curAttack == 3)
        {
            curAttackRange = silkRange;
        }
        else
        {
            curAttackRange = attackRange;
        }
    }

    private void SetStateBorning()
    {
        enemyState = EnemyState.Borning;
        // SetDirectionToPlayer
        direction = GetDistanceToPlayer().normalized.x;

        // Facing here mirrors SetDirection, with yaw 180 when the player is left. The impulse x is
        // negated when the player is right, and at x exactly 0 both facing and impulse keep their
        // previous values.
        if (direction < 0)
        {
            m_Transform.eulerAngles = new Vector2(0, 180);
            forceBornTemp = forceBorn;
        }

        else if (direction > 0)
        {
            m_Transform.eulerAngles = new Vector3(0, 0, 0);
            forceBornTemp = new Vector2(-forceBorn.x, forceBorn.y);
        }

        PlayAnimation("Born");
    }

    public void StartBorningSpiderChild()
    {
        // Integer Random.Range excludes its max, so the +1 makes it inclusive: min 2 and max 4
        // give 2, 3 or 4 children.
        int quantity = Random.Range(minSpiderChild, maxSpiderChild + 1);
        StartCoroutine(BornEachSpiderChild(quantity));
    }

    IEnumerator BornEachSpiderChild(int quantity)
    {
        for (int i = 0; i < quantity; i++)
        {

            // Once this spider dies, children are no longer spawned, but the loop still waits out
            // its 0.25 s steps.
            if (enemyState != EnemyState.Death)
            {
                GameObject spider = PoolManager.instance.ReuseNotActive(spiderChild, bornPos.position, Quaternion.identity);
                Entity entity = spider.GetComponent<Entity>();
                entity.scaleSpeed = this.scaleSpeed;
                entity.scaleHP = this.scaleHP;
                entity.scaleArmor = this.scaleArmor;
                entity.scaleDamage = this.scaleDamage;
                entity.scaleSpeed = this.scaleSpeed;
                entity.scaleCoin = this.scaleCoin;
                entity.scaleSoul = this.scaleSoul;
                entity.isBorn = true;
                spider.SetActive(true);
                spider.GetComponent<Rigidbody>().AddForce(forceBornTemp
                    , ForceMode.Impulse);
                GamePlayManager.instance.listCurEnemies.Add(spider);
            }
            yield return new WaitForSeconds(0.25f);
        }
    }

    public override void OutAnimToMoveState()
    {
        base.OutAnimToMoveState();
    }

    public void OutBorn()
    {
        SetStateMoving();
        timePendingBorn = Time.time;
    }

    private void CheckCanBorn()
    {
        // Example: with timeBorn 10 and the last birth ending at 30 s, the next birth starts on
        // the first Idle or Move frame after 40 s.
        if (Time.time - timePendingBorn > timeBorn)
        {
            SetStateBorning();
        }
    }

    /// <summary>
    /// Empty override, so no base collision handling runs for this enemy.
    /// </summary>
    protected override void OnCollisionEnter(Collision col)
    {

    }

    protected override void Init()
    {
        base.Init();
        silkRange = data.silkRange;
        timeBorn = data.timeBorn;
        minSpiderChild = data.minSpiderChild;
        maxSpiderChild = data.maxSpiderChild;
        forceBorn = data.forceBorn; forceBornTemp = forceBorn;
        // Starting the timer here means the first birth comes no sooner than timeBorn seconds
        // after Init.
        timePendingBorn = Time.time;

        Entity entity = GetComponent<Entity>();
        scaleDamage = entity.scaleDamage;
        scaleArmor = entity.scaleArmor;
        scaleHP = entity.scaleHP;
        scaleSpeed = entity.scaleSpeed;
        scaleSoul = entity.scaleSoul;
        scaleCoin = entity.scaleCoin;

    }
}
