/*
 * Scriptable asset holding the horned boss's tuning values, shared with its stones, charge and skill
 * hit boxes.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Boss", menuName = "Boss/Buffalo")]
public class BossBuffalo : ScriptableObject
{
    public float health;
    public float armor;
    public float moveSpeed;
    public float dashSpeed;
    public float attackRange;
    public float minTimeAttackPending;
    public float maxTimeAttackPending;
    public float dmgDash;
    public float dmgSkill;
    public float dmgStone;
    public float timeStun;
    public float timeCountDownThrow;
    public float scaleDistanceThrow;
    /// <summary>
    /// Gap between the three stones of a rage throw, and the delay between spawning them.
    /// </summary>
    public float distance2Stone;
    public float timeInit2Stone;
    public float coinReward;
    public float soulReward;
}
