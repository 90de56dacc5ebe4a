using System.Collections.Concurrent;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.AccountSafety;

/// <summary>
/// AccountSafety's own state: one record per account and its login history. With a plain rows backend the records
/// are read once at setup and written back as changed rows; with a versioned rows backend every account is its own
/// versioned row and every login its own row, and unsaved changes are replayed on the committed version at save time.
/// </summary>
public sealed class AccountSafetyStore
{
    public const int MaxLoginsKept = 500;
    public const int MaxSaveAttempts = 8;

    private const string FeatureAccounts = "accountSafety.account";
    private const string FeatureLogins = "accountSafety.login";

    private const string SectionKey = "accountSafety";
    static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = false };
    static readonly ConcurrentDictionary<string, AccountSafetyStore> Shared = new(StringComparer.Ordinal);

    /// <summary>How old a cached version may be served before it is re-read.</summary>
    public static TimeSpan ReadRefreshInterval { get; set; } = TimeSpan.FromSeconds(5);

    readonly RenvolorStateStore? _stateStore;
    readonly IRenvolorPlayerStateRowBackend _rowBackend;
    readonly IRenvolorVersionedRowBackend? _versioned;
    readonly RenvolorFeatureRowSync<SafetyAccountRecord> _accountSync = new();
    readonly Dictionary<string, AccountState> _states = new(StringComparer.Ordinal);
    readonly HashSet<string> _pending = new(StringComparer.Ordinal);
    readonly HashSet<string> _directDirty = new(StringComparer.Ordinal);
    bool _directAll;
    bool _changed;

    public object Lock { get; } = new();

    public int LoginHistoryDays { get; set; } = 30;

    public AccountSafetyStore(string? filePath = null)
    {
        _stateStore = RenvolorStateStore.Open(filePath, SectionKey);
        _rowBackend = RenvolorPlayerStateRowStoreRegistry.GetBackend(_stateStore?.FilePath);
        // The versioned path is used only when there is a state file and its backend supports
        // versions.
        _versioned = _stateStore is null ? null : _rowBackend as IRenvolorVersionedRowBackend;

        // Data must exist before LoadVersioned, because Build writes into Data.Accounts.
        Data = new AccountSafetyStoreData();
        if (_versioned is null)
        {
            Data = Load();
        }
        else
        {
            LoadVersioned();
        }
    }

    public AccountSafetyStoreData Data { get; }
    public IRenvolorPlayerStateRowBackend RowBackend => _rowBackend;

    /// <summary>One store per state file for all players of the folder; never a second store on the same file.</summary>
    public static AccountSafetyStore Open(string fileName)
    {
        // Relative names resolve against the application folder, so different spellings of one
        // file share one store. A blank name maps to the empty key and a store opened with no
        // path.
        var filePath = string.IsNullOrWhiteSpace(fileName) ? string.Empty : Path.GetFullPath(fileName.Trim(), AppContext.BaseDirectory);
        return Shared.GetOrAdd(filePath, p => new AccountSafetyStore(p.Length == 0 ? null : p));
    }

    /// <summary>The direct read-modify-write path (file backends, or a versioned backend's fallback): all accounts rewritten on the next save.</summary>
    public void Changed()
    {
        _accountSync.MarkFullScanPending();
        _directAll = true;
        _changed = true;
    }

    /// <summary>Names one account changed; only that row is rewritten on the next save.</summary>
    public void MarkAccountDirty(string loginName)
    {
        _accountSync.MarkDirty(loginName);
        _directDirty.Add(loginName);
        _changed = true;
    }

    /// <summary>The account's record; with <paramref name="refresh"/> the committed version is re-read first, otherwise only if its freshness has expired.</summary>
    public SafetyAccountRecord? Find(string key, bool refresh = false)
    {
        if (_versioned is not null)
        {
            var state = State(key);
            if (refresh || DateTime.UtcNow - state.RefreshedAtUtc >= ReadRefreshInterval)
            {
                Refresh(key, state);
            }

            // The empty per-account state is removed again, so Find on unknown keys does not grow
            // _states.
            if (state.CommittedJson is null && state.Version is null && state.LoginRows.Count == 0 && state.Ops.Count == 0 && state.PendingLogins.Count == 0 && !Data.Accounts.ContainsKey(key))
            {
                _states.Remove(key);
            }
        }

        return Data.Accounts.GetValueOrDefault(key);
    }

    /// <summary>
    /// One record change, replayed on every save attempt against the committed version. The change reports whether it
    /// changed anything; with create=false a missing account yields <paramref name="missing"/>.
    /// </summary>
    public T Update<T>(string key, bool create, Func<SafetyAccountRecord, (T Result, bool Changed)> change, T missing = default!, bool refresh = true)
    {
        var record = Find(key, refresh);
        var isNew = false;
        if (record is null)
        {
            if (!create)
            {
                return missing;
            }

            record = new SafetyAccountRecord();
            Data.Accounts[key] = record;
            isNew = true;
        }

        var result = change(record);
        // An existing record that did not change records nothing. A new record is always recorded,
        // so its creation gets saved.
        if (!result.Changed && !isNew)
        {
            return result.Result;
        }

        if (_versioned is not null)
        {
            // The change is stored and run again on every save attempt against a freshly read
            // committed record, so it must give the same outcome when applied more than once. Its
            // result is dropped there, because the caller already got it from the local run above.
            State(key).Ops.Add(r => change(r).Changed); // the result was already obtained
            _pending.Add(key);
        }
        else
        {
            _accountSync.MarkDirty(key);
        }

        _changed = true;
        return result.Result;
    }

    /// <summary>
    /// Records one login; never changes the committed account row. On a versioned store each login is its own row with
    /// a unique id and an expiry at the end of the LoginHistoryDays window; on a direct store it joins the record's
    /// history, trimmed by age and by MaxLoginsKept.
    /// </summary>
    public void AppendLogin(string key, SafetyLoginEntry entry)
    {
        if (_versioned is not null)
        {
            var state = State(key);
            state.PendingLogins.Add((NewLoginId(key, entry.AtUtc), entry));
            _pending.Add(key);
            _changed = true;
            // Rebuilding here puts the new login into Data.Accounts at once, before it is saved.
            Build(key, state);
            return;
        }

        if (!Data.Accounts.TryGetValue(key, out var record))
        {
            record = new SafetyAccountRecord();
            Data.Accounts[key] = record;
        }

        record.Logins.Insert(0, entry);
        // The window counts back from the login just added. Inserting at the front makes
        // RemoveRange cut the entries past the first MaxLoginsKept.
        var oldest = entry.AtUtc.AddDays(-Math.Max(1, LoginHistoryDays));
        record.Logins.RemoveAll(l => l.AtUtc < oldest);
        if (record.Logins.Count > MaxLoginsKept)
        {
            record.Logins.RemoveRange(MaxLoginsKept, record.Logins.Count - MaxLoginsKept);
        }

        _accountSync.MarkDirty(key);
        _changed = true;
    }

    public void SaveIfChanged()
    {
        if (!_changed)
        {
            return;
        }

        if (_stateStore is null)
        {
            // With no state file, the recorded ops and logins are discarded. The records in Data
            // keep their in-memory edits.
            ClearPending(); // nothing backed it
            _changed = false;
            return;
        }

        if (_versioned is null)
        {
            _accountSync.SaveChanges(_rowBackend, FeatureAccounts, Data.Accounts, JsonOptions, useDirtySetOnly: false);
            _directAll = false;
            _directDirty.Clear();
            _changed = false;
            return;
        }

        // This must run first, so direct edits become ops before the pending keys are saved.
        TakeDirectEdits();
        Exception? error = null;
        // The loop works on a copy because keys are removed as they succeed. One failing account
        // does not stop the others, and the first error is rethrown after all have been tried.
        foreach (var key in _pending.ToList())
        {
            try
            {
                SaveAccount(key, State(key));
                _pending.Remove(key);
            }
            catch (Exception ex)
            {
                error ??= ex;
            }
        }

        // This stays true while any account is still pending, so a later call retries it.
        _changed = _pending.Count > 0;
        if (error is not null)
        {
            throw error;
        }
    }

    /// <summary>
    /// The login's row id, unique on its own: 'key|ticks|guid'. The account key is parsed back from it
    /// (AccountKeyOfLogin) when all login rows are loaded.
    /// </summary>
    static string NewLoginId(string key, DateTime atUtc)
        => string.Create(CultureInfo.InvariantCulture, $"{key}|{atUtc.Ticks:D19}|{Guid.NewGuid():N}");

    /// <summary>
    /// What a legacy single-row history (one committed record holding Logins) is read as: each entry its own, ordered
    /// row id, derived from its position, so the entries keep their identity from one save to the next.
    /// </summary>
    static string LegacyLoginId(string key, DateTime atUtc, int index)
        => string.Create(CultureInfo.InvariantCulture, $"{key}|{atUtc.Ticks:D19}|legacy{index:D3}");

    /// <summary>Everything before the second-to-last '|' — the account key — of a row id; null for what has no shape of its own.</summary>
    static string? AccountKeyOfLogin(string scopeId)
    {
        // The key is taken from the end, so a key that contains '|' still comes back whole. For
        // "ann|0638…|ab12" the result is "ann". An id with fewer than two '|' or with an empty key
        // gives null.
        var second = scopeId.LastIndexOf('|');
        var first = second > 0 ? scopeId.LastIndexOf('|', second - 1) : -1;
        return first > 0 ? scopeId[..first] : null;
    }

    static SafetyAccountRecord? ReadRecord(string? json)
    {
        if (json is null)
        {
            return null;
        }

        try
        {
            return JsonSerializer.Deserialize<SafetyAccountRecord>(json, JsonOptions);
        }
        catch (JsonException)
        {
            return null;
        }
    }

    static Dictionary<string, SafetyLoginEntry> ReadLogins(IEnumerable<RenvolorFeatureRow> rows)
    {
        var result = new Dictionary<string, SafetyLoginEntry>(StringComparer.Ordinal);
        foreach (var row in rows)
        {
            try
            {
                if (JsonSerializer.Deserialize<SafetyLoginEntry>(row.PayloadJson, JsonOptions) is { } entry)
                {
                    result[row.ScopeId] = entry;
                }
            }
            catch (JsonException)
            {
            }
        }

        return result;
    }

    /// <summary>A serialized record without its history (which leaves to the shared login namespace).</summary>
    static string FieldsWithoutLogins(SafetyAccountRecord record)
        => JsonSerializer.Serialize(new SafetyAccountRecord
        {
            Baseline = record.Baseline, Trades = record.Trades, Locks = record.Locks,
            WrongTries = record.WrongTries, LockedOutUntilUtc = record.LockedOutUntilUtc,
            PinChangedAtUtc = record.PinChangedAtUtc,
        }, JsonOptions);

    AccountState State(string key)
        => _states.TryGetValue(key, out var state) ? state : _states[key] = new AccountState();

    void ClearPending()
    {
        foreach (var key in _pending)
        {
            var state = State(key);
            state.Ops.Clear();
            state.PendingLogins.Clear();
        }

        _pending.Clear();
        _directAll = false;
        _directDirty.Clear();
    }

    /// <summary>Changes made directly on loaded records of a versioned store leave as recorded operations at save time.</summary>
    void TakeDirectEdits()
    {
        // After Changed(), every loaded account gets a snapshot op. Otherwise only the accounts
        // named through MarkAccountDirty do.
        var keys = _directAll ? Data.Accounts.Keys.ToList() : _directDirty.ToList();
        _directAll = false;
        _directDirty.Clear();
        foreach (var key in keys)
        {
            if (!Data.Accounts.TryGetValue(key, out var record))
            {
                continue;
            }

            // The fields are captured now. On every replay they overwrite whatever another process
            // committed, and the op reports a change only if the committed fields differed. The
            // serializer produced the snapshot, so reading it back is not null.
            var snapshot = FieldsWithoutLogins(record);
            State(key).Ops.Add(r =>
            {
                var current = ReadRecord(snapshot)!;
                var before = FieldsWithoutLogins(r);
                r.Baseline = current.Baseline;
                r.Trades = current.Trades;
                r.Locks = current.Locks;
                r.WrongTries = current.WrongTries;
                r.LockedOutUntilUtc = current.LockedOutUntilUtc;
                r.PinChangedAtUtc = current.PinChangedAtUtc;
                return !string.Equals(before, snapshot, StringComparison.Ordinal);
            });
            _pending.Add(key);
        }
    }

    /// <summary>Re-reads one account (the account row and its login rows) from the versioned rows backend.</summary>
    void Refresh(string key, AccountState state)
    {
        try
        {
            var row = _versioned!.FindVersioned(FeatureAccounts, key);
            // The trailing '|' keeps the prefix "ann|" from matching the rows of "anna".
            var loginRows = _versioned.LoadScopeRows(FeatureLogins, key + "|");
            state.RefreshedAtUtc = DateTime.UtcNow;
            // Only the set of login row ids is compared, not their payloads.
            var unchanged = loginRows.Count == state.LoginRows.Count && loginRows.All(r => state.LoginRows.ContainsKey(r.ScopeId));
            if (row?.Version == state.Version && unchanged)
            {
                return;
            }

            // A stored payload that fails to parse is treated as no committed record. A readable
            // one is re-serialized so the text is in this store's own form.
            state.CommittedJson = row is null ? null : ReadRecord(row.Row.PayloadJson) is { } parsed ? JsonSerializer.Serialize(parsed, JsonOptions) : null;
            state.Version = row?.Version;
            state.LoginRows = ReadLogins(loginRows);
            Build(key, state);
        }
        catch (Exception)
        {
            // Best-effort cache; the next refresh tries again.
        }
    }

    /// <summary>Rebuilds the record the callers see: committed account row + committed login rows + pending edits.</summary>
    void Build(string key, AccountState state)
    {
        var record = ReadRecord(state.CommittedJson) ?? new SafetyAccountRecord();
        // The history carried inside the account row is set aside before the ops run. The ops
        // therefore see a record without logins, and the history is rebuilt from rows below.
        var legacy = record.Logins; // a committed single-row history (a store file written by an older plugin version)
        record.Logins = [];
        foreach (var op in state.Ops)
        {
            op(record);
        }

        var logins = new List<(string Id, SafetyLoginEntry Entry)>();
        logins.AddRange(legacy.Select((l, i) => (LegacyLoginId(key, l.AtUtc, i), l)));
        logins.AddRange(state.LoginRows.Select(kv => (kv.Key, kv.Value)));
        logins.AddRange(state.PendingLogins);
        record.Logins = [.. Kept(logins).Select(l => l.Entry)];

        // An account with no committed row, no ops and no logins is dropped from Data, so lookups
        // of unknown keys leave nothing behind.
        if (state.CommittedJson is null && state.Ops.Count == 0 && record.Logins.Count == 0)
        {
            Data.Accounts.Remove(key); // never stored; local-only
            return;
        }

        Data.Accounts[key] = record;
    }

    /// <summary>The kept logins: windowed on the game server's history setting and trimmed to MaxLoginsKept, newest first.</summary>
    List<(string Id, SafetyLoginEntry Entry)> Kept(IEnumerable<(string Id, SafetyLoginEntry Entry)> logins)
    {
        // Duplicate ids keep their first occurrence, so a legacy entry that also exists as a
        // committed row counts once. Equal times are ordered by id so every process trims the same
        // way.
        var all = logins.DistinctBy(l => l.Id, StringComparer.Ordinal).OrderByDescending(l => l.Entry.AtUtc).ThenByDescending(l => l.Id, StringComparer.Ordinal).ToList();
        if (all.Count == 0)
        {
            return all;
        }

        // The window is measured from the newest login, not from the clock. With 30 days and the
        // newest at 12:00 on day 100, anything before 12:00 on day 70 is dropped. Values below 1
        // still keep one day.
        var oldest = all[0].Entry.AtUtc.AddDays(-Math.Max(1, LoginHistoryDays));
        return [.. all.Where(l => l.Entry.AtUtc >= oldest).Take(MaxLoginsKept)];
    }

    void SaveAccount(string key, AccountState state)
    {
        // With nothing recorded for this account, the backend is not contacted.
        if (state.Ops.Count == 0 && state.PendingLogins.Count == 0)
        {
            return;
        }

        var versioned = _versioned!;
        // Optimistic retry. Each attempt re-reads the account row and its login rows, replays
        // every recorded op, and commits against the version just read. When TryCommit returns
        // false, the loop starts over on the newer data.
        for (var attempt = 1; attempt <= MaxSaveAttempts; attempt++)
        {
            var committed = versioned.FindVersioned(FeatureAccounts, key);
            var committedLogins = ReadLogins(versioned.LoadScopeRows(FeatureLogins, key + "|"));
            var record = ReadRecord(committed?.Row.PayloadJson) ?? new SafetyAccountRecord();
            var legacy = record.Logins;
            record.Logins = [];
            // The committed fields without history, taken before the ops run. The account row is
            // rewritten only if this text differs from fieldsAfter, if the row is new, or if a
            // legacy history must move out of it.
            var fields = JsonSerializer.Serialize(record, JsonOptions);
            foreach (var op in state.Ops) // replayed on each retry, so a conflicting winner is kept
            {
                op(record);
            }

            var fieldsAfter = JsonSerializer.Serialize(record, JsonOptions);
            var now = DateTime.UtcNow;
            // A legacy single-row history is migrated into the shared login namespace at its first save.
            var account = committed is null || legacy.Count > 0 || !string.Equals(fields, fieldsAfter, StringComparison.Ordinal)
                ? new RenvolorVersionedWrite(new RenvolorFeatureRow(FeatureAccounts, key, fieldsAfter, now, null), committed?.Version)
                : null; // only login changes — the account row is not rewritten

            // The trim is computed over committed, legacy and pending logins together. Only legacy
            // entries that survive it and all pending entries are written. Committed rows outside
            // it are deleted in the same commit.
            var kept = Kept(logins: committedLogins.Select(kv => (kv.Key, kv.Value))
                .Concat(legacy.Select((l, i) => (LegacyLoginId(key, l.AtUtc, i), l)))
                .Concat(state.PendingLogins))
                .Select(l => l.Id).ToHashSet(StringComparer.Ordinal);
            var writtenLogins = legacy.Select((l, i) => (LegacyLoginId(key, l.AtUtc, i), l)).Where(l => kept.Contains(l.Item1))
                .Concat(state.PendingLogins).ToList();
            var loginRows = writtenLogins.Select(l => LoginRow(l.Item1, l.Item2)).ToList();
            // The committed logins that fell outside the window or the MaxLoginsKept limit.
            var loginDeleted = committedLogins.Keys.Where(id => !kept.Contains(id)).Select(id => (FeatureLogins, id)).ToList();

            if (versioned.TryCommit(account, loginRows, loginDeleted))
            {
                // With no account write, the version read stays current. Otherwise the new version
                // is taken as the old one plus one, or 1 for a row that did not exist.
                state.CommittedJson = account is null ? fields : fieldsAfter;
                state.Version = account is null ? committed?.Version : (committed?.Version ?? 0) + 1;
                foreach (var (_, id) in loginDeleted)
                {
                    committedLogins.Remove(id);
                }

                foreach (var (id, entry) in writtenLogins)
                {
                    committedLogins.TryAdd(id, entry); // a race may have committed an entry with a colliding id
                }

                state.LoginRows = committedLogins;
                state.Ops.Clear();
                state.PendingLogins.Clear();
                state.RefreshedAtUtc = DateTime.UtcNow;
                Build(key, state);
                return; // this copy (with everything committed by any process in the meantime) is the truth again
            }
        }

        // Ops and pending logins are left in place and the key stays in _pending, so the next
        // SaveIfChanged tries again.
        throw new InvalidOperationException($"The account safety of '{key}' kept changing in another process ({MaxSaveAttempts} attempts); its changes stay pending for the next save.");
    }

    /// <summary>A login's own row, expiring at the end of the login-history window.</summary>
    RenvolorFeatureRow LoginRow(string id, SafetyLoginEntry entry)
        => new(FeatureLogins, id, JsonSerializer.Serialize(entry, JsonOptions), entry.AtUtc, entry.AtUtc.AddDays(Math.Max(1, LoginHistoryDays)));

    AccountSafetyStoreData Load()
    {
        if (_stateStore is null)
        {
            return new AccountSafetyStoreData();
        }

        var loaded = _stateStore.ReadSection<AccountSafetyStoreData>(SectionKey, JsonOptions) ?? new AccountSafetyStoreData();
        // The dictionary is copied with an explicit ordinal comparer, matching every other key set
        // here.
        loaded.Accounts = new Dictionary<string, SafetyAccountRecord>(loaded.Accounts, StringComparer.Ordinal);
        // A true result empties the file's section, and the accounts then live only in the rows.
        if (_accountSync.LoadOrMigrate(_rowBackend, FeatureAccounts, loaded.Accounts, JsonOptions))
        {
            _stateStore.WriteSection(SectionKey, new AccountSafetyStoreData(), JsonOptions);
        }

        return loaded;
    }

    /// <summary>Seeds the account rows from the state file's section when the namespace is still empty, reads the account rows and the login rows, and builds the records.</summary>
    void LoadVersioned()
    {
        var backend = _versioned!;
        var legacy = _stateStore!.ReadSection<AccountSafetyStoreData>(SectionKey, JsonOptions) ?? new AccountSafetyStoreData();
        var committed = backend.LoadAllVersioned(FeatureAccounts);
        var committedLogins = backend.LoadAll(FeatureLogins);
        // Seeding happens only while both namespaces are empty, so a process started later does
        // not seed again. The seeded rows still carry their Logins, which Build and SaveAccount
        // treat as legacy history.
        if (committed.Count == 0 && committedLogins.Count == 0 && legacy.Accounts.Count > 0)
        {
            var now = DateTime.UtcNow;
            backend.UpsertBatch(legacy.Accounts.Select(kv => new RenvolorFeatureRow(FeatureAccounts, kv.Key, JsonSerializer.Serialize(kv.Value, JsonOptions), now, null)).ToList(), Array.Empty<(string, string)>());
            _stateStore.WriteSection(SectionKey, new AccountSafetyStoreData(), JsonOptions);
            committed = backend.LoadAllVersioned(FeatureAccounts);
        }

        foreach (var row in committed)
        {
            if (ReadRecord(row.Row.PayloadJson) is { } record)
            {
                var state = State(row.Row.ScopeId);
                state.CommittedJson = JsonSerializer.Serialize(record, JsonOptions);
                state.Version = row.Version;
            }
        }

        // Login ids with no readable key group under the empty string and are ignored.
        foreach (var group in committedLogins.GroupBy(r => AccountKeyOfLogin(r.ScopeId) ?? string.Empty))
        {
            if (group.Key.Length > 0)
            {
                State(group.Key).LoginRows = ReadLogins(group);
            }
        }

        var now2 = DateTime.UtcNow;
        foreach (var (key, state) in _states)
        {
            state.RefreshedAtUtc = now2;
            Build(key, state);
        }
    }

    /// <summary>One account's view: the committed account row and its committed, not-yet-trimmed login rows, plus this process's unsaved edits replayed on top.</summary>
    sealed class AccountState
    {
        public string? CommittedJson { get; set; }
        public long? Version { get; set; }
        public DateTime RefreshedAtUtc { get; set; }
        /// <summary>The account's login rows as read from the rows backend (not the record — see Build).</summary>
        public Dictionary<string, SafetyLoginEntry> LoginRows { get; set; } = new(StringComparer.Ordinal);
        /// <summary>This process's recorded modifications, replayed on the committed record at save time.</summary>
        public List<Func<SafetyAccountRecord, bool>> Ops { get; } = [];
        /// <summary>Logins appended by this process since the last save; they are their own rows and never trimmed.</summary>
        public List<(string Id, SafetyLoginEntry Entry)> PendingLogins { get; } = [];
    }
}
