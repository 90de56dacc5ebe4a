using System.Text.Json;

namespace RENVOLOR.GameLogic.PlugIns.Escrow;

/// <summary>
/// Keeps the escrow state (contracts, owed deliveries, fee ledger, reputations, trade credit) in a
/// section of the shared state file. Each read and each read-change-write runs under the lock of
/// that file, so concurrent engines over the same file never lose each other's changes.
/// </summary>
public sealed class EscrowStore
{
    private const string SectionKey = "escrow";

    private static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = false };

    private readonly RenvolorStateStore _store;

    private EscrowStore(RenvolorStateStore store) => _store = store;

    /// <summary>Opens the file the configuration names (no file: the shared state file).</summary>
    public static EscrowStore Open(string? filePath)
        => new(RenvolorStateStore.Open(string.IsNullOrWhiteSpace(filePath) ? RenvolorStateStore.StateFileName : filePath)!);

    /// <summary>Runs <paramref name="reader"/> over the current state.</summary>
    public TResult Read<TResult>(Func<EscrowStoreData, TResult> reader)
    {
        lock (_store.SyncRoot)
        {
            return reader(this.Load());
        }
    }

    /// <summary>Runs <paramref name="mutator"/> over the current state and writes it back when it reports a change.</summary>
    public TResult Mutate<TResult>(Func<EscrowStoreData, (bool Changed, TResult Result)> mutator)
    {
        lock (_store.SyncRoot)
        {
            var data = this.Load();
            var (changed, result) = mutator(data);
            if (changed)
            {
                _store.WriteSection(SectionKey, data, JsonOptions);
            }

            return result;
        }
    }

    private EscrowStoreData Load()
    {
        var data = _store.ReadSection<EscrowStoreData>(SectionKey, JsonOptions) ?? new EscrowStoreData();

        // Logins are matched ignoring case everywhere in escrow; the comparer is not serialized.
        data.Reputations = new(data.Reputations, StringComparer.OrdinalIgnoreCase);
        data.TradeCreditAccounts = new(data.TradeCreditAccounts, StringComparer.OrdinalIgnoreCase);
        return data;
    }
}
