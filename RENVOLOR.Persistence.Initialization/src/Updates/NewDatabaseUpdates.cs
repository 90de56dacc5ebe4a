using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Prepares the configuration updates of a newly created database. The updates that don't run on a
/// new database are registered as installed. The others are applied, except the optional ones and
/// the ones depending on those.
/// </summary>
internal static class NewDatabaseUpdates
{
    /// <summary>Registers the updates a newly created database doesn't run as installed and applies the others it needs.</summary>
    public static async ValueTask InstallAsync(
        IContext context,
        GameConfiguration gameConfiguration,
        IEnumerable<IConfigurationUpdatePlugIn> updates)
    {
        // Materialized once, because the list is filtered three times below.
        var plugIns = updates.ToList();
        var pending = DeterminePending(plugIns);
        // These are never run here; they are only recorded as installed, stamped with the current
        // UTC time.
        var installedUpdates = plugIns.Where(update => !update.RunsOnNewDatabase).ToList();

        foreach (var update in installedUpdates)
        {
            var installed = context.CreateNew<ConfigurationUpdate>();
            installed.Key = update.Key;
            installed.Version = update.Version;
            installed.Name = update.Name;
            installed.Description = update.Description;
            installed.CreatedAt = update.CreatedAt;
            installed.UpdatedAt = update.UpdatedAt;
            installed.InstalledAt = DateTime.UtcNow;
        }

        // If several installed updates share a key, only the highest version of that key is passed
        // on.
        var versionsByKey = installedUpdates
            .GroupBy(update => update.Key)
            .ToDictionary(group => group.Key, group => group.Max(update => update.Version));

        // Pending updates are neither applied nor recorded, so they stay open for a later
        // installation.
        var toApply = plugIns
            .Where(update => update.RunsOnNewDatabase && !pending.Contains(update.Key))
            .ToList();

        foreach (var update in DataUpdateService.OrderByDependencies(toApply, versionsByKey))
            await update.ApplyUpdateAsync(context, gameConfiguration).ConfigureAwait(false);
    }

    /// <summary>
    /// The updates to leave pending on a newly created database: the optional ones, plus the ones
    /// depending on those (directly or through other updates).
    /// </summary>
    private static HashSet<Guid> DeterminePending(IReadOnlyList<IConfigurationUpdatePlugIn> updates)
    {
        var pending = updates
            .Where(update => update.RunsOnNewDatabase && !update.IsMandatory)
            .Select(update => update.Key)
            .ToHashSet();

        bool marked;
        // Repeats until a pass adds nothing, so chains are caught in any list order. If C depends
        // on B, B depends on an optional A, and C comes first, pass one marks B and pass two marks
        // C. Every extra pass adds a key, so the loop ends.
        do
        {
            marked = false;
            foreach (var update in updates.Where(update => update.RunsOnNewDatabase && !pending.Contains(update.Key)))
            {
                if (update.DependsOn.Any(dependency => pending.Contains(dependency.Key)))
                {
                    pending.Add(update.Key);
                    marked = true;
                }
            }
        } while (marked);

        return pending;
    }
}
