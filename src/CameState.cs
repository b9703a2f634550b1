/*
 * Follow keeps the camera on the player inside the wave's bounds; EndWave glides it back to the player.
 */
public enum CameState
{
    Follow,
    EndWave
}
