/*
 * Tracks health and armor for the exploding enemy and turns player hits into damage and life
 * steal. Hits never make it flinch, only flash; a kill, or a damage of -1, sets off its explosion
 * instead of a normal death.
 */
using UnityEngine;

public class MaokaiCManager : MonoBehaviour , IEnemyDamagedByAttack , IEnemyDamagedBySkill
{
    MaokaiCController controller;
    public float health;
    float armor;

    private void Awake()
    {
        controller = GetComponent<MaokaiCController>();
    }

    private void OnEnable()
    {
        Entity entity = GetComponent<Entity>();
        health = controller.data.health * entity.scaleHP;
        armor = controller.data.armor * entity.scaleArmor;
    }

    public void DamagedByAttack(PlayerDamage damage)
    {
        // Once it is exploding (Death), it takes no more hits.
        if (controller.enemyState.In(EnemyState.Death)) return;
        if (damage.damage == -1f)
        {
            controller.SetStateExplosion();
            // Shows the remaining health as the amount lost: health 80 shows "-80".
            UIGamePlayManager.instance.FloatingPopEnemy(transform.position, "-" + health);
        }
        else
        {
            // Armor is a percentage: 30 damage against armor 10 deals 27.
            float realDamage = (damage.damage - (damage.damage * armor / 100f));
            health -= realDamage;
            controller.ChangeColor();
            PlayerManager.instance.LifeSteal(realDamage, transform.position, damage.isCrit,true);
            if (health <= 0) controller.SetStateExplosion();                      
        }
    }

    public void DamagedBySkill(PlayerDamage damage, bool isSkill2)
    {
        if (controller.enemyState.In(EnemyState.Death)) return;
        if (damage.damage == -1f)
        {
            // A one-hit skill kill sets off the explosion with no popup.
            controller.SetStateExplosion();
        }
        else
        {
            float realDamage = damage.damage - damage.damage * armor / 100f;
            health -= realDamage;
            controller.ChangeColor();
            PlayerManager.instance.LifeSteal(realDamage, transform.position, damage.isCrit,false);
            if (health <= 0) controller.SetStateExplosion();
        }
    }
}
