/*
 * A thrown boss stone rises (Up), flies at the player (Throw), then lies on the ground (Grounded).
 */
public enum StoneState
{
    Up,
    Throw,
    Grounded
}
