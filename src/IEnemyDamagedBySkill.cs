/*
 * Implemented by every enemy and boss manager, so the player's skills reach any enemy kind; isSkill2
 * marks the rock-pillar skill, which launches enemies with its own force.
 */
public interface IEnemyDamagedBySkill
{
    void DamagedBySkill(PlayerDamage damage, bool isSkill2);
}
