/*
 * Tracks the boss's health and turns player hits into damage on BossHecarimController. Both damage
 * entry points cut the hit by an armor percentage, update the boss health bar, apply life steal
 * and flash the boss. Each then checks the half-health rage threshold before checking for death.
 * Hits are ignored while the controller is in StartSkill2.
 */
using UnityEngine;

public class BossHecarimManager : MonoBehaviour, IEnemyDamagedByAttack, IEnemyDamagedBySkill
{
    private BossHecarimController controller;

    [SerializeField] private GameObject rageEffect; 
    
    private float maxHealth;
    public float curHealth;
    public bool haveRage;
    public float armor;
    
    private void Awake()
    {
        controller = GetComponent<BossHecarimController>();
    }
    
    
    private void OnEnable()
    {
        Entity entity = GetComponent<Entity>();
        // Reset on each enable so a pooled boss starts at full health; armor is also scaled by
        // scaleHP.
        maxHealth = controller.data.health * entity.scaleHP;
        curHealth = maxHealth;
        armor = controller.data.armor * entity.scaleHP;
    }

    public void DamagedByAttack(PlayerDamage damage)
    {
        if (controller.bossState.In(HecarimState.StartSkill2)) return;
        
        // Armor is a percentage: 200 damage with armor 25 deals 200 − 50 = 150.
        float justDamaged = damage.damage - (damage.damage * armor) / 100;
        curHealth -= justDamaged;
        UpdateHealthBar();
        PlayerManager.instance.LifeSteal(justDamaged, transform.position, damage.isCrit, true);
        PoolManager.instance.ReuseHitSlash(transform.position);
        controller.ChangeColor();
        // Rage is checked before death, so a killing blow that crosses half health still turns
        // rage on.
        CheckRage();
        if (curHealth <= 0)
        {
            controller.Death();
        }
    }
    
    public void DamagedBySkill(PlayerDamage damage, bool isSkill2)
    {
        if (controller.bossState.In(HecarimState.StartSkill2)) return;
        
        float justDamaged = damage.damage - (damage.damage * armor) / 100;
        curHealth -= justDamaged;
        UpdateHealthBar();
        // Differs from DamagedByAttack only in the last LifeSteal argument.
        PlayerManager.instance.LifeSteal(justDamaged, transform.position, damage.isCrit, false);
        PoolManager.instance.ReuseHitSlash(transform.position);
        controller.ChangeColor();
        CheckRage();
        if (curHealth <= 0)
        {
            controller.Death();
        }
    }
    
    private void CheckRage()
    {
        // Runs on every hit below half health; repeat calls only set the same flag and activate
        // the same effect again.
        if (haveRage && curHealth <= maxHealth / 2)
        {
            controller.SetStateRage();
            rageEffect.SetActive(true);
        }
    }
    
    private void UpdateHealthBar()
    {
        UIGamePlayManager.instance.UpdateBossHealth(curHealth / maxHealth);
    }
}
