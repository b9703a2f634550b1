/*
 * Per-spawn multipliers that enemy controllers, managers and attacks apply to their base data;
 * isBorn is passed to the wave kill counter.
 */
using UnityEngine;

public class Entity : MonoBehaviour
{
    public int id;
    public bool isBorn = false;
    public Sprite image;
    public float scaleDamage, scaleHP, scaleSpeed, scaleArmor, scaleCoin, scaleSoul;
}
