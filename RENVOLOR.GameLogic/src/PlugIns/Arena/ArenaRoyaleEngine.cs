using System.Runtime.CompilerServices;

namespace RENVOLOR.GameLogic.PlugIns.Arena;

/// <summary>Battle royale math: a circle closes from a start centre on a final centre over the fight.</summary>
public static class ArenaRoyaleEngine
{
    /// <summary>Next fight kick-off after a moment, for the configured times.</summary>
    /// <param name="times">start times in their zone.</param>
    /// <param name="timeZone">time zone of the times.</param>
    /// <param name="afterUtc">lower bound, UTC.</param>
    /// <returns>the first start at or after the moment, null with no times or none found.</returns>
    public static DateTime? NextStart(IReadOnlyList<TimeOnly> times, TimeZoneInfo timeZone, DateTime afterUtc)
    {
        ArgumentNullException.ThrowIfNull(times);
        ArgumentNullException.ThrowIfNull(timeZone);
        if (times.Count == 0) return null;
        // SpecifyKind treats afterUtc as UTC whatever its Kind, so local times are never shifted
        // twice.
        var local = DateOnly.FromDateTime(TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(afterUtc, DateTimeKind.Utc), timeZone));
        // Scans four local days, yesterday to the day after tomorrow. The first day with a start
        // at or after afterUtc wins, and within that day its earliest start.
        for (var day = local.AddDays(-1); day <= local.AddDays(2); day = day.AddDays(1))
        {
            var next = times.Select(t => WorldBosses.WorldBossSchedule.ToUtc(day, t, timeZone))
                            .Where(t => t >= afterUtc)
                            .OrderBy(t => t)
                            .FirstOrDefault();
            // FirstOrDefault yields default(DateTime) when no start in the day qualifies, so a
            // start equal to DateTime.MinValue would be skipped.
            if (next != default) return next;
        }
        return null;
    }

    /// <summary>The circle at an elapsed time since kick-off (held through the grace).</summary>
    /// <param name="elapsed">time since kick-off.</param>
    /// <param name="settings">shrink shape.</param>
    /// <param name="startCentre">centre before shrinking.</param>
    /// <param name="finalCentre">centre at the end.</param>
    /// <returns>the circle.</returns>
    public static Zone ZoneAt(TimeSpan elapsed, Settings settings, (double X, double Y) startCentre, (double X, double Y) finalCentre)
    {
        ArgumentNullException.ThrowIfNull(settings);
        // The floor of one second avoids dividing by zero. A ShrinkMinutes of 0 makes the circle
        // jump to its final size one second after the grace.
        var shrink = Math.Max(1, (double)settings.ShrinkMinutes * 60);
        // The clamp holds the start circle through the grace and the final circle once shrinking
        // ends. For example, with Grace 2, Shrink 10 and 7 minutes elapsed, (420 - 120) / 600 =
        // 0.5, so a 100 to 10 radius is at 55.
        var ratio = Math.Clamp((elapsed.TotalSeconds - (settings.GraceMinutes * 60)) / shrink, 0, 1);
        var radius = settings.StartRadius + ((settings.FinalRadius - settings.StartRadius) * ratio);
        var x = startCentre.X + ((finalCentre.X - startCentre.X) * ratio);
        var y = startCentre.Y + ((finalCentre.Y - startCentre.Y) * ratio);
        return new Zone(x, y, radius);
    }

    /// <summary>The zone damage share for a tick at an elapsed time, ramped over the match.</summary>
    /// <param name="elapsed">time since kick-off.</param>
    /// <param name="settings">damage ramp.</param>
    /// <returns>the share of the victim's life.</returns>
    public static double DamageShare(TimeSpan elapsed, Settings settings)
    {
        ArgumentNullException.ThrowIfNull(settings);
        // The ramp runs over the whole match length, not the grace or shrink span. For example,
        // with 2% to 10% over 20 minutes, 5 minutes gives ratio 0.25, 4%, and returns 0.04.
        var ratio = Math.Clamp(elapsed.TotalMinutes / Math.Max(1, settings.Minutes), 0, 1);
        return (settings.FirstDamagePercent + ((settings.LastDamagePercent - settings.FirstDamagePercent) * ratio)) / 100.0;
    }

    /// <summary>Whether a cell sits in a zone.</summary>
    /// <param name="zone">circle.</param>
    /// <param name="x">cell x.</param>
    /// <param name="y">cell y.</param>
    /// <returns>true when inside.</returns>
    public static bool Inside(Zone zone, int x, int y)
    {
        // Squared distances avoid a square root; a cell exactly on the edge counts as inside.
        var dx = x - zone.X;
        var dy = y - zone.Y;
        return (dx * dx) + (dy * dy) <= zone.Radius * zone.Radius;
    }

    /// <summary>Places of the top fighters, best first (survivors by damage taken, then fallen in reverse).</summary>
    /// <param name="survivors">survivors with the damage they took and their names.</param>
    /// <param name="fallen">fallen names, earliest first.</param>
    /// <returns>names by place, 1st first.</returns>
    public static IReadOnlyList<string> Places(IEnumerable<(string Name, int Taken, double HealthLeftPercent)> survivors, IEnumerable<string> fallen)
    {
        ArgumentNullException.ThrowIfNull(survivors);
        ArgumentNullException.ThrowIfNull(fallen);
        // More damage taken ranks higher, with ties broken by more health left. Reversing the
        // fallen puts the last to fall right after the survivors. Names are not deduplicated.
        return survivors.OrderByDescending(s => s.Taken).ThenByDescending(s => s.HealthLeftPercent).Select(s => s.Name)
               .Concat(fallen.Reverse()).ToList();
    }

    /// <summary>Ranking points for a place (winner alone).</summary>
    /// <param name="place">1-based place.</param>
    /// <param name="settings">points.</param>
    /// <returns>the points.</returns>
    public static int PointsOf(int place, Settings settings)
    {
        ArgumentNullException.ThrowIfNull(settings);
        // Only place 1 earns the winner points; any other value, including 0 or negatives, gets
        // PointsOthers.
        return place == 1 ? settings.PointsWinner : settings.PointsOthers;
    }

    /// <summary>A zone tick result.</summary>
    /// <param name="X">centre x.</param>
    /// <param name="Y">centre y.</param>
    /// <param name="Radius">radius.</param>
    public sealed record Zone(double X, double Y, double Radius);

    /// <summary>Royale shape.</summary>
    /// <param name="Minutes">match length.</param>
    /// <param name="GraceMinutes">safe minutes before the closing.</param>
    /// <param name="ShrinkMinutes">closing duration.</param>
    /// <param name="StartRadius">starting radius.</param>
    /// <param name="FinalRadius">ending radius.</param>
    /// <param name="FirstDamagePercent">zone damage percent at the start.</param>
    /// <param name="LastDamagePercent">zone damage percent at the end.</param>
    /// <param name="PointsWinner">winner Arena Points.</param>
    /// <param name="PointsOthers">others' Arena Points.</param>
    public sealed record Settings(int Minutes, int GraceMinutes, int ShrinkMinutes, int StartRadius, int FinalRadius, double FirstDamagePercent, double LastDamagePercent, int PointsWinner, int PointsOthers);
}
