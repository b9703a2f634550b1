/*
 * The player's health and damage in battle. Every enemy hit is cut by armor as a percentage, shown as
 * a floating number and taken from health; the player dodges everything while dashing and takes no
 * hit once dead or once the level is over. Reaching zero health kills the player and fails the level.
 * LifeSteal shows the damage the player dealt and heals by the life-steal percentage of normal
 * attacks. AddEXP raises the level while the EXP reaches the next level's need.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    public static PlayerManager instance;

    public Player data;
    public PlayerData playerData;
    public float damage;
    public float armor;
    public bool isLevelUp;

    float maxHealth;
    float curHealth;
    float crit;
    float lifeSteal;
    PlayerController controller;

    void Awake()
    {
        instance = this;
        controller = GetComponent<PlayerController>();
    }

    void Start()
    {
        PlayerStats stats = PlayerStats.instance;
        playerData = PlayerStats.playerData;
        damage = stats.damage;
        armor = stats.armor;
        crit = stats.crit;
        lifeSteal = stats.lifeSteal;
        maxHealth = stats.health;
        curHealth = maxHealth;
    }

    public void DamagedByAttack(float dmg)
    {
        TakeDamage(dmg);
    }

    public void DamagedBySkill(float dmg)
    {
        TakeDamage(dmg);
    }

    public void DamagedByAttackBoss(float dmg)
    {
        TakeDamage(dmg);
    }

    public void DamagedBySkillBoss(float dmg)
    {
        TakeDamage(dmg);
    }

    public void DamagedByDashBoss(float dmg)
    {
        TakeDamage(dmg);
    }

    /// <summary>
    /// A silk hit also holds the player in place for timeBinding seconds.
    /// </summary>
    public void DamagedBySilk(float dmg, float timeBinding)
    {
        if (TakeDamage(dmg))
        {
            controller.Bind(timeBinding);
        }
    }

    bool TakeDamage(float dmg)
    {
        if (controller.isDashing || curHealth <= 0 || GamePlayManager.instance.gameState != GDEnum.GameState.Playing) return false;

        // Armor is a percentage: 50 damage against armor 10 takes 45.
        float realDamage = dmg - dmg * armor / 100f;
        curHealth -= realDamage;
        UIGamePlayManager.instance.FloatingPopPlayer(transform.position, "-" + (int)realDamage);
        UIPlayerController.instance.UpdateHealthBar(curHealth / maxHealth);
        if (curHealth <= 0)
        {
            controller.Death();
        }
        return true;
    }

    /// <summary>
    /// A hit the player landed: the critical roll doubles it.
    /// </summary>
    public PlayerDamage GetDamage(float scale)
    {
        bool isCrit = Random.Range(0f, 100f) < crit;
        return new PlayerDamage(damage * scale * (isCrit ? 2f : 1f), isCrit);
    }

    public void LifeSteal(float dmg, Vector3 pos, bool isCrit, bool isAttack)
    {
        if (isCrit)
        {
            UIGamePlayManager.instance.FloatingPopEnemyCrit(pos, "-" + (int)dmg);
        }
        else
        {
            UIGamePlayManager.instance.FloatingPopEnemy(pos, "-" + (int)dmg);
        }

        // Only normal attacks heal, and never past full health or back from death.
        float heal = isAttack ? dmg * lifeSteal / 100f : 0f;
        if (heal > 0 && curHealth > 0)
        {
            curHealth = Mathf.Min(maxHealth, curHealth + heal);
            UIGamePlayManager.instance.FloatingPopHealth(transform.position, "+" + (int)heal);
            UIPlayerController.instance.UpdateHealthBar(curHealth / maxHealth);
        }
    }

    /// <summary>
    /// Each level reached gives 3 skill points and 15 gems; the new level and EXP are saved.
    /// </summary>
    public void AddEXP(int exp)
    {
        playerData.exp += exp;
        while (playerData.exp >= ExpToLevelUp())
        {
            playerData.exp -= ExpToLevelUp();
            playerData.level++;
            isLevelUp = true;
            PlayerProfile.AddSkillPoint(3);
            PlayerProfile.AddGem(15);
        }
        PlayerProfile.SaveDataPlayer(playerData);
    }

    public int ExpToLevelUp()
    {
        return data.baseExp + (data.baseExp + playerData.level) * playerData.level;
    }
}
