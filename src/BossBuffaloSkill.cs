/*
 * Trigger that deals the horned boss's skill damage, scaled by the parent's Entity damage factor,
 * to any collider tagged Player.
 */
using UnityEngine;

public class BossBuffaloSkill : MonoBehaviour
{
    [SerializeField] Transform parent;
    float dmgSkill;

    void Start()
    {
        dmgSkill = parent.GetComponent<BossBuffaloController>().data.dmgSkill * parent.GetComponent<Entity>().scaleDamage;
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            PlayerManager player = col.GetComponent<PlayerManager>();
            player.DamagedBySkillBoss(dmgSkill);
        }
    }
}
