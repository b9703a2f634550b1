/*
 * Hitbox on a child of the second boss. It recomputes its damage on each enable from the base
 * damage times the parent's Entity damage factor and deals it to any collider tagged Player.
 */
using UnityEngine;

public class BossHecarimAttack : MonoBehaviour
{
    [SerializeField] float damage;

    void OnEnable()
    {
        BossHecarimController boss = transform.parent.GetComponent<BossHecarimController>();
        // Computed in OnEnable rather than once, so a re-enabled hitbox picks up the parent's
        // current scale.
        damage = boss.data.dmgBase * transform.parent.GetComponent<Entity>().scaleDamage;
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            PlayerManager player = col.GetComponent<PlayerManager>();
            player.DamagedByAttackBoss(damage);
        }
    }
}
