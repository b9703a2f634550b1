/*
 * Explosion hit box that deals the parent's base damage times its Entity scaleDamage, worked out
 * again on each enable so a reused enemy picks up new scales.
 */
using UnityEngine;

public class MaokaiCExplosive : EnemySkeletonAttack
{
    private void OnEnable()
    {
        MaokaiCController mcc = transform.parent.GetComponent<MaokaiCController>();
        damage = mcc.data.damage * transform.parent.GetComponent<Entity>().scaleDamage;
    }

    protected override void AttackPlayer(PlayerManager player)
    {
        player.DamagedByAttack(damage);
    }
}
