using System;

public static class TimeSpanExtensions
{
    /// <summary>
    /// A race time as minutes:seconds.milliseconds, e.g. 83500 ms gives "1:23.500".
    /// </summary>
    public static string FormatRaceTime(this TimeSpan time)
    {
        return string.Format("{0}:{1:00}.{2:000}", (int)time.TotalMinutes, time.Seconds, time.Milliseconds);
    }
}
