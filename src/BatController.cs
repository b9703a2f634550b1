/*
 * Flying form of the skeleton controller with one attack animation and mirrored facing. Every hit,
 * whether attack or skill, only pushes it back in Behit, so it never enters KnockDown or KnockUp.
 */
using UnityEngine;

public class BatController : EnemySkeletonController
{    

    protected override void SetStateAttack()
    {
        enemyState = EnemyState.Attack;
        PlayAnimation("Attack");
    }

    protected override void SetDirection()
    {
        // Works out direction itself and uses the opposite yaw to the base class for the same
        // side.
        direction = GetDistanceToPlayer().normalized.x;
        if (direction > 0) m_Transform.eulerAngles = new Vector3(0, 180, 0);
        else if (direction < 0) m_Transform.eulerAngles = new Vector3(0, 0, 0);
    }

    public override void DamagedBySkill(bool isSkill2)
    {
        SetStateBehit();
    }

    public override void DamagedByAttack()
    {
        SetStateBehit();
    }
}
