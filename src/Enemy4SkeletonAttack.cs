/*
 * Melee hitbox that deals the parent's data.damage times the parent Entity's scaleDamage. The
 * value is computed once in Start.
 */
using UnityEngine;

public class Enemy4SkeletonAttack : EnemySkeletonAttack
{
    private void Start()
    {
        var control = transform.parent.GetComponent<EnemySkeletonController>();
        damage = control.data.damage * transform.parent.GetComponent<Entity>().scaleDamage;
    }

    protected override void AttackPlayer(PlayerManager player)
    {
        player.DamagedByAttack(damage);
    }
}
