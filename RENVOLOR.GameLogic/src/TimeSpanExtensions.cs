/*
 * Extension methods that pick the larger or smaller of two TimeSpan values, for clamping
 * durations.
 */
using System;

namespace RENVOLOR.GameLogic;

internal static class TimeSpanExtensions
{
    /// <summary>
    /// Example: TimeSpan.FromSeconds(-5).Max(TimeSpan.Zero) returns zero.
    /// </summary>
    public static TimeSpan Max(this TimeSpan value, TimeSpan other)
    {
        return value > other ? value : other;
    }

    public static TimeSpan Min(this TimeSpan value, TimeSpan other)
    {
        return value < other ? value : other;
    }
}
