using UnityEngine;

/// <summary>
/// Pauses the game clock and gives back the speed it had.
/// </summary>
public static class TimeManager
{
    private static float s_timeScaleBeforePause = 1f;
    private static bool s_paused;

    public static void Pause()
    {
        if (!s_paused)
        {
            s_timeScaleBeforePause = Time.timeScale;
            Time.timeScale = 0f;
            s_paused = true;
        }
    }

    public static void Unpause()
    {
        if (s_paused)
        {
            Time.timeScale = s_timeScaleBeforePause;
            s_paused = false;
        }
    }
}
