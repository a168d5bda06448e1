/*
 * A singleton that pauses and resumes the game by setting Unity's global Time.timeScale to 0 or 1.
 */
using UnityEngine;
using EVDEFEN.Common.Game;

public class DemoTimeManager : UnitySingleton<DemoTimeManager> 
{
    public void PauseGame()
    {
        Time.timeScale = 0f;
    }

    public void UnpauseGame()
    {
        Time.timeScale = 1f;
    }
}
