/*
 * The side a character is moving toward.
 */
public enum MoveState
{
    Left,
    Right
}
