/*
 * Uses EnemySkeletonManager behaviour unchanged; the class adds no members.
 */
using UnityEngine;

public class Enemy1SkeletonManager : EnemySkeletonManager
{
}
