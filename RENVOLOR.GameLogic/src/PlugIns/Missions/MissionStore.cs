/*
 * Keeps mission progress in memory, keyed by character id and by account login name, and persists
 * it through per-row syncs rather than by rewriting the state file. Loading reads the file section
 * and then lets each row sync load or migrate its rows; after a migration the section is removed
 * from the file. Lookups create missing entries and mark them dirty, callers flag rows they
 * changed, and SaveIfChanged hands the dirty rows to the syncs. Lock is exposed for callers, and
 * the store's own methods never take it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlugIns.Missions;

public sealed class MissionStore
{
    /// <summary>Per-character mission state.</summary>
    private const string FeatureCharacters = "missions.char";

    /// <summary>Per-account referral/invite state.</summary>
    private const string FeatureAccounts = "missions.account";

    private const string SectionKey = "missions";

    private static readonly System.Text.Json.JsonSerializerOptions JsonOptions = new() { WriteIndented = false };

    private readonly RenvolorStateStore? _stateStore;
    private readonly IRenvolorPlayerStateRowBackend? _rowBackend;

    private bool _changed;
    private readonly RenvolorFeatureRowSync<MissionCharacterState> _charSync = new();
    private readonly RenvolorFeatureRowSync<MissionAccountState> _accountSync = new();

    /// <summary>
    /// Open may return no state store; then FilePath is null, Data starts empty and SaveIfChanged
    /// never writes.
    /// </summary>
    public MissionStore(string? filePath = null)
    {
        this._stateStore = RenvolorStateStore.Open(filePath, SectionKey);
        this._rowBackend = RenvolorPlayerStateRowStoreRegistry.GetBackend(this._stateStore?.FilePath);
        this.Data = this.Load();
    }

    public string? FilePath => this._stateStore?.FilePath;
    public MissionStoreData Data { get; }

    public IRenvolorPlayerStateRowBackend? RowBackend => this._rowBackend;

    public object Lock { get; } = new();

    /// <summary>
    /// Works as get-or-create: an unknown id gets a fresh state that is stored and marked dirty, so
    /// it is saved even if it is never modified.
    /// </summary>
    public MissionCharacterState Character(string characterId)
    {
        if (!this.Data.Characters.TryGetValue(characterId, out MissionCharacterState? state))
        {
            state = new MissionCharacterState();
            this.Data.Characters[characterId] = state;
            this._charSync.MarkDirty(characterId);
            this._changed = true;
        }

        return state;
    }

    public MissionAccountState Account(string loginName)
    {
        if (!this.Data.Accounts.TryGetValue(loginName, out MissionAccountState? state))
        {
            state = new MissionAccountState();
            this.Data.Accounts[loginName] = state;
            this._accountSync.MarkDirty(loginName);
            this._changed = true;
        }

        return state;
    }

    /// <summary>Login name of the account whose invite code matches (case-insensitive), if any.</summary>
    public string? FindByInviteCode(string code)
    {
        // When nothing matches, FirstOrDefault returns a default pair whose Key is null. With
        // duplicate codes the first account in dictionary order wins, and a null code matches an
        // account whose InviteCode is null.
        return this.Data.Accounts.FirstOrDefault(a => string.Equals(a.Value.InviteCode, code, StringComparison.OrdinalIgnoreCase)).Key;
    }

    public void Changed()
    {
        // Bulk mutations may alter any row — force the next save to rescan and reconcile everything.
        this._charSync.MarkFullScanPending();
        this._accountSync.MarkFullScanPending();
        this._changed = true;
    }

    /// <summary>Flag just one account for the next save (callers that know exactly which row moved).</summary>
    public void MarkAccountDirty(string loginName)
    {
        this._accountSync.MarkDirty(loginName);
        this._changed = true;
    }

    /// <summary>Flag just one character for the next save.</summary>
    public void MarkCharacterDirty(string characterId)
    {
        this._charSync.MarkDirty(characterId);
        this._changed = true;
    }

    public void SaveIfChanged()
    {
        // Without a state store the flag is cleared without writing anything, so these changes are
        // not saved by this call.
        if (!this._changed || this._stateStore is null)
        {
            this._changed = false;
            return;
        }

        // Saving goes only through the row syncs and the row backend; the section in the state
        // file is not rewritten here.
        this._charSync.SaveChanges(this._rowBackend, FeatureCharacters, this.Data.Characters, JsonOptions);
        this._accountSync.SaveChanges(this._rowBackend, FeatureAccounts, this.Data.Accounts, JsonOptions);
        this._changed = false;
    }

    private MissionStoreData Load()
    {
        if (this._stateStore is null) return new MissionStoreData();
        // A missing section reads as null and falls back to empty data.
        MissionStoreData data = this._stateStore.ReadSection<MissionStoreData>(SectionKey, JsonOptions) ?? new MissionStoreData();

        // Character ids are compared ordinally, login names case-insensitively.
        data.Characters = new Dictionary<string, MissionCharacterState>(data.Characters, StringComparer.Ordinal);
        // The dictionaries are copied so that lookups after deserialization use these comparers;
        // for example, "Alice" and "alice" then name the same account.
        data.Accounts = new Dictionary<string, MissionAccountState>(data.Accounts, StringComparer.OrdinalIgnoreCase);

        // Each sync is called on its own line, so the account sync still runs when the character
        // sync has already migrated.
        bool migratedChars = this._charSync.LoadOrMigrate(this._rowBackend, FeatureCharacters, data.Characters, JsonOptions);
        bool migratedAccounts = this._accountSync.LoadOrMigrate(this._rowBackend, FeatureAccounts, data.Accounts, JsonOptions);

        // When either sync returns true, the section is removed from the state file while the
        // loaded data stays in memory.
        if (migratedChars || migratedAccounts) this._stateStore.RemoveSection(SectionKey);
        return data;
    }
}

/// <summary>
/// Its initial comparers match the ones Load enforces, so a fresh instance, such as the clone a
/// snapshot builds, behaves like loaded data.
/// </summary>
public sealed class MissionStoreData
{
    public Dictionary<string, MissionCharacterState> Characters { get; set; } = new(StringComparer.Ordinal);
    public Dictionary<string, MissionAccountState> Accounts { get; set; } = new(StringComparer.OrdinalIgnoreCase);
}
