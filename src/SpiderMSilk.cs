/*
 * A pooled silk projectile that flies straight along its right vector. On touching the player it
 * deals damage, binds them for timeBindingPlayer, and returns to the pool. If it hits nothing, it
 * returns itself after 4 seconds.
 */
using System.Collections;
using UnityEngine;

public class SpiderMSilk : PoolObject
{
    [SerializeField] EnemySkeleton data;

    float silkSpeed;
    [SerializeField] float silkDmg;
    float timeBindingPlayer;
    public float scaleDamage;

    Rigidbody ri;

    void Awake()
    {
        silkSpeed = data.silkSpeed;
        timeBindingPlayer = data.timeBindingPlayer;

        ri = GetComponent<Rigidbody>();
    }

    private void OnEnable()
    {
        // scaleDamage must be set before activation, since damage is computed here from the data
        // asset's base damage.
        silkDmg = data.damage * scaleDamage;

        ri.velocity = transform.right * silkSpeed;
        if (transform.right.x == 1)
        {
            transform.localEulerAngles = new Vector3(0, 0, 0);
        }
        else
        {
            transform.localEulerAngles = new Vector3(0, 180, 0);
        }

        StartCoroutine(DestroyAttack());
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            PlayerManager player = col.GetComponent<PlayerManager>();
            player.DamagedBySilk(silkDmg, timeBindingPlayer);
            Destroy();
        }
    }

    IEnumerator DestroyAttack()
    {
        yield return new WaitForSeconds(4f);
        Destroy();
    }


}
