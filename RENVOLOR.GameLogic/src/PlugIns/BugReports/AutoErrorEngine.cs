using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace RENVOLOR.GameLogic.PlugIns.BugReports;

/// <summary>
/// Groups automatic client error reports by fingerprint, with daily per-account and
/// per-server quotas, and keeps a few samples of each group.
/// </summary>
public static class AutoErrorEngine
{
    /// <summary>Samples kept with one group, and deliberately enough for a real investigation.</summary>
    public const int MaxSamples = 5;
    /// <summary>
    /// Only the latest 10 distinct client versions are kept per group.
    /// </summary>
    public const int MaxVersions = 10;
    /// <summary>
    /// When a new fingerprint arrives at this count, one group is retired first.
    /// </summary>
    public const int MaxGroups = 500;

    /// <summary>The exact, small set of failures a client is allowed to report.</summary>
    public static readonly IReadOnlyList<string> Kinds = new[]
    {
        "error", "rejection", "packet", "webgl", "disconnect"
    };

    /// <summary>
    /// Only NewGroup and Added change counters or groups. Every other outcome returns a null group.
    /// </summary>
    public enum Outcome { NewGroup, Added, Off, Invalid, AccountCap, ServerCap }

    /// <summary>
    /// Mutates data in place, and cleans the sample in place before it may be stored.
    /// </summary>
    public static (Outcome Outcome, AutoErrorGroup? Group) Submit(BugReportStoreData data,
        string? login, string? fingerprint, AutoErrorSample sample, BugReportsConfiguration configuration,
        DateTime nowUtc, TimeZoneInfo sydney)
    {
        ArgumentNullException.ThrowIfNull(data);
        ArgumentNullException.ThrowIfNull(sample);
        ArgumentNullException.ThrowIfNull(configuration);
        if (!configuration.AutomaticReports)
            return (Outcome.Off, null);
        // Kind must match an entry of Kinds exactly, case included, so "Error" is Invalid.
        if (string.IsNullOrWhiteSpace(fingerprint) || string.IsNullOrWhiteSpace(login) || !Kinds.Contains(sample.Kind))
            return (Outcome.Invalid, null);

        // Groups are matched on the cleaned fingerprint, not on the raw one the client sent.
        string print = AutoErrorPayload.CleanFingerprint(sample.Kind, fingerprint);
        AutoErrorPayload.CleanSample(sample);

        // The daily counters reset with the local day. Persisting the day means a restart is
        // not mistaken for a new day and does not hand the same clients another quota.
        var season = TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(nowUtc, DateTimeKind.Utc), sydney);
        string day = season.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        if (data.AutoDay != day)
        {
            data.AutoDay = day;
            data.AutoAccountCounts.Clear();
            data.AutoServerCount = 0;
        }

        // Case-insensitively on the account, so capitalisation cannot create another quota.
        string account = login.Trim().ToLowerInvariant();
        // An account not yet seen today counts as 0 used.
        int used = data.AutoAccountCounts.GetValueOrDefault(account);
        // Limits are held to 0..100 per account and 0..10000 per server, and a limit of 0 rejects
        // every report. The account cap is checked first.
        if (used >= Math.Clamp(configuration.AutomaticDailyLimitPerAccount, 0, 100))
            return (Outcome.AccountCap, null);
        if (data.AutoServerCount >= Math.Clamp(configuration.AutomaticDailyLimitPerServer, 0, 10000))
            return (Outcome.ServerCap, null);

        // Both counters rise only after both caps have passed.
        data.AutoAccountCounts[account] = used + 1;
        data.AutoServerCount++;
        sample.ReceivedUtc = nowUtc;
        AutoErrorGroup? group = data.AutoGroups.FirstOrDefault(g => g.Fingerprint == print);
        Outcome outcome = Outcome.Added;
        if (group is null)
        {
            // Trimming before the add keeps the list at no more than MaxGroups.
            if (data.AutoGroups.Count >= MaxGroups)
                Trim(data);
            // The number only ever increases, so a retired group's id is never reused.
            group = new AutoErrorGroup { Id = "E" + data.NextAutoNumber++, ApprovalId = Guid.NewGuid(),
                Fingerprint = print, Kind = sample.Kind, Message = sample.Message,
                FirstSeenUtc = nowUtc };
            data.AutoGroups.Add(group);
            outcome = Outcome.NewGroup;
        }

        // Count includes reports for Ignored groups, even though they keep no new samples.
        group.Count++;
        group.LastSeenUtc = nowUtc;
        if (!group.Accounts.Contains(account))
            group.Accounts.Add(account);
        // An empty version is not recorded. Past MaxVersions, the earliest recorded version is
        // dropped.
        if (sample.Version.Length > 0 && !group.Versions.Contains(sample.Version))
        {
            group.Versions.Add(sample.Version);
            if (group.Versions.Count > MaxVersions)
                group.Versions.RemoveAt(0);
        }

        // A repeat after a fix is a regression, and must not vanish into an "already fixed"
        // group. Ignored means exactly what it says.
        if (group.Status == AutoErrorStatus.Fixed)
        {
            group.Status = AutoErrorStatus.Open;
            group.Reopened = true;
        }
        if (group.Status != AutoErrorStatus.Ignored)
        {
            group.Samples.Add(sample);
            if (group.Samples.Count > MaxSamples)
                group.Samples.RemoveAt(0);
        }
        return (outcome, group);
    }

    /// <summary>
    /// Any status other than Open clears Reopened, while setting Open keeps it as it was.
    /// </summary>
    public static AutoErrorGroup? SetStatus(BugReportStoreData data, string id, AutoErrorStatus status)
    {
        AutoErrorGroup? group = Find(data, id);
        if (group is null)
            return null;
        group.Status = status;
        if (status != AutoErrorStatus.Open)
            group.Reopened = false;
        return group;
    }

    /// <summary>
    /// Equal counts are ordered by the most recently seen first.
    /// </summary>
    public static List<AutoErrorGroup> ByCount(BugReportStoreData data) =>
        data.AutoGroups.OrderByDescending(g => g.Count).ThenByDescending(g => g.LastSeenUtc).ToList();

    public static AutoErrorGroup? Find(BugReportStoreData data, string? id)
    {
        if (string.IsNullOrWhiteSpace(id)) return null;
        // The id is trimmed and compared case-insensitively, so " e12" finds "E12".
        return data.AutoGroups.FirstOrDefault(g => string.Equals(g.Id, id.Trim(), StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>The approved summary the GM portal may forward; samples are never included.</summary>
    public static JsonObject HubMessage(AutoErrorGroup group, string season)
    {
        // The kind and fingerprint are cleaned again here, so only cleaned values leave in the
        // message.
        string kind = AutoErrorPayload.CleanKind(group.Kind);
        return new()
        {
            ["kind"] = "auto-error", ["approval"] = group.ApprovalId.ToString("N"), ["season"] = season,
            ["errorKind"] = kind,
            ["fingerprint"] = AutoErrorPayload.CleanFingerprint(kind, group.Fingerprint),
            ["count"] = group.Count
        };
    }

    private static void Trim(BugReportStoreData data)
    {
        // Retires the first group that is no longer open, or else the oldest group.
        AutoErrorGroup? target = data.AutoGroups.FirstOrDefault(g => g.Status != AutoErrorStatus.Open) ?? data.AutoGroups[0];
        // Ignored and Fixed groups both count as not open and are taken in list order.
        data.AutoGroups.Remove(target);
    }
}
