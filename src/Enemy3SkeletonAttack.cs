/*
 * Melee hitbox whose damage is the parent's data.damage times scaleDamage. It is doubled when the
 * controller's curAttack is 4 or more, which in Enemy3SkeletonController is the heavy fourth
 * strike.
 */
using UnityEngine;

public class Enemy3SkeletonAttack : EnemySkeletonAttack
{
    private Enemy3SkeletonController control;

    private void OnEnable()
    {
        control = transform.parent.GetComponent<Enemy3SkeletonController>();
        damage = control.data.damage * transform.parent.GetComponent<Entity>().scaleDamage;
    }

    protected override void AttackPlayer(PlayerManager player)
    {
        if (control.curAttack < 4)
        {
            player.DamagedByAttack(damage);
        }
        else
        {
            player.DamagedByAttack(damage * 2);
        }
    }
}
