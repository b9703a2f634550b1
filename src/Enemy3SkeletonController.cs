/*
 * Cycles attacks by count: strikes 1 to 3 play Attack1 and strike 4 plays Attack2. A fifth call
 * resets curAttack to 1 and plays Attack1.
 */
using UnityEngine;
public class Enemy3SkeletonController : EnemySkeletonController
{
    public int curAttack;

    protected override void SetStateAttack()
    {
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
}
