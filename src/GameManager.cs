/*
 * Pausing sets Time.timeScale to 0; resuming always sets it to exactly 1.
 */
using UnityEngine;

public static class GameManager
{
    /// <summary>
    /// sets game play / pause by passing in the set parameter
    /// </summary>
    /// <param name="pause"></param>
    public static void SetGamePause(bool pause)
    {
        Time.timeScale = pause ? 0 : 1;
    }

}
