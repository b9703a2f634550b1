/*
 * Concrete bat manager; all health, armor and hit handling comes from EnemySkeletonManager.
 */
using UnityEngine;

public class BatManager : EnemySkeletonManager
{
}
