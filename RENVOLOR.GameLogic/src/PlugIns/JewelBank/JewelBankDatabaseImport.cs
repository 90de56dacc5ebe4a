/*
 * Reads a filtered, sorted snapshot of the jewel bank store, fingerprints it with SHA-256, and
 * replays each positive balance and each pending withdrawal as an asset operation on a player
 * context. Login names are resolved to account ids once per run through a local cache. Every
 * operation goes through ApplyAsync, which looks for an existing operation first and, in a dry
 * run, only records what it would write. All outcomes, plus per-jewel totals of what was read, end
 * up in the returned JewelBankImportReport.
 */
using System.Security.Cryptography;
using System.Text;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlugIns.JewelBank;

/// <summary>
/// Bridge from the legacy jewel bank store into the durable database.
/// Every balance/withdrawal is imported through a deterministic OperationId, so the
/// bridge is safe to rerun.
/// </summary>
public static class JewelBankDatabaseImport
{
    public const string BalanceKind = "jewel-import-balance";

    /// <summary>
    /// When loginName is set, only that login is read; accountId is used only together with
    /// loginName, and then it replaces the database lookup. Balances are applied before pending
    /// withdrawals, each in the order fixed inside the read.
    /// </summary>
    public static async ValueTask<JewelBankImportReport> RunAsync(
        IPersistenceContextProvider provider,
        GameConfiguration configuration,
        JewelBankStore store,
        bool dryRun,
        string? loginName = null,
        Guid? accountId = null)
    {
        // Filtering, sorting and checksumming happen in one store read, so the checksum describes
        // exactly the rows that are then imported.
        var (balances, pending, checksum) = store.Read(data =>
        {
            // Only jewels with a positive amount are kept, and logins and keys are sorted
            // case-insensitively so that equal data gives equal canonical text.
            var balances = data.Accounts
                .Where(a => loginName is null || string.Equals(a.Key, loginName, StringComparison.OrdinalIgnoreCase))
                .OrderBy(a => a.Key, StringComparer.OrdinalIgnoreCase)
                .Select(a => (Login: a.Key, Items: a.Value
                    .Where(b => b.Value > 0)
                    .OrderBy(b => b.Key, StringComparer.OrdinalIgnoreCase)
                    .ToList()))
                .ToList();
            var pending = data.PendingWithdrawals
                .Where(p => p.Quantity > 0 && (loginName is null || string.Equals(p.LoginName, loginName, StringComparison.OrdinalIgnoreCase)))
                .OrderBy(p => p.Id, StringComparer.Ordinal)
                .Select(p => (p.Id, p.LoginName, p.JewelKey, p.Quantity))
                .ToList();

            // The canonical text has one line per login, such as "bob|Bless:3,Soul:2" for login
            // "Bob", then one line per pending entry, such as "pending|a1b2|bob|Soul:4".
            var canonical = new StringBuilder();
            foreach (var (login, items) in balances)
                canonical.Append(login.ToLowerInvariant()).Append('|')
                    .AppendJoin(',', items.Select(b => $"{b.Key}:{b.Value}")).Append('\n');
            foreach (var (id, login, key, quantity) in pending)
                canonical.Append("pending|").Append(id).Append('|').Append(login.ToLowerInvariant()).Append('|')
                    .Append(key).Append(':').Append(quantity).Append('\n');
            return (balances, pending, Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(canonical.ToString()))));
        });

        var report = new JewelBankImportReport { DryRun = dryRun, InputChecksum = checksum };
        using var context = provider.CreateNewPlayerContext(configuration);
        // Null results are cached too, so an unknown login is looked up and reported once, however
        // many rows it has.
        var accountIds = new Dictionary<string, Guid?>(StringComparer.OrdinalIgnoreCase);
        if (loginName is not null && accountId is { } imported)
            accountIds[loginName] = imported;
        async Task<Guid?> accountAsync(string login)
        {
            if (!accountIds.TryGetValue(login, out var id))
            {
                id = await context.GetAccountIdByLoginNameAsync(login).ConfigureAwait(false);
                accountIds[login] = id;
                if (id is null) report.UnknownAccounts.Add(login);
            }
            return id;
        }

        foreach (var (login, items) in balances)
        {
            // Rows of unknown accounts are skipped and are left out of JsonTotals and JsonPending.
            if (await accountAsync(login).ConfigureAwait(false) is not { } id) continue;
            foreach (var (key, quantity) in items)
            {
                report.JsonTotals[key] = report.JsonTotals.GetValueOrDefault(key) + quantity;
                // The quantity is part of the hashed payload. A rerun after the stored amount
                // changed gets the same OperationId but a different hash, so it lands in
                // Conflicts.
                var payload = $"import-balance|{key}:{quantity}";
                await ApplyAsync(context, new AssetOperationRequest(
                    OperationId(id, "balance", key), id, BalanceKind, JewelBankPlugIn.PayloadHash(payload),
                    "import", payload,
                    new[] { new JewelBankDelta(key, quantity, int.MaxValue) }), report, dryRun,
                    $"{login} {key} {quantity}").ConfigureAwait(false);
            }
        }
        foreach (var (pendingId, login, key, quantity) in pending)
        {
            if (await accountAsync(login).ConfigureAwait(false) is not { } id) continue;
            report.JsonPending[key] = report.JsonPending.GetValueOrDefault(key) + quantity;
            var payload = $"import-pending|{pendingId}|{key}:{quantity}";
            // Pending entries carry no balance delta; the jewel key and quantity are passed as
            // separate arguments instead.
            await ApplyAsync(context, new AssetOperationRequest(
                OperationId(id, "pending", pendingId), id, "jewel-web-withdraw", JewelBankPlugIn.PayloadHash(payload),
                "import", payload, Array.Empty<JewelBankDelta>(), key, quantity), report, dryRun,
                $"{login} pending {pendingId} {key} {quantity}").ConfigureAwait(false);
        }
        return report;
    }

    /// <summary>
    /// The id is the first 16 of the 32 SHA-256 bytes over a fixed prefix, the account id, the kind
    /// and the lowercased key. Equal inputs give the same id, so "Soul" and "soul" map to one id.
    /// </summary>
    internal static Guid OperationId(Guid accountId, string what, string key)
    {
        var bytes = SHA256.HashData(Encoding.UTF8.GetBytes($"renvolor-jewel-import|{accountId:N}|{what}|{key.ToLowerInvariant()}"));
        return new Guid(bytes.AsSpan(0, 16));
    }

    /// <summary>
    /// An existing operation with the same payload hash counts as already imported; one with
    /// another hash is a conflict. Neither case writes anything. A dry run still does this lookup,
    /// so it reports only rows that are new.
    /// </summary>
    private static async ValueTask ApplyAsync(IPlayerContext context, AssetOperationRequest request,
        JewelBankImportReport report, bool dryRun, string line)
    {
        var existing = await context.GetAssetOperationAsync(request.OperationId).ConfigureAwait(false);
        if (existing is not null)
        {
            if (existing.PayloadHash == request.PayloadHash) report.AlreadyImported++;
            else report.Conflicts.Add(line);
            return;
        }
        if (dryRun)
        {
            report.WouldImport.Add(line);
            return;
        }
        var status = await context.SaveChangesWithAssetOperationAsync(request).ConfigureAwait(false);
        switch (status)
        {
            case AssetCommitStatus.Committed: report.Imported.Add(line); break;
            // The save can still find the operation committed after the lookup above returned
            // none; this counts the same as a prior import.
            case AssetCommitStatus.AlreadyCommitted: report.AlreadyImported++; break;
            default: report.Conflicts.Add($"{line} ({status})"); break;
        }
    }
}

/// <summary>
/// Result of one import run. The string lists hold lines giving login, jewel key and quantity;
/// pending lines also name the pending id.
/// </summary>
public sealed class JewelBankImportReport
{
    public bool DryRun { get; set; }
    public int AlreadyImported { get; set; }
    public string InputChecksum { get; set; } = string.Empty;
    /// <summary>
    /// Sum per jewel key of what was read for known accounts. A row is counted whether it was
    /// imported, already present or conflicting.
    /// </summary>
    public Dictionary<string, long> JsonTotals { get; } = new(StringComparer.OrdinalIgnoreCase);
    public Dictionary<string, long> JsonPending { get; } = new(StringComparer.OrdinalIgnoreCase);
    public List<string> Imported { get; } = new();
    public List<string> WouldImport { get; } = new();
    public List<string> Conflicts { get; } = new();
    public List<string> UnknownAccounts { get; } = new();
}
