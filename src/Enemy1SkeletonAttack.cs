/*
 * Melee hitbox that deals the parent controller's data.damage times the parent Entity's
 * scaleDamage. The value is worked out on each enable.
 */
using UnityEngine;



public class Enemy1SkeletonAttack : EnemySkeletonAttack
{
    private void OnEnable()
    {
        var control = transform.parent.GetComponent<EnemySkeletonController>();
        damage = control.data.damage * transform.parent.GetComponent<Entity>().scaleDamage;
    }

    protected override void AttackPlayer(PlayerManager player)
    {
        player.DamagedByAttack(damage);
    }
}
