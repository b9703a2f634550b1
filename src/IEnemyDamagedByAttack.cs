/*
 * Implemented by every enemy and boss manager, so the player's normal attacks reach any enemy kind.
 */
public interface IEnemyDamagedByAttack
{
    void DamagedByAttack(PlayerDamage damage);
}
