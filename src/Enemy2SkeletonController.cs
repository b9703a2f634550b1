/*
 * Uses EnemySkeletonController behaviour unchanged; the class adds no members.
 */
using UnityEngine;
public class Enemy2SkeletonController : EnemySkeletonController
{
}
