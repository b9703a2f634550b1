/*
 * One hit from the player: the damage before the enemy's armor and whether it was a critical hit.
 */
public class PlayerDamage
{
    public float damage;
    public bool isCrit;

    public PlayerDamage(float damage, bool isCrit)
    {
        this.damage = damage;
        this.isCrit = isCrit;
    }
}
