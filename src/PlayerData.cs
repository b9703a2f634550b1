/*
 * The player's saved level and the EXP gathered toward the next level.
 */
using System;

[Serializable]
public class PlayerData
{
    public int level;
    public int exp;
}
