/*
 * Magic bolt fired from a pool. On each enable it sets damage to data.damage times scaleDamage and
 * flies along its negative local right at speedMagic. It hits the player once and goes away on
 * that hit or after two seconds. scaleDamage must be set before the object is activated, as
 * Enemy5SkeletonController does.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy5SkeletonAttack : PoolObject
{
    [SerializeField] private EnemySkeleton data;

    private float speedMagic;
    public float damage;
    public float scaleDamage;

    private Rigidbody ri;

    private void Awake()
    {
        speedMagic = data.speedMagic;
        ri = GetComponent<Rigidbody>();
    }

    private void OnEnable()
    {
        damage = data.damage * scaleDamage;
        // Velocity is set before the rotation flip, so the flip changes only how the bolt looks,
        // not its path.
        ri.velocity = -transform.right * speedMagic;
        if (transform.right.x > 0)
        {
            transform.localEulerAngles = new Vector3(0, 180, 0);
        }
        else
        {
            transform.localEulerAngles = new Vector3(0, 0, 0);
        }

        StartCoroutine(DestroyAttack());
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            var player = col.GetComponent<PlayerManager>();

            player.DamagedByAttack(damage);
            Destroy();
        }
    }

    private IEnumerator DestroyAttack()
    {
        yield return new WaitForSeconds(2);
        Destroy();
    }
}
