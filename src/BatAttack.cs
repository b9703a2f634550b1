/*
 * Bat hit box that deals a lifeSteal percentage of the bat's scaled health, worked out on each
 * enable: health 100, scaleHP 1.5 and lifeSteal 10 give 15.
 */
using UnityEngine;

public class BatAttack : EnemySkeletonAttack
{
    void OnEnable()
    {
        BatController batController = transform.parent.GetComponent<BatController>();
        Entity entity = transform.parent.GetComponent<Entity>();
        damage = batController.data.health * entity.scaleHP * batController.data.lifeSteal / 100f;
    }

    protected override void AttackPlayer(PlayerManager player)
    {
        player.DamagedByAttack(damage);
    }
}
