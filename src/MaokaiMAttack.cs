/*
 * Hit box for the enemy run by MaokaiMController; its damage is that enemy's base damage times the
 * parent Entity's scaleDamage, worked out on each enable and passed to the player's
 * DamagedByAttack.
 */
using UnityEngine;

public class MaokaiMAttack : EnemySkeletonAttack
{
    void OnEnable()
    {
        MaokaiMController maokaiMController = transform.parent.GetComponent<MaokaiMController>();
        damage = maokaiMController.data.damage * transform.parent.GetComponent<Entity>().scaleDamage;
    }

    protected override void AttackPlayer(PlayerManager player)
    {
        player.DamagedByAttack(damage);
    }
}
