/*
 * Keeps per-character GM permission assignments, a require-listed switch and a capped audit trail
 * in one in-memory StoredState, loaded in the constructor and written back as the gmManager
 * section after each change. Every public member takes the same lock: the state store's SyncRoot
 * when a file path was given, else a private gate. Assignments are also saved as rows through a
 * feature-row sync when the state file has a row backend. AuthorizeAndAudit and AuditRefused add
 * an audit entry under the lock, then write an activity-log entry outside it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using RENVOLOR.GameLogic.PlugIns.ActivityLog;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlugIns.GmManager;

/// <summary>
/// Singleton store for GM assignments and command audit.
/// Persists through the unified <c>RenvolorStateStore</c> file (<c>RENVOLOR_STATE_PATH</c> or
/// <c>&lt;base&gt;/save/renvolor-state.json</c>) under the <c>gmManager</c> section, with
/// mirroring to the ActivityLog.
/// <para>
/// Backwards compatibility: when <see cref="GmPermissionStore.RequireListedForGmCommands" />
/// is <c>false</c>, unlisted GMs remain allowed. Set it to <c>true</c> to require a matching
/// assignment row.
/// </para>
/// </summary>
public sealed class GmPermissionStore
{
    /// <summary>
    /// Key for assignment rows in the row backend, separate from SectionKey, which names the whole
    /// section.
    /// </summary>
    private const string FeatureKey = "gm.permissions";

    /// <summary>
    /// Compact JSON options shared by section reads, section writes and row saves.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        WriteIndented = false
    };

    /// <summary>
    /// The path is resolved on first access to Default, so RENVOLOR_STATE_PATH must be set before
    /// that.
    /// </summary>
    private static readonly Lazy<GmPermissionStore> SharedDefault = new(() =>
        new GmPermissionStore(ResolveDefaultPath()));

    private readonly RenvolorStateStore? _stateStore;
    private readonly IRenvolorPlayerStateRowBackend? _rowBackend;
    private readonly string? _activityLogFileName;
    /// <summary>
    /// Lock used only when no state store exists; otherwise the store's SyncRoot is used.
    /// </summary>
    private readonly object _gate = new();
    /// <summary>
    /// Tracks which assignment keys changed so SaveChanges can act on them; keys are marked on both
    /// upsert and removal.
    /// </summary>
    private readonly RenvolorFeatureRowSync<GmAssignment> _assignmentSync = new();
    private const string SectionKey = "gmManager";
    // Cap retained audit entries so the file stays bounded.
    private const int MaxAuditEntries = 200;
    /// <summary>
    /// State guarded by the lock; its Assignments and Audits are never null after LoadInitial.
    /// </summary>
    private StoredState _state;

    public GmPermissionStore(string? filePath = null, string? activityLogFileName = null)
    {
        // A blank path gives a memory-only store with nothing persisted and no row backend.
        // Otherwise Open is tried first, and a new store is created when it returns null.
        _stateStore = string.IsNullOrWhiteSpace(filePath)
            ? null
            : RenvolorStateStore.Open(filePath) ?? new RenvolorStateStore(filePath);
        _rowBackend = _stateStore is null
            ? null
            : RenvolorPlayerStateRowStoreRegistry.GetBackend(_stateStore.FilePath);
        _activityLogFileName = activityLogFileName;
        // Must run last, since LoadInitial reads through _stateStore and _rowBackend.
        _state = LoadInitial();
    }

    /// <summary>Shared default store; file path comes from <c>RENVOLOR_STATE_PATH</c>.</summary>
    public static GmPermissionStore Default => SharedDefault.Value;

    public bool RequireListedForGmCommands
    {
        get
        {
            // SyncRoot if a store exists, else _gate, the same choice as every other member.
            lock (_stateStore?.SyncRoot ?? _gate)
                return _state.RequireListedForGmCommands;
        }
        set
        {
            lock (_stateStore?.SyncRoot ?? _gate)
            {
                // Changing the flag rewrites the whole section at once, assignments and audits
                // included.
                _state.RequireListedForGmCommands = value;
                PersistSettingsLocked();
            }
        }
    }

    /// <summary>Lists all assignments sorted by <see cref="GmAssignment.CharacterName" />.</summary>
    public IReadOnlyList<GmAssignment> ListAssignments()
    {
        // Returns a new list, so callers can enumerate it after the lock is released; the sort
        // ignores case.
        lock (_stateStore?.SyncRoot ?? _gate)
            return _state.Assignments.Values.OrderBy(a => a.CharacterName, StringComparer.OrdinalIgnoreCase).ToList();
    }

    public GmAssignment? GetAssignment(string characterName)
    {
        // Lookups use the trimmed, lowercased name, so " Admin " and "admin" reach the same entry;
        // a blank or null name returns null without locking.
        string key = Canonical(characterName);
        if (string.IsNullOrEmpty(key))
            return null;

        lock (_stateStore?.SyncRoot ?? _gate)
            return _state.Assignments.TryGetValue(key, out GmAssignment? assignment) ? assignment : null;
    }

    /// <summary>
    /// Creates or replaces the assignment for <paramref name="assignment" />'s
    /// <see cref="GmAssignment.CharacterName" />.
    /// </summary>
    public void UpsertAssignment(GmAssignment assignment)
    {
        ArgumentNullException.ThrowIfNull(assignment);
        string key = Canonical(assignment.CharacterName);
        if (string.IsNullOrEmpty(key))
            throw new ArgumentException("Character name is required.", nameof(assignment));

        lock (_stateStore?.SyncRoot ?? _gate)
        {
            // Stamps the time of this write on the caller's assignment before storing it under the
            // canonical key.
            assignment.UpdatedAtUtc = DateTime.UtcNow;
            _state.Assignments[key] = assignment;
            _assignmentSync.MarkDirty(key);
            // Rows are saved only when a row backend exists, while the section write below runs
            // for any store.
            if (_rowBackend is not null)
                _assignmentSync.SaveChanges(_rowBackend, FeatureKey, _state.Assignments, JsonOptions);
            PersistSettingsLocked();
        }
    }

    /// <summary>Removes the assignment for <paramref name="characterName" />; returns false when absent.</summary>
    public bool RemoveAssignment(string characterName)
    {
        string key = Canonical(characterName);
        if (string.IsNullOrEmpty(key))
            return false;

        lock (_stateStore?.SyncRoot ?? _gate)
        {
            // When the key was absent nothing is marked or written.
            bool removed = _state.Assignments.Remove(key);
            if (removed)
            {
                // The key is marked dirty even though it is gone from the dictionary, so
                // SaveChanges sees the removal.
                _assignmentSync.MarkDirty(key);
                if (_rowBackend is not null)
                    _assignmentSync.SaveChanges(_rowBackend, FeatureKey, _state.Assignments, JsonOptions);
                PersistSettingsLocked();
            }

            return removed;
        }
    }

    /// <summary>Recent GM command audit entries, newest first.</summary>
    public IReadOnlyList<GmCommandAuditEntry> ListAuditEntries(int limit = 100)
    {
        // The limit is clamped to 1..200: 0 or a negative value returns one entry, and 500 returns
        // at most 200.
        lock (_stateStore?.SyncRoot ?? _gate)
            return _state.Audits.OrderByDescending(a => a.TimestampUtc).Take(Math.Clamp(limit, 1, MaxAuditEntries)).ToList();
    }

    /// <summary>
    /// Authorizes a GM-prefixed command execution by <paramref name="characterName" />, audits
    /// the attempt, and mirrors to the ActivityLog.
    /// </summary>
    public (bool Allowed, GmPermission Required) AuthorizeAndAudit(
        string? characterName,
        string? accountLogin,
        string commandKey,
        string fullCommandText)
    {
        // The required permission comes from the command key alone; the character name only
        // selects the assignment.
        GmPermission required = GmCommandPermissionCatalog.Resolve(commandKey);
        string accountKey = Canonical(characterName);
        bool allowed;
        string outcome;

        lock (_stateStore?.SyncRoot ?? _gate)
        {
            // A null or blank name becomes "", which UpsertAssignment never stores, so such
            // callers fall to the listed or legacy branches.
            if (_state.Assignments.TryGetValue(accountKey, out GmAssignment? assignment))
            {
                // Every bit of required must be held. If required has two bits and the assignment
                // holds one, the AND keeps one bit, differs from required, and the call is denied.
                allowed = (assignment.Permissions & required) == required;
                outcome = allowed ? "Allowed" : $"Denied (missing {required})";
            }
            else if (_state.RequireListedForGmCommands)
            {
                allowed = false;
                outcome = "Denied (GM not listed in GM Manager)";
            }
            else
            {
                allowed = true;     // legacy: unlisted GMs keep full access
                outcome = "Allowed (legacy unlisted GM)";
            }

            // The audit entry is added inside the lock, while the activity log is written after it
            // is released.
            AddAuditLocked(characterName, accountLogin, commandKey, fullCommandText, required, allowed, outcome);
        }

        WriteActivityLog(characterName, accountLogin, commandKey, required, allowed, outcome, fullCommandText);
        return (allowed, required);
    }

    /// <summary>Records a command refusal that never reached permission check (bad args, not allowed, etc.).</summary>
    public void AuditRefused(
        string? characterName,
        string? accountLogin,
        string commandKey,
        string fullCommandText,
        string outcome)
    {
        // Refusals are audited as not allowed with the caller's outcome text, still recording the
        // permission the command maps to.
        GmPermission required = GmCommandPermissionCatalog.Resolve(commandKey);
        lock (_stateStore?.SyncRoot ?? _gate)
            AddAuditLocked(characterName, accountLogin, commandKey, fullCommandText, required, false, outcome);

        WriteActivityLog(characterName, accountLogin, commandKey, required, false, outcome, fullCommandText);
    }

    private StoredState LoadInitial()
    {
        // A missing section gives a fresh state, and null collections from stored JSON are
        // replaced below.
        StoredState state = _stateStore?.ReadSection<StoredState>(SectionKey, JsonOptions) ?? new StoredState();
        state.Assignments ??= new Dictionary<string, GmAssignment>(StringComparer.OrdinalIgnoreCase);
        state.Audits ??= new List<GmCommandAuditEntry>();
        // LoadOrMigrate reconciles the row store with the section's assignments before the state
        // is first used.
        if (_rowBackend is not null)
            _assignmentSync.LoadOrMigrate(_rowBackend, FeatureKey, state.Assignments, JsonOptions);
        return state;
    }

    private static string ResolveDefaultPath()
    {
        // A non-blank variable wins; otherwise save/renvolor-state.json under the application base
        // directory is used.
        string? envPath = Environment.GetEnvironmentVariable("RENVOLOR_STATE_PATH");
        if (!string.IsNullOrWhiteSpace(envPath))
            return envPath!;

        return Path.Combine(AppContext.BaseDirectory, "save", "renvolor-state.json");
    }

    private static string Canonical(string? characterName)
    {
        // Null becomes empty, and callers treat an empty result as no character.
        return (characterName ?? string.Empty).Trim().ToLowerInvariant();
    }

    private void AddAuditLocked(
        string? characterName,
        string? accountLogin,
        string commandKey,
        string fullCommandText,
        GmPermission required,
        bool allowed,
        string outcome)
    {
        // Command text keeps its first 200 characters, so a 350-character command is stored as
        // 200.
        _state.Audits.Add(new GmCommandAuditEntry
        {
            TimestampUtc = DateTime.UtcNow,
            GmCharacter = characterName,
            Account = accountLogin,
            Command = commandKey,
            CommandText = fullCommandText.Length > 200 ? fullCommandText[..200] : fullCommandText,
            RequiredPermission = required,
            Allowed = allowed,
            Outcome = outcome
        });

        // Entries are appended, so the oldest sit at the front; trimming from index 0 keeps the
        // newest 200, and adding the 201st drops one.
        if (_state.Audits.Count > MaxAuditEntries)
            _state.Audits.RemoveRange(0, _state.Audits.Count - MaxAuditEntries);

        // Every audit, allowed or refused, rewrites the whole section.
        PersistSettingsLocked();
    }

    /// <summary>
    /// Shape of the gmManager section as serialized, also used as the live state.
    /// </summary>
    private sealed class StoredState
    {
        public bool RequireListedForGmCommands { get; set; }
        public Dictionary<string, GmAssignment> Assignments { get; set; } = new(StringComparer.OrdinalIgnoreCase);
        public List<GmCommandAuditEntry> Audits { get; set; } = new();
    }

    private void PersistSettingsLocked()
    {
        // Does nothing for a memory-only store.
        _stateStore?.WriteSection(SectionKey, _state, JsonOptions);
    }

    private void WriteActivityLog(
        string? characterName,
        string? accountLogin,
        string commandKey,
        GmPermission required,
        bool allowed,
        string outcome,
        string fullCommandText)
    {
        // Skipped only when there is neither a state store nor a log file name; with a store but
        // no name, a null name is passed on.
        if (_stateStore is null && string.IsNullOrWhiteSpace(_activityLogFileName))
            return;

        var entry = new ActivityLogEntry
        {
            TimestampUtc = DateTime.UtcNow,
            Kind = ActivityKind.Administration,
            Account = accountLogin,
            Character = characterName,
            PartnerCharacter = "GM Command",
            ItemSummary = commandKey,
            Details = $"{outcome} | Perm: {required} | Cmd: {(fullCommandText.Length > 120 ? fullCommandText[..120] : fullCommandText)}"
        };

        // Every call passes a retention of 30 days.
        ActivityLogPlugIn.RecordExternal(entry, _activityLogFileName, retentionDays: 30);
    }
}
