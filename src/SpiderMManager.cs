/*
 * Adds nothing to EnemySkeletonManager; the spider uses the inherited behaviour unchanged.
 */
using UnityEngine;

public class SpiderMManager : EnemySkeletonManager
{



}
