/*
 * Runs a ranged foe that keeps its distance: from Idle or Move it backs off once the player comes
 * within distanceMoveBack, and it checks for attacks. Every attack raises curAttack. StartAttack
 * then fires a pooled magic bolt for counts 1 to 3, and on the fourth it drops a fire skill at the
 * player's x position and resets the count. Both projectiles get this foe's spawn-time
 * scaleDamage.
 */
using UnityEngine;
public class Enemy5SkeletonController : EnemySkeletonController
{
    [SerializeField] private GameObject magicAttack;
    [SerializeField] private GameObject fireSkill;
    [SerializeField] private Transform attackPos;
    [SerializeField] private Transform skillPos;

    private float scaleDamage;

    private float distanceMoveBack;
    private float distanceStopMoveBack;

    private int curAttack;

    protected override void UpdateEnemy()
    {
        direction = GetDistanceToPlayer().normalized.x;
        switch (enemyState)
        {
            case EnemyState.Idle:
                if (!isNearPlayer)
                {
                    SetStateMoving();
                }

                break;
            case EnemyState.Move:
                Moving();
                break;
            case EnemyState.MoveBack:
                MoveBack();
                CheckAttackWhenMoveBack();
                break;
        }

        if (enemyState.In(EnemyState.Move, EnemyState.Idle))
        {
            CheckMoveBack();
            CheckAttackPlayer();
        }

        // Tested again after the checks above, so a foe that just switched to MoveBack or Attack
        // is not turned here.
        if (enemyState.In(EnemyState.Move, EnemyState.Idle))
        {
            SetDirection();
        }
    }


    private void CheckMoveBack()
    {
        // The direction sign sets facing and moveState together: negative gives zero rotation and
        // Left, positive gives 180 degrees and Right. Zero switches the state but keeps the last
        // moveState.
        if (GetDistanceToPlayer().magnitude <= distanceMoveBack)
        {
            enemyState = EnemyState.MoveBack;

            if (direction < 0)
            {
                m_Transform.eulerAngles = Vector3.zero;
                moveState = MoveState.Left;
            }
            else if (direction > 0)
            {
                m_Transform.eulerAngles = new Vector3(0, 180, 0);
                moveState = MoveState.Right;
            }

            PlayAnimation("Move");
        }
    }

    private void MoveBack()
    {
        switch (moveState)
        {
            case MoveState.Right:
                m_Rigidbody.velocity = velocityRight;
                break;
            case MoveState.Left:
                m_Rigidbody.velocity = velocityLeft;
                break;
        }
    }

    private void CheckAttackWhenMoveBack()
    {
        var distance = GetDistanceToPlayer().magnitude;
        // Example with distanceMoveBack 3 and distanceStopMoveBack 6: at 4 units the foe stops
        // only if the player's moveState differs from its own, and at 6 or more it stops anyway.
        if ((player.moveState != moveState && distance >= distanceMoveBack) || distance >= distanceStopMoveBack)
        {
            SetStateIdle();
        }
    }

    protected override void SetStateAttack()
    {
        curAttack++;
        enemyState = EnemyState.Attack;
        SetDirection();
        // Random.Range on ints excludes the upper bound, so this picks Attack1 or Attack2.
        var ranAtk = Random.Range(1, 3);
        PlayAnimation("Attack" + ranAtk);
    }

    public void StartAttack()
    {
        // Reads the count raised in SetStateAttack: counts 1 to 3 fire a bolt and count 4 fires
        // the skill.
        if (curAttack < 4)
        {
            var temp = PoolManager.instance.ReuseNotActive(magicAttack, attackPos.position, attackPos.rotation);
            temp.GetComponent<Enemy5SkeletonAttack>().scaleDamage = scaleDamage;
            temp.SetActive(true);
        }
        else if (curAttack == 4)
        {
            // Placed at the player's x and at skillPos's height. The skill's velocity is zeroed on
            // enable, so it appears under the player instead of travelling.
            var temp = PoolManager.instance.ReuseNotActive(fireSkill,
                new Vector2(PlayerController.instance.position.x, skillPos.transform.position.y),
                attackPos.rotation);
            temp.GetComponent<Enemy5SkeletonSkill>().scaleDamage = scaleDamage;
            temp.SetActive(true);
            curAttack = 0;
        }
    }

    protected override void Init()
    {
        base.Init();
        // The attack count restarts on each Init.
        curAttack = 0;

        distanceMoveBack = data.distanceMoveBack;
        distanceStopMoveBack = data.distanceStopMoveBack;
        scaleDamage = GetComponent<Entity>().scaleDamage;
    }
}
