/*
 * Trigger hitbox on a child of the horned boss used while it charges: touching the player deals
 * charge damage and shakes the camera, and touching a boss stone stuns the boss for the data's
 * stun time and turns the stone off.
 */
using UnityEngine;

public class BossBuffaloDash : MonoBehaviour
{
    float dmgDash;
    float timeStun;
    BossBuffaloController control;

    void Start()
    {
        control = transform.parent.GetComponent<BossBuffaloController>();
        dmgDash = control.data.dmgDash;
        // Charge damage is scaled by the parent's Entity damage factor, read once in Start.
        dmgDash = control.data.dmgDash * transform.parent.GetComponent<Entity>().scaleDamage;
        timeStun = control.data.timeStun;
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            PlayerManager player = col.GetComponent<PlayerManager>();
            player.DamagedByDashBoss(dmgDash);
            control.Shake(0.1f);
        }

        if (col.gameObject.tag == "BossStone")
        {
            control.SetStateStun(timeStun);
            control.Shake(0.1f);
            // The stone is only deactivated, not passed to Destroy, so it stops colliding at once.
            col.gameObject.SetActive(false);
        }
    }

}
