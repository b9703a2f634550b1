/*
 * What an enraged second boss is doing: nothing special, an attack burst (Skill) or a summon (Born).
 */
public enum RageState
{
    None,
    Skill,
    Born
}
