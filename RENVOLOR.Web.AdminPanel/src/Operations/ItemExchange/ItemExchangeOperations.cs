/*
 * Exports the game's item table as a byte file for the client's item editor. It first requires a
 * default game configuration, then takes the game version from the stored update state or from a
 * matching client definition. Only after that does it load a configuration snapshot through a read
 * scope. If that snapshot changed while loading, it writes the file once more from a fresh load.
 * Items the file leaves out are logged as one warning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.AdminAuth;
using RENVOLOR.Web.AdminPanel.Auth;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Operations.ItemExchange;

/// <summary>
/// The configured item table rendered as the file of the client's item editor.
/// </summary>
public sealed class ItemExchangeOperations
{
    /// <summary>
    /// Creates every context this class opens and is handed to each read scope.
    /// </summary>
    private readonly IPersistenceContextProvider azf;
    private readonly IDataSource<GameConfiguration> azg;
    private readonly ILogger<ItemExchangeOperations> azh;

    /// <summary>
    /// Attempts at writing one snapshot.
    /// </summary>
    private const int MaximumWriteAttempts = 3;

    public ItemExchangeOperations(IPersistenceContextProvider persistence, IDataSource<GameConfiguration> configurations, ILogger<ItemExchangeOperations> logger)
    {
        azf = persistence;
        azg = configurations;
        azh = logger;
    }

    /// <summary>
    /// Writes the item file from one configuration snapshot; when the configuration changed
    /// while it was loaded, the file is written again from the stored configuration.
    /// </summary>
    [AdminOperation(AdminRole.Viewer)]
    [NotExposedToAgents("The file is for the client editor's update and holds every item at once. Agents read items with the configuration tools.")]
    public async ValueTask<byte[]> ExportAsync(CancellationToken cancellationToken)
    {
        using (var configurationContext = azf.CreateNewConfigurationContext())
        {
            // This check uses its own context, which is disposed before any loading, so a missing
            // configuration fails as Unavailable before the version lookup.
            if (await configurationContext.GetDefaultGameConfigurationIdAsync(cancellationToken).ConfigureAwait(false) == null)
            {
                throw new AdminOperationException("There is no game configuration yet.", AdminOperationErrorKind.Unavailable);
            }
        }

        var gameVersion = await GetGameVersionAsync(cancellationToken).ConfigureAwait(false);
        var read = new ConfigurationReadScope();

        try
        {
            await read.LoadAsync(azf, azg, cancellationToken).ConfigureAwait(false);

            var (bytes, leftOut) = WriteFile(read.Configuration, gameVersion, cancellationToken);

            // Only one reload happens: the second scope's flag is not checked, and its bytes
            // replace the first result.
            if (read.LoadedConfigurationChanged)
            {
                using var stored = new ConfigurationReadScope();
                await stored.LoadAsync(azf, azg, cancellationToken).ConfigureAwait(false);

                (bytes, leftOut) = WriteFile(stored.Configuration, gameVersion, cancellationToken);
            }

            LogLeftOutItems(leftOut);

            return bytes;
        }
        finally
        {
            // The first scope is disposed here on every path, including when loading or writing
            // throws.
            read.Dispose();
        }
    }

    private static (byte[] Bytes, IReadOnlyList<ItemDefinition> LeftOut) WriteFile(GameConfiguration configuration, string gameVersion, CancellationToken cancellationToken)
    {
        // With a limit of 3, attempts 1 and 2 run inside the loop and swallow
        // InvalidOperationException. The third call, after the loop, lets that exception reach the
        // caller.
        for (var attempt = 1; attempt < MaximumWriteAttempts; ++attempt)
        {
            cancellationToken.ThrowIfCancellationRequested();

            try
            {
                // Both calls read the same configuration, so a failure in either one repeats both.
                return (ItemExchangeExport.Write(configuration, gameVersion),
                    ItemExchangeExport.GetLeftOutItems(configuration));
            }
            catch (InvalidOperationException)
            {
                continue;
            }
        }

        cancellationToken.ThrowIfCancellationRequested();

        return (ItemExchangeExport.Write(configuration, gameVersion), ItemExchangeExport.GetLeftOutItems(configuration));
    }

    private void LogLeftOutItems(IReadOnlyList<ItemDefinition> leftOut)
    {
        // An empty list writes no warning.
        if (leftOut.Count == 0)
        {
            return;
        }

        azh.LogWarning(
            "The item exchange file leaves out {Count} item(s) outside of the client's groups (0 to {MaximumGroup}) and numbers (0 to {MaximumNumber}): {Items}",
            leftOut.Count, ItemExchangeExport.MaximumGroup, ItemExchangeExport.MaximumNumber,
            string.Join(", ", leftOut.Select(item => $"{item.Group}/{item.Number} {item.Name}")));
    }

    private async ValueTask<string> GetGameVersionAsync(CancellationToken cancellationToken)
    {
        using var context = azf.CreateNewContext();

        // The first stored state's key wins; a missing state or a null key falls through to the
        // client check.
        var state = (await context.GetAsync<ConfigurationUpdateState>(cancellationToken).ConfigureAwait(false))
            .FirstOrDefault();

        if (state?.InitializationKey is { } initializationKey)
        {
            return initializationKey;
        }

        // Matches when a client's season is 6 or 106 and its episode is 3. For example, season 106
        // with episode 3 matches, while season 6 with episode 2 does not; a null client never
        // matches.
        if ((await context.GetAsync<GameClientDefinition>(cancellationToken).ConfigureAwait(false))
            .Any(client => client?.Season is 6 or 106 && client.Episode == 3))
        {
            return ItemExchangeExport.ClientGameVersion;
        }

        throw new AdminOperationException("The game version of the configuration is unknown.", AdminOperationErrorKind.Unavailable);
    }
}
