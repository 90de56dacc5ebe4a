using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace RENVOLOR.GameLogic.PlugIns.BugReports
{
    /// <summary>JSON section wrapper for bug reports.</summary>
    public sealed class BugReportStoreData
    {
        public int AutoServerCount { get; set; }

        /// <summary>Next human report number (starts at 1).</summary>
        public int NextNumber { get; set; } = 1;

        /// <summary>All submitted human reports.</summary>
        public List<BugReport> Reports { get; set; } = new();

        /// <summary>Next auto error number (starts at 1).</summary>
        public int NextAutoNumber { get; set; } = 1;

        /// <summary>Collected auto‑error groups, persisted across restarts.</summary>
        public List<AutoErrorGroup> AutoGroups { get; set; } = new();

        /// <summary>Yyyy-MM-dd (local) of the last daily auto‑count reset.</summary>
        public string AutoDay { get; set; } = string.Empty;

        /// <summary>Account counts per key in the current day.</summary>
        public Dictionary<string, int> AutoAccountCounts { get; set; } = new();
    }

    /// <summary>
    /// JSON‑backed store for human reports and auto‑collected error groups.
    /// </summary>
    public sealed class BugReportStore
    {
        /// <summary>Section key in the JSON state file.</summary>
        private const string SectionKey = "bugReports";
        /// <summary>Compact (non-indented) JSON options for section values.</summary>
        private static readonly System.Text.Json.JsonSerializerOptions JsonOptions = new() { WriteIndented = false };

        private readonly RenvolorStateStore _store;

        private BugReportStore(RenvolorStateStore store) => _store = store;

        /// <summary>Opens (or falls back) the state file for reads/writes.</summary>
        public static BugReportStore Open(string filePath)
        {
            // A blank path skips opening, and a null result from Open also falls back. Each
            // fallback gets a new GUID-named temp file, so two fallback stores never share data.
            var store = string.IsNullOrWhiteSpace(filePath) ? null : RenvolorStateStore.Open(filePath);
            store ??= new RenvolorStateStore(System.IO.Path.Combine(
                System.IO.Path.GetTempPath(), "renvolor-bugs-" + System.Guid.NewGuid().ToString("N") + ".json"));
            return new BugReportStore(store);
        }

        /// <summary>Thread-safe read against sanitized snapshot data.</summary>
        public TResult Read<TResult>(System.Func<BugReportStoreData, TResult> reader)
        {
            // Takes the same lock as Mutate, because the sanitize pass may write the section even
            // during a read.
            lock (_store.SyncRoot)
            {
                return reader(this.ReadSanitizedData());
            }
        }

        /// <summary>
        /// Atomically load the section, let <paramref name="mutator"/> change it (plus
        /// return any result), and persist only when it reports a change.
        /// </summary>
        public TResult Mutate<TResult>(System.Func<BugReportStoreData, ValueTuple<bool, TResult>> mutator)
        {
            lock (_store.SyncRoot)
            {
                var data = this.ReadSanitizedData();
                var (dirty, result) = mutator(data);
                // Changes are written only when the mutator reports them. Edits made while
                // returning false are not saved by this call.
                if (dirty)
                    _store.WriteSection(SectionKey, data, JsonOptions);
                return result;
            }
        }

        // A missing/empty section reads as an empty store. Groups without an approval ID
        // get one here and are cleaned up, so approve/reject keeps working for cards already on disk.
        private BugReportStoreData ReadSanitizedData()
        {
            // A missing section reads as an empty store, with both numbering counters at 1.
            var data = _store.ReadSection<BugReportStoreData>(SectionKey, JsonOptions) ?? new BugReportStoreData();
            var assignedApprovalId = false;
            // Only groups without an approval ID are touched. Once a group has an ID it is never
            // cleaned again, so this runs once per group.
            foreach (var g in data.AutoGroups.Where(g => g.ApprovalId == Guid.Empty))
            {
                g.ApprovalId = Guid.NewGuid();
                // Kind is cleaned first because the fingerprint and message are both derived from
                // the cleaned kind.
                g.Kind = AutoErrorPayload.CleanKind(g.Kind);
                g.Fingerprint = AutoErrorPayload.CleanFingerprint(g.Kind, g.Fingerprint);
                g.Message = AutoErrorPayload.Label(g.Kind);
                // Versions that clean down to an empty string are dropped, and duplicates collapse
                // to one.
                g.Versions = g.Versions.Select(AutoErrorPayload.CleanVersion)
                    .Where(v => v.Length > 0).Distinct().ToList();
                foreach (var sample in g.Samples)
                    AutoErrorPayload.CleanSample(sample);
                // Clearing these timestamps sends the group through approval again.
                g.QueuedUtc = null;
                g.ForwardedUtc = null;
                assignedApprovalId = true;
            }
            // Writing back keeps the new IDs stable. Without it, every read would assign different
            // approval IDs to the same groups.
            if (assignedApprovalId)
            {
                _store.WriteSection(SectionKey, data, JsonOptions);
                _store.WriteSection(SectionKey, data, JsonOptions);
            }

            return data;
        }
    }
}
