using Microsoft.Extensions.Logging;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Finds the <see cref="IConfigurationUpdatePlugIn"/>s which the configuration of the database didn't get yet, and applies them.
/// </summary>
public class DataUpdateService
{
    private readonly IPersistenceContextProvider _contextProvider;
    private readonly PlugInManager _plugInManager;
    private readonly ILogger<DataUpdateService> _logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="DataUpdateService"/> class.
    /// </summary>
    /// <param name="contextProvider">The persistence context provider.</param>
    /// <param name="plugInManager">The plug-in manager which holds the update plug-ins.</param>
    /// <param name="logger">The logger.</param>
    public DataUpdateService(IPersistenceContextProvider contextProvider, PlugInManager plugInManager, ILogger<DataUpdateService> logger)
    {
        this._contextProvider = contextProvider;
        this._plugInManager = plugInManager;
        this._logger = logger;
    }

    /// <summary>
    /// Determines the updates of the data initialization of the database which aren't installed in their current version.
    /// </summary>
    /// <returns>The available updates, oldest first; none, if the database wasn't initialized.</returns>
    public async ValueTask<IReadOnlyList<IConfigurationUpdatePlugIn>> DetermineAvailableUpdatesAsync()
    {
        using var context = this._contextProvider.CreateNewConfigurationContext();
        var initializationKey = (await context.GetAsync<ConfigurationUpdateState>().ConfigureAwait(false)).FirstOrDefault()?.InitializationKey;
        if (initializationKey is null)
        {
            return [];
        }

        var installed = await GetInstalledVersionsAsync(context).ConfigureAwait(false);
        return this._plugInManager.GetActivePlugInsOf<IConfigurationUpdatePlugIn>()
            .Where(update => update.DataInitializationKey == initializationKey)
            .Where(update => !installed.TryGetValue(update.Key, out var version) || version < update.Version)
            .OrderBy(update => update.CreatedAt)
            .ToList();
    }

    /// <summary>
    /// Applies the updates, each after the ones it depends on, to the game configuration of the database and saves it.
    /// An update whose dependencies are neither installed nor among the given updates is left out.
    /// </summary>
    /// <param name="updates">The updates to apply.</param>
    /// <returns>The applied updates.</returns>
    public async ValueTask<IReadOnlyList<IConfigurationUpdatePlugIn>> ApplyUpdatesAsync(IEnumerable<IConfigurationUpdatePlugIn> updates)
    {
        using var context = this._contextProvider.CreateNewConfigurationContext();
        var gameConfiguration = (await context.GetAsync<GameConfiguration>().ConfigureAwait(false)).FirstOrDefault()
                                ?? throw new InvalidOperationException("The database holds no game configuration.");
        var installed = await GetInstalledVersionsAsync(context).ConfigureAwait(false);
        var applied = new List<IConfigurationUpdatePlugIn>();
        foreach (var update in OrderByDependencies(updates.ToList(), installed))
        {
            this._logger.LogInformation("Applying configuration update {Name} (version {Version}).", update.Name, update.Version);
            await update.ApplyUpdateAsync(context, gameConfiguration).ConfigureAwait(false);
            applied.Add(update);
        }

        await context.SaveChangesAsync().ConfigureAwait(false);
        return applied;
    }

    /// <summary>
    /// Orders the updates so that each comes after the updates of the list it depends on. An update is left out when one of its
    /// dependencies is neither in the list (in the required version) nor installed in the required version, or is left out itself.
    /// </summary>
    /// <param name="updates">The updates.</param>
    /// <param name="installedVersions">The installed version of each installed update, by its key.</param>
    /// <returns>The updates in the order in which they can be applied.</returns>
    /// <exception cref="CircularUpdateDependencyException">The updates depend on each other in a cycle.</exception>
    public static IEnumerable<IConfigurationUpdatePlugIn> OrderByDependencies(
        IReadOnlyCollection<IConfigurationUpdatePlugIn> updates,
        IReadOnlyDictionary<Guid, int> installedVersions)
    {
        var byKey = updates.GroupBy(update => update.Key).ToDictionary(group => group.Key, group => group.MaxBy(update => update.Version)!);
        var result = new List<IConfigurationUpdatePlugIn>();
        var done = new Dictionary<Guid, bool>();
        var visiting = new HashSet<Guid>();

        bool Visit(IConfigurationUpdatePlugIn update)
        {
            if (done.TryGetValue(update.Key, out var canApply))
            {
                return canApply;
            }

            if (!visiting.Add(update.Key))
            {
                throw new CircularUpdateDependencyException(update);
            }

            canApply = true;
            foreach (var dependency in update.DependsOn)
            {
                if (byKey.TryGetValue(dependency.Key, out var other) && other.Version >= (dependency.MinVersion ?? 0))
                {
                    canApply &= Visit(other);
                }
                else
                {
                    canApply &= installedVersions.TryGetValue(dependency.Key, out var version) && version >= (dependency.MinVersion ?? 0);
                }
            }

            visiting.Remove(update.Key);
            done[update.Key] = canApply;
            if (canApply)
            {
                result.Add(update);
            }

            return canApply;
        }

        foreach (var update in byKey.Values)
        {
            Visit(update);
        }

        return result;
    }

    private static async ValueTask<Dictionary<Guid, int>> GetInstalledVersionsAsync(IContext context)
    {
        return (await context.GetAsync<ConfigurationUpdate>().ConfigureAwait(false))
            .GroupBy(update => update.Key)
            .ToDictionary(group => group.Key, group => group.Max(update => update.Version));
    }
}
