using System.Linq;
using System.Text.Json;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Persistence;

namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>Soft-delete log written straight to the shared state storage as the <c>accounts.softDelete</c>
/// feature family - keyed by normalized login name, one row per record. It goes through the game's own
/// <see cref="RenvolorFeatureRow"/>/<see cref="IRenvolorPlayerStateRowBackend"/> rows rather than a private file, so the
/// archive is visible to whatever reads the same persistence backend. The row collection is the source of
/// truth.</summary>
public sealed class AccountDeletionStore
{
    /// <summary>
    /// This family holds one row per soft-deleted account plus one settings row under
    /// SettingsRowKey, so every reader of it has to skip that settings row.
    /// </summary>
    public const string FeatureKey = "accounts.softDelete";

    /// <summary>Retention-days config rides through the same backing store, under a reserved
    /// never-a-login scope id - no sidecar file.</summary>
    private const string SettingsRowKey = "__settings__";

    /// <summary>
    /// A missing settings row or unreadable JSON falls back to 30 days. Stored values are clamped
    /// again on read, so a row written with 0 reads as 1 and one written with 5000 reads as 3650.
    /// </summary>
    public static int GetRetentionDays(string? statePath = null)
    {
        lock (Gate)
        {
            var backend = RenvolorPlayerStateRowStoreRegistry.GetBackend(ResolvePath(statePath));
            backend.EnsureSchema();
            // This scans every row in the family to find the one settings row, so its cost grows
            // with the number of deletion records.
            var row = backend.LoadAll(FeatureKey).FirstOrDefault(r => string.Equals(r.ScopeId, SettingsRowKey, StringComparison.Ordinal));
            if (row is null)
                return DefaultRetentionDays;
            try
            {
                var settings = JsonSerializer.Deserialize<DeletionSettings>(row.PayloadJson, JsonOptions);
                // A payload of JSON null deserializes to null and also yields the default.
                return Math.Clamp(settings?.RetentionDays ?? DefaultRetentionDays, MinRetentionDays, MaxRetentionDays);
            }
            catch (JsonException)
            {
                return DefaultRetentionDays;
            }
        }
    }

    public static void SetRetentionDays(int days, string? statePath = null)
    {
        // Clamped outside the lock because it touches no shared state. For example, -5 is stored
        // as 1.
        var clamped = Math.Clamp(days, MinRetentionDays, MaxRetentionDays);
        lock (Gate)
        {
            var backend = RenvolorPlayerStateRowStoreRegistry.GetBackend(ResolvePath(statePath));
            backend.EnsureSchema();
            var row = new RenvolorFeatureRow(FeatureKey, SettingsRowKey, JsonSerializer.Serialize(new DeletionSettings { RetentionDays = clamped }, JsonOptions), DateTime.UtcNow, null);
            // The first list holds rows to write and the second holds (family, scope id) keys to
            // delete. That second list stays empty here.
            backend.UpsertBatch([row], []);
        }
    }

    public static List<DeletedAccountRecord> LoadAll(string? statePath = null)
    {
        lock (Gate)
        {
            var backend = RenvolorPlayerStateRowStoreRegistry.GetBackend(ResolvePath(statePath));
            backend.EnsureSchema();
            var records = new List<DeletedAccountRecord>();
            foreach (var row in backend.LoadAll(FeatureKey))
            {
                // The settings row shares this family but is not a deletion record.
                if (string.Equals(row.ScopeId, SettingsRowKey, StringComparison.Ordinal))
                    continue;
                try
                {
                    var record = JsonSerializer.Deserialize<DeletedAccountRecord>(row.PayloadJson, JsonOptions);
                    // Rows that parse to null or lack a login name are dropped rather than shown
                    // as blank entries.
                    if (record is not null && !string.IsNullOrWhiteSpace(record.LoginName))
                        records.Add(record);
                }
                catch (JsonException)
                {
                    // One corrupt row shouldn't hide every other deletion from the panel.
                }
            }
            // Returned newest deletion first.
            return [.. records.OrderByDescending(r => r.DeletedAtUtc)];
        }
    }

    public static void Upsert(DeletedAccountRecord record, string? statePath = null)
    {
        ArgumentNullException.ThrowIfNull(record);
        lock (Gate)
        {
            var backend = RenvolorPlayerStateRowStoreRegistry.GetBackend(ResolvePath(statePath));
            backend.EnsureSchema();
            // The scope id is the trimmed, lower-cased login, so "Alice " and "alice" address one
            // row. The payload keeps LoginName exactly as passed in. The row time is the deletion
            // time, not the moment of writing.
            var row = new RenvolorFeatureRow(FeatureKey, record.LoginName.Trim().ToLowerInvariant(), JsonSerializer.Serialize(record, JsonOptions), record.DeletedAtUtc, null);
            backend.UpsertBatch([row], []);
        }
    }

    public static void Remove(string loginName, string? statePath = null)
    {
        if (string.IsNullOrWhiteSpace(loginName))
            return;
        lock (Gate)
        {
            var backend = RenvolorPlayerStateRowStoreRegistry.GetBackend(ResolvePath(statePath));
            backend.EnsureSchema();
            // The key must be normalized the same way as in Upsert, otherwise the delete targets a
            // scope id that never existed.
            backend.UpsertBatch([], [(FeatureKey, loginName.Trim().ToLowerInvariant())]);
        }
    }

    public static DeletedAccountRecord? FindByLogin(string loginName, string? statePath = null)
    {
        if (string.IsNullOrWhiteSpace(loginName))
            return null;
        // This matches against the LoginName stored in the payload, ignoring case, not against the
        // scope id. The lock is taken inside LoadAll.
        return LoadAll(statePath).FirstOrDefault(r => string.Equals(r.LoginName, loginName.Trim(), StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>Tombstone for a soft-deleted account that has been purged, so the panel's soft-delete view can
    /// show "purged" instead of the row just vanishing. Name/time only, no other account fields.</summary>
    public static void RecordPurgedTombstone(string loginName, DateTime utcNow, string? statePath = null)
    {
        if (string.IsNullOrWhiteSpace(loginName))
            return;
        lock (Gate)
        {
            var backend = RenvolorPlayerStateRowStoreRegistry.GetBackend(ResolvePath(statePath));
            backend.EnsureSchema();
            var normalized = loginName.Trim().ToLowerInvariant();
            // The payload carries only the normalized name and the purge time, with no other
            // account fields.
            var row = new RenvolorFeatureRow(TombstoneFeatureKey, normalized, JsonSerializer.Serialize(new { normalized, purgedAtUtc = utcNow }, JsonOptions), utcNow, null);
            backend.UpsertBatch([row], []);
        }
    }

    public static bool IsPurgedTombstone(string loginName, string? statePath = null)
    {
        if (string.IsNullOrWhiteSpace(loginName))
            return false;
        lock (Gate)
        {
            var backend = RenvolorPlayerStateRowStoreRegistry.GetBackend(ResolvePath(statePath));
            backend.EnsureSchema();
            var normalized = loginName.Trim().ToLowerInvariant();
            // Tombstones live in their own family, so they never appear in LoadAll and need no
            // settings-row filter.
            return backend.LoadAll(TombstoneFeatureKey).Any(r => string.Equals(r.ScopeId, normalized, StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>Last server sign-in, keyed by normalized login name - written straight through the same backing
    /// store, no separate sidecar file, as its own feature family.</summary>
    public const string LastLoginFeatureKey = "accounts.lastLogin";

    public static void RecordLastLogin(string loginName, DateTime utcNow, string? statePath = null)
    {
        if (string.IsNullOrWhiteSpace(loginName))
            return;
        lock (Gate)
        {
            var backend = RenvolorPlayerStateRowStoreRegistry.GetBackend(ResolvePath(statePath));
            backend.EnsureSchema();
            var normalized = loginName.Trim().ToLowerInvariant();
            // Readers take the time from the row's UpdatedAtUtc. The payload copy of the timestamp
            // is not read by LoadLastLogins.
            var row = new RenvolorFeatureRow(LastLoginFeatureKey, normalized, JsonSerializer.Serialize(new { lastLoginUtc = utcNow }, JsonOptions), utcNow, null);
            backend.UpsertBatch([row], []);
        }
    }

    public static Dictionary<string, DateTime> LoadLastLogins(string? statePath = null)
    {
        lock (Gate)
        {
            var backend = RenvolorPlayerStateRowStoreRegistry.GetBackend(ResolvePath(statePath));
            backend.EnsureSchema();
            var result = new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);
            foreach (var row in backend.LoadAll(LastLoginFeatureKey))
                result[row.ScopeId] = row.UpdatedAtUtc;
            return result;
        }
    }

    /// <remarks>Resolves the configured state path to a full path, or the default state file when none is
    /// given.</remarks>
    private static string ResolvePath(string? statePath) =>
        RenvolorStateStore.ResolveStateFilePath(string.IsNullOrWhiteSpace(statePath) ? "renvolor-state.json" : statePath.Trim())
        ?? Path.GetFullPath("renvolor-state.json");

    /// <summary>
    /// Kept apart from FeatureKey so purged tombstones don't mix with live soft-delete records.
    /// </summary>
    public const string TombstoneFeatureKey = "accounts.purgedTombstones";

    // ---------------------------- Account deletion settings + log

    /// <summary>Default soft-delete retention window: how long a deleted account's log entry is kept before it is
    /// purged. Configurable from the panel between one day and ten years.</summary>
    private const int DefaultRetentionDays = 30;
    /// <summary>
    /// These bounds are enforced both when the setting is written and when it is read.
    /// </summary>
    private const int MinRetentionDays = 1;
    private const int MaxRetentionDays = 3650;

    /// <summary>
    /// Stored payloads use camelCase names such as "retentionDays" and "loginName". Matching is
    /// case-sensitive by default, so changing this policy would stop existing rows from binding.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new() { PropertyNamingPolicy = JsonNamingPolicy.CamelCase };
    /// <summary>
    /// One process-wide lock serializes every call in this class, whatever state path is passed.
    /// </summary>
    private static readonly object Gate = new();

    /// <summary>
    /// Serialized whole as the row payload, so renaming a property orphans that field in rows
    /// already stored.
    /// </summary>
    public sealed class DeletedAccountRecord
    {
        public string LoginName { get; set; } = string.Empty;
        public DateTime DeletedAtUtc { get; set; }
        public string DeletedBy { get; set; } = string.Empty;
        public AccountState PreviousState { get; set; }
        public string Reason { get; set; } = string.Empty;
        public DateTime PurgeAfterUtc { get; set; }
    }

    private sealed class DeletionSettings
    {
        /// <summary>
        /// This default applies when the stored JSON has no retentionDays property.
        /// </summary>
        public int RetentionDays { get; set; } = DefaultRetentionDays;
    }
}
