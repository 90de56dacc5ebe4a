/*
 * Serves the admin economy dashboard in two ways: it reads stored daily capital snapshots, and it
 * records a new snapshot on demand. Both public methods await the Administrator role check before
 * opening the economy store. A capture loads accounts page by page through one player context,
 * collects rows from any external asset providers, and can also sum bank jewel pieces. It then
 * resolves the operator time zone from host settings and passes all of this, with the current UTC
 * time, to the store. The store is opened anew on each call from a file name, so the class keeps
 * no state beyond its injected services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENVOLOR.GameLogic.PlugIns.Economy;
using RENVOLOR.GameLogic.PlugIns.JewelBank;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.AdminAuth;
namespace RENVOLOR.Web.AdminPanel.Operations;
/// <summary>Economy dashboard operations (history load and manual capture).</summary>
public sealed class EconomyDashboardOperations
{
    private readonly IPersistenceContextProvider persistenceProvider;
    private readonly IDataSource<RENVOLOR.DataModel.Configuration.GameConfiguration> configurationSource;
    private readonly AdminOperationExecutor operationExecutor;
    private readonly TimeProvider clock;
    /// <summary>
    /// Null when no providers were supplied; a capture then records no external rows.
    /// </summary>
    private readonly System.Collections.Generic.IEnumerable<RENVOLOR.GameLogic.PlugIns.Economy.IEconomyExternalAssetProvider>? externalAssetProviders;
    /// <summary>Initializes a new instance of the <see cref="EconomyDashboardOperations"/> class.</summary>
    /// <param name="persistence">Persistence provider.</param>
    /// <param name="configurations">Game configuration data source.</param>
    /// <param name="executor">Operation executor.</param>
    /// <param name="timeProvider">Clock abstraction.</param>
    /// <param name="externalProviders">Optional per-account external asset contributors (jewel vendor mechanisms, etc.).</param>
    public EconomyDashboardOperations(IPersistenceContextProvider persistence, IDataSource<RENVOLOR.DataModel.Configuration.GameConfiguration> configurations, AdminOperationExecutor executor, TimeProvider timeProvider, System.Collections.Generic.IEnumerable<RENVOLOR.GameLogic.PlugIns.Economy.IEconomyExternalAssetProvider>? externalProviders = null)
    {
        persistenceProvider = persistence;
        configurationSource = configurations;
        operationExecutor = executor;
        clock = timeProvider;
        externalAssetProviders = externalProviders;
    }
    /// <summary>Loads retained history snapshots from the economy store.</summary>
    /// <param name="fileName">Economy store file name.</param>
    /// <param name="maxDays">Maximum recent days to load.</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    /// <returns>Chronological snapshot rows.</returns>
    [NotExposedToAgents("Admin panel economy dashboard UI only.")]
    public async System.Threading.Tasks.ValueTask<System.Collections.Generic.IReadOnlyList<EconomyDailySnapshot>> LoadHistoryAsync(string fileName, int maxDays, System.Threading.CancellationToken cancellationToken)
    {
        // The returned value of the role check is discarded; only the awaited check itself matters
        // before the store file is opened.
        _ = await operationExecutor.RequireAsync(AdminRoles.Administrator, cancellationToken).ConfigureAwait(false);
        var store = EconomyStore.Open(fileName);
        return store.LoadSnapshots(maxDays);
    }
    /// <summary>Captures a capital snapshot immediately (on-demand or manual capture button).</summary>
    /// <param name="config">Loaded economy configuration.</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    /// <param name="jewelBank">Loaded jewel bank configuration, or <see langword="null"/> when the plug-in is disabled (the bank-jewel breakdown is then zero).</param>
    /// <returns>The recorded snapshot.</returns>
    [NotExposedToAgents("Admin panel economy dashboard UI only.")]
    public async System.Threading.Tasks.ValueTask<EconomyDailySnapshot> CaptureNowAsync(EconomyConfiguration config, System.Threading.CancellationToken cancellationToken, RENVOLOR.GameLogic.PlugIns.JewelBank.JewelBankConfiguration? jewelBank = null)
    {
        // The null check runs before the role check, so a null config fails for every caller, with
        // or without the role.
        System.ArgumentNullException.ThrowIfNull(config);
        _ = await operationExecutor.RequireAsync(AdminRoles.Administrator, cancellationToken).ConfigureAwait(false);
        // The same owner both creates the player context and is recorded in the snapshot.
        var owner = await configurationSource.GetOwnerAsync(default, cancellationToken).ConfigureAwait(false);
        // The context lives until the method returns, so the account load and the bank jewel sum
        // both read through it.
        using var ctx = persistenceProvider.CreateNewPlayerContext(owner);
        var accounts = await LoadAllAccountsAsync(ctx, cancellationToken).ConfigureAwait(false);
        var externalTotals = new List<RENVOLOR.GameLogic.PlugIns.Economy.EconomyAccountTotals>();
        if (externalAssetProviders != null)
        {
            // Providers are awaited one at a time, and their rows are appended in enumeration
            // order.
            foreach (var provider in externalAssetProviders)
            {
                var rows = await provider.GetExternalAssetsAsync(cancellationToken).ConfigureAwait(false);
                externalTotals.AddRange(rows);
            }
        }

        // With no jewel bank configuration the sum query is skipped and null is passed on, not
        // zero.
        long? bankJewels = jewelBank is null
            ? null
            : await EconomyJewelActivity.SumBankPiecesAsync(ctx, accounts).ConfigureAwait(false);
        // TryLoad may give null, and the null-conditional access then passes a null time zone id
        // to ResolveTimeZone.
        var hostSettings = RENVOLOR.Interfaces.HostSettingsStore.TryLoad(
            RENVOLOR.Interfaces.HostSettingsStore.ResolveDefaultPath(System.AppContext.BaseDirectory));
        var operatorZone = RENVOLOR.Interfaces.HostSettings.ResolveTimeZone(hostSettings?.TimeZoneId);
        var store = EconomyStore.Open(config.FileName);
        return store.CaptureSnapshot(
            accounts,
            externalTotals,
            config,
            clock.GetUtcNow().UtcDateTime,
            owner,
            jewelBank,
            bankJewels,
            operatorZone);
    }
    /// <summary>
    /// Walks accounts in pages of 500 ordered by login name, then reloads each one by login name to
    /// get the full entity. Accounts whose reload returns null are left out. For example, 1,200
    /// accounts give pages of 500, 500 and 200, and the short third page ends the loop.
    /// </summary>
    private static async System.Threading.Tasks.ValueTask<System.Collections.Generic.List<RENVOLOR.DataModel.Entities.Account>> LoadAllAccountsAsync(IPlayerContext context, System.Threading.CancellationToken cancellationToken)
    {
        var result = new List<RENVOLOR.DataModel.Entities.Account>();
        var skip = 0;
        while (true)
        {
            var page = (await context.GetAccountsOrderedByLoginNameAsync(skip, 500, cancellationToken).ConfigureAwait(false)).ToList();
            // An empty page ends the loop when the count is an exact multiple of 500: with 1,000
            // accounts the third query returns nothing.
            if (page.Count == 0)
            {
                break;
            }

            foreach (var row in page)
            {
                var account = await context.GetAccountByLoginNameAsync(row.LoginName, cancellationToken).ConfigureAwait(false);
                if (account is not null)
                {
                    result.Add(account);
                }
            }

            if (page.Count < 500)
            {
                break;
            }

            // Skip advances by the rows just read, which is always 500 here, because a short page
            // has already ended the loop.
            skip += page.Count;
        }

        return result;
    }
}
