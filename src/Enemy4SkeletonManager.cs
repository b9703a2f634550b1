/*
 * Tracks health for the shield foe and applies hits from both attacks and skills. health and armor
 * are scaled from data each time the object is enabled. Through curDefend, the first three hits
 * after that land at a tenth of their damage with a defend reaction. Later hits are reduced by
 * armor as a percentage and passed to the controller's normal damage reaction. A damage of -1
 * kills at once and shows a "ONE HIT!" popup.
 */
using UnityEngine;

public class Enemy4SkeletonManager : MonoBehaviour, IEnemyDamagedByAttack, IEnemyDamagedBySkill
{
    private Enemy4SkeletonController controller;
    public float health;
    private float armor;
    /// <summary>
    /// Blocks left. It is decremented before each check, so from 3 the hits that leave it at 2, 1
    /// and 0 are blocked and the fourth and later hits are not. OnEnable resets it to 3.
    /// </summary>
    private int curDefend = 3;

    private void Awake()
    {
        controller = GetComponent<Enemy4SkeletonController>();
    }

    private void OnEnable()
    {
        health = controller.data.health * GetComponent<Entity>().scaleHP;
        armor = controller.data.armor * GetComponent<Entity>().scaleArmor;

        curDefend = 3;
    }

    public void DamagedByAttack(PlayerDamage damage)
    {
        if (!controller.enemyState.In(EnemyState.KnockUp, EnemyState.Death))
        {
            if (damage.damage == -1f)
            {
                controller.Death();
                UIGamePlayManager.instance.FloatingPopPlayerBlock(transform.position, "ONE HIT!");
            }
            else
            {
                curDefend--;
                float newdamage;
                if (curDefend >= 0)
                {
                    newdamage = damage.damage * 0.1f;
                }
                else
                {
                    // Armor is a percentage: 100 damage against armor 20 gives 100 - 2000/100 =
                    // 80, while a blocked hit of 100 gives 10.
                    newdamage = damage.damage - (damage.damage * armor) / 100;
                }

                health -= newdamage;
                controller.ChangeColor();
                // Life steal uses the reduced damage. The last argument is true here and false for
                // skill hits.
                PlayerManager.instance.LifeSteal(newdamage, transform.position, damage.isCrit, true);
                if (health <= 0)
                {
                    controller.Death();
                }
                else if (curDefend >= 0)
                {
                    controller.SetStateDefend();
                }
                else
                {
                    controller.DamagedByAttack();
                }
            }
        }
    }

    public void DamagedBySkill(PlayerDamage damage, bool isSkill2)
    {
        // Unlike attacks, skills still land while the foe is knocked up.
        if (!controller.enemyState.In(EnemyState.Death))
        {
            if (damage.damage == -1f)
            {
                controller.Death();
                UIGamePlayManager.instance.FloatingPopPlayerBlock(transform.position, "ONE HIT!");
            }
            else
            {
                curDefend--;
                float newdamage;
                if (curDefend >= 0)
                {
                    newdamage = damage.damage * 0.1f;
                }
                else
                {
                    newdamage = damage.damage - (damage.damage * armor) / 100;
                }

                health -= newdamage;
                controller.ChangeColor();
                PlayerManager.instance.LifeSteal(newdamage, transform.position, damage.isCrit, false);
                if (health <= 0)
                {
                    controller.Death();
                }
                else if (curDefend >= 0)
                {
                    controller.SetStateDefend();
                }
                else
                {
                    controller.DamagedBySkill(isSkill2);
                }
            }
        }
    }
}
