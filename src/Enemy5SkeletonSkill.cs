/*
 * Fire skill that stays still where it spawns and deals double its scaled damage to the player as
 * a skill hit. It goes away on that hit or after two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy5SkeletonSkill : PoolObject
{
    [SerializeField] private EnemySkeleton data;

    public float damage;
    public float scaleDamage;
    private Rigidbody ri;

    private void Awake()
    {
        ri = GetComponent<Rigidbody>();
    }

    private void OnEnable()
    {
        ri.velocity = Vector3.zero;
        damage = data.damage * scaleDamage;
        StartCoroutine(DestroySkill());
    }


    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            PlayerManager player = col.GetComponent<PlayerManager>();
            // With data.damage 10 and scaleDamage 1.5, damage is 15 and the player takes 30.
            player.DamagedBySkill(damage * 2);

            Destroy();
        }
    }

    private IEnumerator DestroySkill()
    {
        yield return new WaitForSeconds(2);
        Destroy();
    }
}
