/*
 * Scriptable asset holding the player's base tuning: EXP curve, stats at level 1, movement, attack
 * reach and the cool-downs of the dash and the three skills.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Player", menuName = "Player/Player")]
public class Player : ScriptableObject
{
    /// <summary>
    /// EXP for the next level is baseExp + (baseExp + level) * level.
    /// </summary>
    public int baseExp;
    public float damage;
    public float health;
    public float armor;
    public float crit;
    public float lifeSteal;
    public float moveSpeed;
    public float dashSpeed;
    public float timeDash;
    /// <summary>
    /// Seconds after an attack within which the next press continues the five-strike combo.
    /// </summary>
    public float timeCombo;
    public float attackRange;
    public float skillRange;
    public float skillDamage;
    public float timeCoolDownDash;
    public float timeCoolDownSkill1;
    public float timeCoolDownSkill2;
    public float timeCoolDownSkill3;
}
