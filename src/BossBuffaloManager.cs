/*
 * Holds the horned boss's health, takes damage from both player attacks and skills, and reduces it
 * by armour. Each hit updates the boss health bar, triggers life steal, spawns a hit effect and
 * starts the flash. It then checks for rage at half health and calls Death at zero or below. Hits
 * are ignored while the boss is dead, starting a charge or charging.
 */
using UnityEngine;

public class BossBuffaloManager : MonoBehaviour, IEnemyDamagedByAttack, IEnemyDamagedBySkill
{
    BossBuffaloController controller;

    [SerializeField] GameObject rageEffect;

    float maxHealth;
    public float curHealth;
    public bool haveRage;
    float armor;

    void Awake()
    {
        controller = GetComponent<BossBuffaloController>();
    }

    void OnEnable()
    {
        Entity entity = GetComponent<Entity>();

        maxHealth = controller.data.health * entity.scaleHP;
        curHealth = maxHealth;
        // Armour is scaled by the Entity's HP factor, the same factor as health.
        armor = controller.data.armor * entity.scaleHP;

    }

    void UpdateHealthBar()
    {
        UIGamePlayManager.instance.UpdateBossHealth(curHealth / maxHealth);
    }

    public void DamagedByAttack(PlayerDamage damage)
    {
        // Hits do nothing during Death, StartDash and Dashing, so the charge cannot be interrupted
        // by damage.
        if (!controller.bossState.In(BuffaloState.Death, BuffaloState.Dashing, BuffaloState.StartDash))
        {
            // Armour is a percentage: 100 damage against 20 armour deals 100 - 100 * 20 / 100 =
            // 80.
            float realDamage = damage.damage - damage.damage * armor / 100f;

            curHealth -= realDamage;

            UpdateHealthBar();

            // The last argument separates normal attacks (true) from skill hits (false) for life
            // steal.
            PlayerManager.instance.LifeSteal(realDamage, transform.position, damage.isCrit, true);
            PoolManager.instance.ReuseHitSlash(transform.position);
            controller.ChangeColor();

            // Rage is checked before death, so the hit that kills the boss can also turn on rage.
            CheckRage();

            if (curHealth <= 0)
            {
                controller.Death();
            }

        }
    }
    public void DamagedBySkill(PlayerDamage damage, bool isSkill2)
    {
        if (!controller.bossState.In(BuffaloState.Death, BuffaloState.Dashing, BuffaloState.StartDash))
        {
            float realDamage = damage.damage - damage.damage * armor / 100f;

            curHealth -= realDamage;

            UpdateHealthBar();

            PlayerManager.instance.LifeSteal(realDamage, transform.position, damage.isCrit, false);
            PoolManager.instance.ReuseHitSlash(transform.position);
            controller.ChangeColor();

            CheckRage();

            if (curHealth <= 0)
            {
                controller.Death();
            }


        }
    }

    #region HIT FEEL

    void CheckRage()
    {
        // Only bosses with haveRage set enrage; every hit at or below half health calls
        // SetStateRage and turns the effect on again.
        if (haveRage)
        {
            if (curHealth <= maxHealth / 2f)
            {
                controller.SetStateRage();
                rageEffect.SetActive(true);
            }
        }


    }

    #endregion
}
