/*
 * States of the ground, flying and thrown enemies, driven by their controllers and animation events.
 */
public enum EnemyState
{
    Idle,
    Move,
    Attack,
    Behit,
    KnockDown,
    KnockUp,
    Death,
    MoveBack,
    Throwing,
    Jumping,
    Borning
}
