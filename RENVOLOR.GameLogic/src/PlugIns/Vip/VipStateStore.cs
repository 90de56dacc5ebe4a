using System.Collections.Concurrent;
using System.Text.Json;

namespace RENVOLOR.GameLogic.PlugIns.Vip;

/// <summary>
/// The host's VIP projection (memberships, owned grants, wallet intents, payments, refusals,
/// removals, daily claims and the audit), kept in a section of the state file. The account's coin
/// rows stay the durable proof; this store only mirrors them. One instance per file, so every
/// wallet of the host shares the same <see cref="Data"/> and <see cref="SyncRoot"/>.
/// </summary>
public sealed class VipStateStore
{
    private const string SectionKey = "vip";

    /// <summary>The audit keeps this many newest entries.</summary>
    private const int MaxAuditEntries = 1000;

    private static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = false };

    private static readonly ConcurrentDictionary<string, VipStateStore> Shared = new(StringComparer.Ordinal);

    private readonly RenvolorStateStore _store;

    private VipStateStore(RenvolorStateStore store)
    {
        _store = store;
        this.Data = _store.ReadSection<VipStateData>(SectionKey, JsonOptions) ?? new VipStateData();
    }

    /// <summary>Gets the state; read and change it only under <see cref="SyncRoot"/>.</summary>
    public VipStateData Data { get; }

    /// <summary>Gets the lock that guards <see cref="Data"/>.</summary>
    public object SyncRoot { get; } = new();

    /// <summary>Opens the store of the host's state file in the save folder.</summary>
    public static VipStateStore OpenHost()
        => Open(Path.Combine(RenvolorSaveFolder.Default.Directory, RenvolorStateStore.StateFileName));

    /// <summary>Opens the store of the given state file; each file has one instance.</summary>
    public static VipStateStore Open(string filePath)
    {
        var store = RenvolorStateStore.Open(filePath) ?? throw new ArgumentException("A VIP state file is required.", nameof(filePath));
        return Shared.GetOrAdd(store.FilePath, _ => new VipStateStore(store));
    }

    /// <summary>
    /// Gets the ids of the accounts with a wallet intent whose membership still runs at the given time, ordered by login name.
    /// </summary>
    /// <param name="nowUtc">The time.</param>
    /// <returns>The account ids, each once.</returns>
    public IReadOnlyList<Guid> KnownAccountIds(DateTime nowUtc)
    {
        lock (this.SyncRoot)
        {
            return this.Data.WalletIntents.Values
                .Where(intent => intent.Membership.UntilUtc > nowUtc)
                .OrderBy(intent => intent.Plan.LoginName, StringComparer.OrdinalIgnoreCase)
                .Select(intent => intent.AccountId)
                .Distinct()
                .ToList();
        }
    }

    /// <summary>Writes <see cref="Data"/> to the state file.</summary>
    public void Save()
    {
        lock (this.SyncRoot)
        {
            if (this.Data.Audit.Count > MaxAuditEntries)
            {
                this.Data.Audit.RemoveRange(0, this.Data.Audit.Count - MaxAuditEntries);
            }

            _store.WriteSection(SectionKey, this.Data, JsonOptions);
        }
    }
}

/// <summary>The persisted VIP state. Login names are trimmed and upper case.</summary>
public sealed class VipStateData
{
    /// <summary>The current membership of each login.</summary>
    public Dictionary<string, VipMembership> Memberships { get; set; } = new(StringComparer.Ordinal);

    /// <summary>The attribute grants of each login that the wallet created and owns.</summary>
    public Dictionary<string, List<Guid>> OwnedGrants { get; set; } = new(StringComparer.Ordinal);

    /// <summary>The debit reference of each login's active membership.</summary>
    public Dictionary<string, string> WalletReferences { get; set; } = new(StringComparer.Ordinal);

    /// <summary>Purchases by operation id, before they are paid.</summary>
    public Dictionary<Guid, VipWalletIntent> WalletIntents { get; set; } = [];

    /// <summary>Operation ids refused for good, with the reason.</summary>
    public Dictionary<Guid, VipRuleResult> WalletRefusals { get; set; } = [];

    /// <summary>Paid purchases by operation id.</summary>
    public Dictionary<Guid, VipPurchasePlan> Payments { get; set; } = [];

    /// <summary>Administrative removals by operation id.</summary>
    public Dictionary<Guid, VipRemovalIntent> RemovalIntents { get; set; } = [];

    /// <summary>Removals already confirmed.</summary>
    public HashSet<Guid> RemovedOperations { get; set; } = [];

    /// <summary>The local day of each login's last daily coin claim.</summary>
    public Dictionary<string, string> DailyClaims { get; set; } = new(StringComparer.Ordinal);

    /// <summary>When each login last claimed its daily coins.</summary>
    public Dictionary<string, DateTime> DailyClaimUtc { get; set; } = new(StringComparer.Ordinal);

    /// <summary>The time zone each login's last daily claim was counted in.</summary>
    public Dictionary<string, string> DailyClaimZones { get; set; } = new(StringComparer.Ordinal);

    /// <summary>Purchases, grants and removals, oldest first.</summary>
    public List<VipAuditEntry> Audit { get; set; } = [];
}
