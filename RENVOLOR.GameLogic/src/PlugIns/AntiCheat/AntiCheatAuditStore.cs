/*
 * Keeps anti-cheat violation entries as one list in a section of a shared state file, stored
 * newest first and trimmed to a clamped cap on each append. Every read-modify-write runs under the
 * store's SyncRoot, so two appends on the same store cannot interleave between read and write.
 * Open uses the configured path or falls back to a fresh temporary file.
 */
using System.Globalization;
using System.Text.Json;

namespace RENVOLOR.GameLogic.PlugIns.AntiCheat
{
    /// <summary>
    /// Persists a capped, most-recent-first audit log of anti-cheat authority violations in the
    /// shared unified <see cref="RenvolorStateStore"/> file under the <c>antiCheatAudit</c> key.
    /// </summary>
    public sealed class AntiCheatAuditStore
    {
        private const string SectionKey = "antiCheatAudit";
        private static readonly JsonSerializerOptions JsonOptions = new()
        {
            WriteIndented = false
        };

        private readonly RenvolorStateStore _store;

        private AntiCheatAuditStore(RenvolorStateStore store)
        {
            _store = store;
        }

        public static AntiCheatAuditStore Open(string filePath)
        {
            var store = string.IsNullOrWhiteSpace(filePath)
                ? null
                : RenvolorStateStore.Open(filePath, null);

            // A blank path, or a null result from Open, lands here; the new GUID in the name gives
            // each such store its own new file.
            store ??= new RenvolorStateStore(Path.Combine(Path.GetTempPath(), $"renvolor-anticheat-{Guid.NewGuid():N}.json"), null);
            return new AntiCheatAuditStore(store);
        }

        public List<AntiCheatViolationEntry> ListRecent()
        {
            lock (_store.SyncRoot)
            {
                var all = _store.ReadSection<List<AntiCheatViolationEntry>>(SectionKey, JsonOptions) ?? new List<AntiCheatViolationEntry>();
                // Sorting on read by UTC time keeps the result newest first even if stored entries
                // are out of order.
                return all.OrderByDescending(x => x.OccurredAtUtc).ToList();
            }
        }

        public void Append(AntiCheatViolationEntry entry, int maxEntries)
        {
            ArgumentNullException.ThrowIfNull(entry);
            lock (_store.SyncRoot)
            {
                var all = _store.ReadSection<List<AntiCheatViolationEntry>>(SectionKey, JsonOptions) ?? new List<AntiCheatViolationEntry>();
                // A local time string the caller already set is kept; otherwise it is derived from
                // OccurredAtUtc in the zone ResolveTimeZone(null) returns.
                if (string.IsNullOrWhiteSpace(entry.OccurredAtSydney))
                {
                    var syd = RenvolorStateStore.ToTimeZone(entry.OccurredAtUtc, RenvolorStateStore.ResolveTimeZone(null));
                    entry.OccurredAtSydney = syd.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                }

                // Inserting at index 0 keeps the list newest first, so the trim below drops the
                // oldest entries.
                all.Insert(0, entry);

                // The cap is clamped to 10..5000: maxEntries 0 or 3 keeps 10 and 9000 keeps 5000;
                // with 12 entries and a limit of 10, the last 2 (oldest) are removed.
                var limit = Math.Clamp(maxEntries, 10, 5000);
                if (all.Count > limit)
                {
                    all.RemoveRange(limit, all.Count - limit);
                }

                _store.WriteSection(SectionKey, all, JsonOptions);
            }
        }

        public void Clear()
        {
            lock (_store.SyncRoot)
            {
                // Writes an empty list instead of removing the section, so ListRecent afterwards
                // returns an empty list.
                _store.WriteSection(SectionKey, new List<AntiCheatViolationEntry>(), JsonOptions);
            }
        }
    }
}
