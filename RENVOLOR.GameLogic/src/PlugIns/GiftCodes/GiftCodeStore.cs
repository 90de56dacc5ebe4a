using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text.Json;
using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.GameLogic.PlugIns.TopRaces;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlugIns.GiftCodes;

/// <summary>
/// Persists codes, per-identity claims, use counts, the log, owed rewards and the coin backlog through
/// the shared <c>renvolor-state.json</c>.
/// </summary>
public sealed class GiftCodeStore
{
    /// <summary>One shared store per resolved state file path.</summary>
    private static readonly ConcurrentDictionary<string, Lazy<GiftCodeStore>> Shared =
        new(OperatingSystem.IsWindows() ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal);

    /// <summary>Row feature holding the identity claims per code.</summary>
    private const string FeatureClaims = "giftCodes.claims";

    /// <summary>Row feature holding the owed rewards per character.</summary>
    private const string FeatureOwed = "giftCodes.owed";

    /// <summary>Row feature holding the wrong-try history.</summary>
    private const string FeatureWrongTries = "giftCodes.wrongTries";

    /// <summary>Section of the state file holding the server-only data.</summary>
    private const string SectionKey = "giftCodes";

    private static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = false };

    /// <summary>The state file; null when nothing is persisted.</summary>
    private readonly RenvolorStateStore? _stateStore;

    /// <summary>The row backend for claims, owed rewards and wrong tries.</summary>
    private readonly IRenvolorPlayerStateRowBackend? _rowBackend;

    /// <summary>
    /// Claims, owed rewards and wrong tries live as feature rows, not in the state section; these
    /// syncs move them between the two.
    /// </summary>
    private readonly RenvolorFeatureRowSync<HashSet<string>> _claimsSync = new();
    private readonly RenvolorFeatureRowSync<List<GiftCodeOwedReward>> _owedSync = new();
    private readonly RenvolorFeatureRowSync<List<DateTime>> _wrongTriesSync = new();
    private bool _changed;

    /// <summary>Synchronises callers of this process.</summary>
    public object Lock { get; } = new();

    /// <summary>
    /// A blank path gives a store that keeps everything in memory only.
    /// </summary>
    public GiftCodeStore(string? filePath = null)
    {
        _stateStore = RenvolorStateStore.Open(filePath, SectionKey);
        _rowBackend = RenvolorPlayerStateRowStoreRegistry.GetBackend(_stateStore?.FilePath);
        Data = Load();
        if (string.IsNullOrEmpty(Data.IdentitySalt))
        {
            // Claims starting "n:" or "d:" were hashed with a salt. A fresh salt could never match
            // them again, so loading stops instead.
            if (Data.Claims.Values.Any(claims => claims.Any(c =>
                    c.StartsWith("n:", StringComparison.Ordinal) || c.StartsWith("d:", StringComparison.Ordinal))))
                throw new InvalidDataException("Gift-code identity claims cannot be opened without their original salt.");
            // 32 random bytes, stored as 64 hex characters.
            Data.IdentitySalt = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
            Changed();
            SaveIfChanged();
            // SaveIfChanged leaves _changed set when the write fails, so a salt that never reached
            // disk is reported here. Without a state file, _changed is cleared and nothing is
            // checked.
            if (_stateStore != null && _changed) throw new IOException("The gift-code identity salt could not be saved.");
        }
    }

    /// <summary>Everything persisted.</summary>
    public GiftCodeStoreData Data { get; }

    /// <summary>Increments whenever the set of defined codes changes.</summary>
    public int CodesVersion { get; private set; }

    /// <summary>The shared store for the configured path.</summary>
    public static GiftCodeStore Open(string? fileName)
    {
        // Relative names resolve against the application base directory. All blank names share one
        // unpersisted store under the empty key.
        var path = string.IsNullOrWhiteSpace(fileName)
            ? string.Empty
            : RenvolorStateStore.ResolveStateFilePath(
                Path.GetFullPath(fileName.Trim(), AppContext.BaseDirectory));
        // Lazy builds only one store per path, even when two callers race GetOrAdd.
        return Shared.GetOrAdd(path,
                p => new Lazy<GiftCodeStore>(() => new GiftCodeStore(p.Length == 0 ? null : p)))
            .Value;
    }

    /// <summary>Marks the store as needing a save.</summary>
    public void Changed()
        => _changed = true;

    /// <summary>Marks a change to the defined codes and bumps <see cref="CodesVersion"/>.</summary>
    public void CodesChanged()
    {
        // Also marks the store for saving, like Changed.
        _changed = true;
        CodesVersion++;
    }

    /// <summary>Persists pending changes. No-op without a path.</summary>
    public void SaveIfChanged()
    {
        // Without a state file, pending changes are dropped rather than kept waiting.
        if (!_changed || _stateStore == null)
        {
            _changed = false;
            return;
        }

        // Each code's claim rows carry that code's end as their expiry. A code id no longer
        // defined gets no end.
        _claimsSync.SaveChanges(
            _rowBackend, FeatureClaims, Data.Claims, JsonOptions,
            (codeId, _) => ParseEndUtc(Data.Codes.FirstOrDefault(c =>
                string.Equals(c.Id, codeId, StringComparison.Ordinal))?.End),
            true);
        _owedSync.SaveChanges(_rowBackend, FeatureOwed, Data.Owed, JsonOptions, null, true);
        _wrongTriesSync.SaveChanges(_rowBackend, FeatureWrongTries, Data.WrongTries, JsonOptions, null, true);
        try
        {
            // The section omits the row-held collections. _changed is cleared only after this
            // write succeeds, so an IO or access failure leaves the save pending.
            _stateStore.WriteSection(SectionKey, BuildServerOnlyData(), JsonOptions);
            _changed = false;
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
        }
    }

    /// <summary>
    /// Absolute UTC end of one code's end text, read as local time of the default time zone;
    /// null when the text is empty or unreadable.
    /// </summary>
    private static DateTime? ParseEndUtc(string? endText)
        => !string.IsNullOrWhiteSpace(endText) && TopRaceEngine.ParseLocal(endText) is { } end
            ? TopRaceEngine.LocalToUtc(end, new MissionClock("Australia/Sydney", 0).TimeZone)
            : null;

    /// <summary>Server-only state; claims, owed rewards and wrong tries are stored as rows.</summary>
    private GiftCodeStoreData BuildServerOnlyData()
        => new() { IdentitySalt = Data.IdentitySalt, Codes = Data.Codes, Uses = Data.Uses, UsedBatchCodes = Data.UsedBatchCodes, Log = Data.Log, PendingCoins = Data.PendingCoins };

    /// <summary>Reads and normalises the store.</summary>
    private GiftCodeStoreData Load()
    {
        if (_stateStore == null)
            return new GiftCodeStoreData();

        var data = _stateStore.ReadSection<GiftCodeStoreData>(SectionKey, JsonOptions) ?? new GiftCodeStoreData();
        // The deserialised collections are copied so each carries the Ordinal comparer the store
        // relies on.
        data.Uses = new Dictionary<string, int>(data.Uses, StringComparer.Ordinal);
        data.Claims = data.Claims.ToDictionary(p => p.Key, p =>
            new HashSet<string>(p.Value, StringComparer.Ordinal), StringComparer.Ordinal);
        data.UsedBatchCodes = new Dictionary<string, string>(data.UsedBatchCodes, StringComparer.Ordinal);
        data.Owed = new Dictionary<string, List<GiftCodeOwedReward>>(data.Owed, StringComparer.Ordinal);
        data.WrongTries = new Dictionary<string, List<DateTime>>(data.WrongTries, StringComparer.Ordinal);
        // Identity claims retire at their own code's end.
        var migratedClaims = _claimsSync.LoadOrMigrate(
            _rowBackend,
            FeatureClaims,
            data.Claims,
            JsonOptions,
            (codeId, _) => ParseEndUtc(data.Codes.FirstOrDefault(c =>
                string.Equals(c.Id, codeId, StringComparison.Ordinal))?.End));
        var migratedOwed = _owedSync.LoadOrMigrate(_rowBackend, FeatureOwed, data.Owed, JsonOptions, null);
        var migratedWrongTries = _wrongTriesSync.LoadOrMigrate(
            _rowBackend, FeatureWrongTries, data.WrongTries, JsonOptions, null);
        data.Claims = new Dictionary<string, HashSet<string>>(data.Claims, StringComparer.Ordinal);
        // Once any collection has moved into rows, the section is rewritten without it.
        if (migratedClaims || migratedOwed || migratedWrongTries)
            _stateStore.WriteSection(
                SectionKey,
                new GiftCodeStoreData { IdentitySalt = data.IdentitySalt, Codes = data.Codes, Uses = data.Uses,
                    UsedBatchCodes = data.UsedBatchCodes,
                    Log = data.Log, PendingCoins = data.PendingCoins },
                JsonOptions);
        return data;
    }
}
