/*
 * Uses EnemySkeletonManager unchanged for the larger throwing foe and adds no members.
 */
using UnityEngine;

public class MaokaiMManager : EnemySkeletonManager
{
}
