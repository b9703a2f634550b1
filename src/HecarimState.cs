/*
 * States of the second boss; hits are ignored in StartSkill2.
 */
public enum HecarimState
{
    Idle,
    Move,
    Attack,
    Borning,
    StartSkill2,
    EndSkill2,
    Tired,
    Death
}
