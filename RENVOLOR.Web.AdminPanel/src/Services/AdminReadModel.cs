/*
 * Projects three services into what the operations UI reads: player-count samples, a configuration
 * search over a cached index, and the number of available data updates. Searching first awaits
 * loading of the index, then filters its entries.
 */
using RENVOLOR.Persistence.Initialization.Updates;
using RENVOLOR.Web.AdminPanel.Operations;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>Read model of the admin panel for the operations UI.</summary>
public sealed class AdminReadModel(ConfigurationSearchIndexCache search, OnlinePlayerHistory history, DataUpdateService updates) : IAdminReadModel {
    /// <summary>
    /// Each read of this property builds a fresh array from the history's current samples.
    /// </summary>
    public IReadOnlyList<PlayerCountSample> PlayerHistory => history.GetSamples().Select(s => new PlayerCountSample(s.Timestamp, s.PlayerCount)).ToArray();

    public async ValueTask<IReadOnlyList<ConfigurationSearchHit>> SearchConfigurationAsync(string text, CancellationToken cancellationToken) {
        await search.EnsureLoadedAsync(cancellationToken).ConfigureAwait(false);
        // A null separator array splits on whitespace, so "mail  server" yields two terms; empty
        // text yields none, and every non-plugin entry then matches.
        string[] terms = text.Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries);
        return search.Entries
            .Where(e => !e.Url.StartsWith("/plugins", StringComparison.OrdinalIgnoreCase)
                && terms.All(term => e.NormalizedHaystack.Contains(term, StringComparison.OrdinalIgnoreCase)))
            .OrderBy(e => e.Caption, StringComparer.OrdinalIgnoreCase)
            .ThenBy(e => e.Url, StringComparer.Ordinal)
            .Select(e => new ConfigurationSearchHit(e.Caption, e.Path, e.Url))
            .ToArray();
    }

    public async ValueTask<int> GetPendingUpdatesAsync(CancellationToken cancellationToken) {
        // Cancellation is checked only here, because the update lookup takes no token.
        cancellationToken.ThrowIfCancellationRequested();
        return (await updates.DetermineAvailableUpdatesAsync().ConfigureAwait(false)).Count;
    }
}
