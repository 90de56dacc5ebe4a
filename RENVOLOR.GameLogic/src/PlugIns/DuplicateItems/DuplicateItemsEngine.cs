namespace RENVOLOR.GameLogic.PlugIns.DuplicateItems;

/// <summary>The server scan's bookkeeping, kept apart from the role APIs and the file so the duplicate-case rules are
/// unit-tested without a role API call or a file.</summary>
public static class DuplicateItemsEngine
{
    /// <summary>
    /// Records the duplicates a scan saw, in the registry. An unresolved case this scan sees again just gets its items refreshed;
    /// a serial with no case yet gets a new one. Returns the cases created this run.
    /// </summary>
    public static IReadOnlyList<DuplicateItemCase> Record(DuplicateItemsData data, IReadOnlyList<RENVOLOR.Persistence.DuplicateItemRow> rows,
        DateTime utcNow)
    {
        ArgumentNullException.ThrowIfNull(data);
        ArgumentNullException.ThrowIfNull(rows);
        var touched = new List<DuplicateItemCase>();
        // Each serial forms one group, so a serial gets at most one case per scan, however many
        // rows share it.
        foreach (var group in rows.GroupBy(r => r.Serial)) {
            var entries = group.Select(r => new DuplicateItemCaseEntry {
                ItemId = r.ItemId,
                Place = r.Place,
                CharacterName = r.CharacterName ?? string.Empty,
                AccountLogin = r.AccountLogin ?? string.Empty,
                ItemName = r.ItemName,
                Level = r.Level
            }).ToList();
            if (entries.Count < 2) continue; // gone or split since the query

            // This matches resolved cases too. A serial whose case was resolved and clashes again
            // gets no new case and no refresh, so it stays unfrozen.
            var existing = data.Cases.FirstOrDefault(c => c.Serial == group.Key);
            if (existing is null) {
                var created = new DuplicateItemCase {
                    Serial = group.Key,
                    FoundAtUtc = utcNow,
                    Items = entries
                };
                data.Cases.Add(created);
                touched.Add(created);
            } else if (!existing.Resolved) {
                // The item list is replaced, not merged. FoundAtUtc keeps the first sighting, and
                // refreshed cases are not added to the returned list.
                existing.Items = entries;
            }
        }
        // Set even when rows is empty, so a scan that found nothing still counts as a scan.
        data.LastScanUtc = utcNow;
        return touched;
    }

    /// <summary>The serials worth refusing: the ones of an unresolved case.</summary>
    public static HashSet<Guid> FrozenSerials(DuplicateItemsData data)
    {
        ArgumentNullException.ThrowIfNull(data);
        return data.Cases.Where(c => !c.Resolved).Select(c => c.Serial).ToHashSet();
    }

    /// <summary>
    /// Closes a case, so its serial is no longer frozen. Returns whether there was an unresolved case for that serial.
    /// </summary>
    public static bool Resolve(DuplicateItemsData data, Guid serial, string? by, string? note, DateTime utcNow)
    {
        ArgumentNullException.ThrowIfNull(data);
        // Only an open case counts, so resolving the same serial twice returns false the second
        // time.
        var found = data.Cases.FirstOrDefault(c => c.Serial == serial && !c.Resolved);
        if (found is null) return false;

        found.Resolved = true;
        found.ResolvedAtUtc = utcNow;
        found.ResolvedBy = by ?? string.Empty;
        found.Note = note ?? string.Empty;
        return true;
    }
}
