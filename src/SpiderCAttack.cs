/*
 * Melee hitbox whose damage is recomputed on each enable from the parent's data.damage times
 * scaleDamage, so a reused spider picks up new scales.
 */
using UnityEngine;

public class SpiderCAttack : EnemySkeletonAttack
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
