/*
 * States of the horned boss; hits are ignored in StartDash, Dashing and Death.
 */
public enum BuffaloState
{
    Idle,
    Move,
    Attack,
    StartDash,
    Dashing,
    EndDash,
    Throw,
    Skill,
    Stun,
    Death
}
