/*
 * Lists scheduled periodic tasks that start within a time window. Each active IPeriodicTaskPlugIn
 * that also implements IScheduledPlugIn is asked for its next start. Tasks with no next start, or
 * starting more than timeSpan after utcNow, are dropped, and the rest are sorted ascending with a
 * localized name. With a one-hour window, a start 30 minutes ahead is kept and one two hours ahead
 * is dropped. A start already before utcNow gives a negative difference, so it is kept too.
 */
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using System.Resources;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.PeriodicTasks;

/// <summary>Read-only view over the registered <see cref="IScheduledPlugIn"/> tasks: localized name plus next start,
/// soonest first.</summary>
public static class UpcomingEvents {
    /// <summary>Returns events whose next start lies no more than <paramref name="timeSpan"/> after <paramref name="utcNow"/>, soonest first.</summary>
    public static IReadOnlyList<(string Name, DateTime StartUtc)> Get(PlugInManager plugInManager, DateTime utcNow, TimeZoneInfo serverTimeZone,
            TimeSpan timeSpan, System.Globalization.CultureInfo culture) =>
        [.. plugInManager.GetActivePlugInsOf<IPeriodicTaskPlugIn>().OfType<IScheduledPlugIn>()
            .Select(plugIn => (Name: GetName(plugIn.GetType(), culture), NextStartUtc: plugIn.GetNextStartUtc(utcNow, serverTimeZone)))
            .Where(e => e.NextStartUtc is { } start && start - utcNow <= timeSpan)
            .Select(e => (e.Name, StartUtc: e.NextStartUtc!.Value))
            .OrderBy(e => e.StartUtc)];

    /// <summary>
    /// Treats the Display attribute's Name as a resource key, looked up for the given culture
    /// through a public static ResourceManager property on its ResourceType.
    /// </summary>
    private static string GetName(Type plugInType, System.Globalization.CultureInfo culture) {
        DisplayAttribute? display = plugInType.GetCustomAttribute<DisplayAttribute>();
        string? key = display?.Name;
        if (key is not null
            && display!.ResourceType?.GetProperty("ResourceManager",
                    System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)?.GetValue(null) is ResourceManager resourceManager
            && resourceManager.GetString(key, culture) is { } localized)
            return localized;
        // Falls back to the attribute's own GetName result, and to the plug-in type's name when no
        // Display attribute exists.
        return display?.GetName() ?? plugInType.Name;
    }
}
