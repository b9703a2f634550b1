/*
 * Holds an enemy's health and armor, scaled by its Entity on every enable, and turns player hits
 * into damage, life steal and reactions on the sibling EnemySkeletonController. Normal attacks are
 * ignored during KnockUp and Death, skills only during Death, and a damage of -1 kills at once
 * with a popup.
 */
using UnityEngine;

public abstract class EnemySkeletonManager : MonoBehaviour , IEnemyDamagedByAttack , IEnemyDamagedBySkill
{
    EnemySkeletonController controller;
    public float health;
    float armor;

    private void Awake()
    {
        controller = GetComponent<EnemySkeletonController>();
    }

    private void OnEnable()
    {
        Entity entity = GetComponent<Entity>();
        health = controller.data.health * entity.scaleHP;
        armor = controller.data.armor * entity.scaleArmor;
    }

    public void DamagedByAttack(PlayerDamage damage)
    {
        // An enemy lying down after a knock-up can be hit by skills but not by normal attacks.
        if (controller.enemyState.In(EnemyState.KnockUp , EnemyState.Death)) return;
        if (damage.damage == -1f)
        {
            controller.Death();
            UIGamePlayManager.instance.FloatingPopPlayerBlock(transform.position, "ONE HIT!");
        }
        else
        {
            // Armor is a percentage cut: 50 damage against armor 20 deals 50 - 10 = 40.
            float realDamage = damage.damage - damage.damage * armor / 100f;
            health -= realDamage;
            controller.ChangeColor();                    
            // Life steal gets the damage left after armor, and the last argument marks this as a
            // normal attack.
            PlayerManager.instance.LifeSteal(realDamage, transform.position , damage.isCrit,true);
            if (health <= 0) controller.Death();
            else controller.DamagedByAttack();
        }
    }

    public void DamagedBySkill(PlayerDamage damage,bool isSkill2)
    {
        if (controller.enemyState.In(EnemyState.Death)) return;
        if (damage.damage == -1f)
        {
            controller.Death();
            UIGamePlayManager.instance.FloatingPopPlayerBlock(transform.position, "ONE HIT!");
        }
        else
        {
            float realDamage = damage.damage - damage.damage * armor / 100f;
            health -= realDamage;
            controller.ChangeColor();
            // Same as the attack path but flagged as a skill; the reaction is a launch whose force
            // depends on isSkill2.
            PlayerManager.instance.LifeSteal(realDamage, transform.position, damage.isCrit , false);
            if (health <= 0) controller.Death();
            else controller.DamagedBySkill(isSkill2);
        }
    }
}
