/*
 * Scriptable asset holding the second boss's tuning values, created from the Boss/Hecarim entry of
 * the asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Boss", menuName = "Boss/Hecarim")]
public class BossHecarim : ScriptableObject
{
    public float health;
    public float armor;
    public float dmgBase;
    public float moveSpeed;
    public float attackRange;
    public float minTimeAttackPending;
    public float maxTimeAttackPending;
    public float timeTired;
    public float scaleDistanceSkill2;
    public float timeSkill2;
    public float minTimeBorn;
    public float maxTimeBorn;
    /// <summary>
    /// Child counts come as min/max pairs, with a separate pair for rage.
    /// </summary>
    public int minHecarimChild;
    public int maxHecarimChild;
    public int minHecarimChildRage;
    public int maxHecarimChildRage;
    public float timeBorn2Child;
    public float timeBorn2ChildRage;
    public float rageMoveSpeed;
    /// <summary>
    /// Rage changes movement speed and the speeds of the move and attack animations.
    /// </summary>
    public float rageMoveSpeedAnim;
    public float rageAttackSpeedAnim;
    public float soulReward;
    public float coinReward;
}
