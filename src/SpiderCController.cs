/*
 * Runs a spider that starts in Borning and becomes Idle only when it touches the ground. A ground
 * hit while knocked down turns into KnockUp. It faces the player by the sign of direction and uses
 * a single Attack animation.
 */
using UnityEngine;
public class SpiderCController : EnemySkeletonController
{
    protected override void SetStateAttack()
    {
        enemyState = EnemyState.Attack;
        PlayAnimation("Attack");
    }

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

    protected override void OnCollisionEnter(Collision col)
    {
        // Collisions with anything not tagged Ground leave the state unchanged.
        if (col.gameObject.tag == "Ground")
        {
            if (enemyState == EnemyState.KnockDown)
            {
                enemyState = EnemyState.KnockUp;
                PlayAnimation("KnockUp");
            }
            else if (enemyState == EnemyState.Borning)
            {
                enemyState = EnemyState.Idle;
                PlayAnimation("Idle");
            }
        }
    }

    protected override void Init()
    {
        base.Init();
        enemyState = EnemyState.Borning;
    }
}
