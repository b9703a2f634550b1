/*
 * Base for contact hitboxes: when a collider tagged Player enters the trigger, its PlayerManager,
 * which may be null, goes to the subclass's AttackPlayer.
 */
using UnityEngine;

public abstract class EnemySkeletonAttack : MonoBehaviour
{
    [SerializeField] protected float damage;
    protected abstract void AttackPlayer(PlayerManager player);
    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            PlayerManager player = col.GetComponent<PlayerManager>();
            AttackPlayer(player);
        }
    }
}
