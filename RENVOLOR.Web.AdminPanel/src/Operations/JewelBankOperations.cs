/*
 * Lets administrators list recent Jewel Bank receipts and preview or run a Jewel Bank import. Each
 * method first requires the Administrator role and then loads the game configuration through
 * GetOwnerAsync. Listing queries recent asset operations filtered to the kinds in JewelBankKinds.
 * Both import methods open a JewelBankStore from the given file name and pass it to
 * JewelBankDatabaseImport.RunAsync: the preview passes true and the real run passes false. Only
 * the real run goes through the executor's ExecuteAsync under "jewelbank.import".
 */
using RENVOLOR.GameLogic.PlugIns.JewelBank;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.AdminAuth;
namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>Administrator-only Jewel Bank receipt listing and import.</summary>
public sealed class JewelBankOperations
{
    private readonly IPersistenceContextProvider _persistence;
    private readonly IDataSource<RENVOLOR.DataModel.Configuration.GameConfiguration> _configurations;
    private readonly AdminOperationExecutor _executor;
    /// <summary>
    /// Optional; when null, RunImportAsync skips the AdminChangeExecution check before executing.
    /// </summary>
    private readonly AdminWriteSettings? _writeSettings;
    /// <summary>Initializes Jewel Bank operations.</summary>
    public JewelBankOperations(IPersistenceContextProvider persistence,
        IDataSource<RENVOLOR.DataModel.Configuration.GameConfiguration> configurations,
        AdminOperationExecutor executor, AdminWriteSettings? writeSettings = null)
    {
        (_persistence, _configurations, _executor, _writeSettings) = (persistence, configurations, executor, writeSettings);
    }

    [NotExposedToAgents("Admin panel Jewel Bank receipts UI only.")]
    /// <summary>Lists recent Jewel Bank operations.</summary>
    public async ValueTask<IReadOnlyList<AssetOperationSummary>> LoadReceiptsAsync(int maximumCount = 100, CancellationToken cancellationToken = default)
    {
        // The role check comes before any configuration or database access.
        await _executor.RequireAsync(AdminRoles.Administrator, cancellationToken).ConfigureAwait(false);
        var configuration = await _configurations.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
        // The context is disposed when the method returns, after the awaited query completes.
        using var context = _persistence.CreateNewPlayerContext(configuration);
        // maximumCount is passed through unchanged; results are limited to the operation kinds in
        // JewelBankKinds.
        return await context.GetRecentAssetOperationsAsync(maximumCount, JewelBankKinds, cancellationToken).ConfigureAwait(false);
    }

    [NotExposedToAgents("Admin panel Jewel Bank import dry-run UI only.")]
    /// <summary>Scans the referenced export as a dry run.</summary>
    public async ValueTask<JewelBankImportReport> PreviewImportAsync(string fileName,
        CancellationToken cancellationToken = default)
    {
        await _executor.RequireAsync(AdminRoles.Administrator, cancellationToken).ConfigureAwait(false);
        var configuration = await _configurations.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
        // The true flag is the only difference from the import call in RunImportAsync.
        return await JewelBankDatabaseImport.RunAsync(_persistence, configuration, JewelBankStore.Open(fileName), true).ConfigureAwait(false);
    }

    [NotExposedToAgents("Admin panel Jewel Bank import UI only.")]
    /// <summary>Confirms and runs the balance-adjusting import.</summary>
    public async ValueTask<JewelBankImportReport> RunImportAsync(string fileName,
        CancellationToken cancellationToken = default)
    {
        if (_writeSettings is not null)
        {
            await AdminChangeExecution.RequireAsync(_executor, _writeSettings, AdminRoles.Administrator, cancellationToken).ConfigureAwait(false);
        }

        // The request object holds only the file name.
        return await _executor.ExecuteAsync(AdminRoles.Administrator, "jewelbank.import", new { fileName }, async _ =>
        {
            // The configuration is loaded inside the delegate, so it happens only once the
            // executor runs it. The delegate ignores its own argument and uses the outer token.
            var configuration = await _configurations.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
            return await JewelBankDatabaseImport.RunAsync(_persistence, configuration, JewelBankStore.Open(fileName), false).ConfigureAwait(false);
        }, cancellationToken).ConfigureAwait(false);
    }
    /// <summary>
    /// Operation kinds treated as Jewel Bank receipts when listing.
    /// </summary>
    private static readonly string[] JewelBankKinds = ["jewel-deposit", "jewel-withdraw", "jewel-web-withdraw", "jewel-delivery", "jewel-import-balance"];
}
