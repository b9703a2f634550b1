/*
 * Holds the time play started, reset by the main menu when the game comes back from a pause.
 */
using UnityEngine;

public class TapToStart : MonoBehaviour
{
    public static float timeStartPlay;
}
