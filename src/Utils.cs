/*
 * Logging helper used by IAPControl.
 */
using UnityEngine;

public static class Utils
{
    public static void Log(string message)
    {
        Debug.Log(message);
    }
}
