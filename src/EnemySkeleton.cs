/*
 * Holds designer-set tuning values as a ScriptableObject asset. Fields under the first header are
 * meant for every enemy, and each later header groups fields for one kind of enemy. The Header
 * attributes only label these groups in the Unity inspector.
 */
using UnityEngine;

public class EnemySkeleton: ScriptableObject
{
    [Header("ALL ENEMY")]
    public float health;
    public float damage;
    public float attackRange;
    public float detectRange;
    public float armor;
    public float moveSpeed;
    public float minTimeAttackPending;
    public float maxTimeAttackPending;
    public Vector3 forceBehit;
    public Vector3 forceAirborne;
    public Vector3 forceAirborne2;
    public Vector3 forceAirborneSkill2;
    public float coinReward;
    public float soulReward;

    [Header("ENEMY 5 + 6")]
    public float distanceMoveBack;
    public float distanceStopMoveBack;
    
    [Header("ENEMY 5")]
    public float speedMagic;
    public float forceSkill;
    
    [Header("ENEMY 6")]
    public Vector3 forceArrow;
    
    [Header("SPIDER MOTHER")]
    public float silkDmg;
    public float silkSpeed;
    public float silkRange;
    public float timeBindingPlayer;
    public float timeBorn;
    public int minSpiderChild;
    public int maxSpiderChild;
    public Vector3 forceBorn;
    
    [Header("MAOKAI MOTHER")]
    public float timeThrow;
    public Vector3 forceThrow;

    [Header("MAOKAI CHILD")]
    public float forceJump;
    
    [Header("BAT")]
    public float lifeSteal;
}
