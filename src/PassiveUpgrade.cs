/*
 * Scriptable asset for the passive upgrades, referenced by the main menu; the menu reads no values
 * from it.
 */
using UnityEngine;

public class PassiveUpgrade : ScriptableObject
{
}
