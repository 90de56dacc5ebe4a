using System.Text.Json;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.ActivityLog;
using RENVOLOR.GameLogic.PlugIns.JewelBank;

namespace RENVOLOR.GameLogic.PlugIns.Economy;

/// <summary>
/// Keeps the daily economy snapshots of the <see cref="EconomyDashboardPlugIn"/> in a section of the
/// shared state file: one snapshot per day of the operator's time zone, kept for the retention days.
/// </summary>
public sealed class EconomyStore
{
    private const string SectionKey = "economy";

    private const int TopHolderCount = 10;

    /// <summary>The most activity log entries one capture reads; a full window is marked as capped.</summary>
    private const int ActivityWindow = 101;

    private static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = false };

    private readonly RenvolorStateStore _store;

    private EconomyStore(RenvolorStateStore store) => _store = store;

    /// <summary>Opens the file the configuration names (no file: a fresh temporary file).</summary>
    /// <param name="fileName">The state file.</param>
    /// <returns>The store.</returns>
    public static EconomyStore Open(string? fileName)
    {
        var store = string.IsNullOrWhiteSpace(fileName) ? null : RenvolorStateStore.Open(fileName);
        store ??= new RenvolorStateStore(Path.Combine(Path.GetTempPath(), $"renvolor-economy-{Guid.NewGuid():N}.json"));
        return new EconomyStore(store);
    }

    /// <summary>Loads the snapshots of the most recent days, oldest first.</summary>
    /// <param name="maxDays">The most days to load.</param>
    /// <returns>The snapshots in chronological order.</returns>
    public IReadOnlyList<EconomyDailySnapshot> LoadSnapshots(int maxDays)
    {
        var snapshots = this.Load();
        return snapshots.Skip(Math.Max(0, snapshots.Count - maxDays)).ToList();
    }

    /// <summary>Reads the latest snapshot that holds a jewel statement.</summary>
    /// <returns>The snapshot, or null when none was captured.</returns>
    public EconomyDailySnapshot? ReadLatestJewelSnapshot()
        => this.Load().LastOrDefault(snapshot => snapshot.JewelActivity is not null);

    /// <summary>
    /// Captures the snapshot of today from the accounts, the external assets and today's activity log,
    /// flags the jumps against the previous day, and stores it in place of an earlier capture of today.
    /// </summary>
    /// <param name="accounts">All accounts; bots, templates and banned accounts are left out.</param>
    /// <param name="externalTotals">Assets held outside the accounts, per account.</param>
    /// <param name="configuration">The economy configuration (thresholds, retention).</param>
    /// <param name="nowUtc">The current time.</param>
    /// <param name="gameConfiguration">The game configuration whose jewel mixes tell the jewels apart.</param>
    /// <param name="jewelBank">The jewel bank configuration, or null when the bank is off.</param>
    /// <param name="bankJewels">The jewel pieces held in the bank, or null when not summed.</param>
    /// <param name="operatorZone">The time zone whose day a snapshot stands for.</param>
    /// <returns>The stored snapshot.</returns>
    public EconomyDailySnapshot CaptureSnapshot(
        IReadOnlyList<Account> accounts,
        IReadOnlyList<EconomyAccountTotals> externalTotals,
        EconomyConfiguration configuration,
        DateTime nowUtc,
        GameConfiguration? gameConfiguration,
        JewelBankConfiguration? jewelBank,
        long? bankJewels,
        TimeZoneInfo operatorZone)
    {
        var counter = new ConfiguredJewelCounter(
            gameConfiguration?.JewelMixes ?? [],
            jewelBank?.Jewels.Where(jewel => jewel.Enabled).Select(jewel => (jewel.Group, jewel.Number)) ?? []);
        var localNow = RenvolorStateStore.ToTimeZone(nowUtc, operatorZone);
        var dayStartUtc = TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(localNow.Date, DateTimeKind.Unspecified), operatorZone);

        var totals = new Dictionary<string, EconomyAccountTotals>(StringComparer.OrdinalIgnoreCase);
        foreach (var account in accounts.Where(ConfiguredJewelCounter.IsEligible))
        {
            var items = account.Characters.Select(character => character.Inventory).Append(account.Vault)
                .OfType<ItemStorage>().SelectMany(storage => storage.Items).ToList();
            var row = GetRow(totals, account.LoginName);
            row.Zen += account.Characters.Sum(character => (long)(character.Inventory?.Money ?? 0)) + (account.Vault?.Money ?? 0);
            row.Coins += (long)account.WCoinC + account.WCoinP + account.GoblinPoints;
            row.Jewels += items.Sum(counter.Count);
            row.ValuableItems += items.Count(item => item.IsExcellent() || item.IsAncient());
        }

        foreach (var external in externalTotals)
        {
            var row = GetRow(totals, external.AccountLogin);
            row.Zen += external.Zen;
            row.Coins += external.Coins;
            row.Jewels += external.Jewels;
            row.ValuableItems += external.ValuableItems;
        }

        var activity = ActivityLogStore.Open(this._store.FilePath).QueryRecent(dayStartUtc, ActivityWindow);
        var snapshot = new EconomyDailySnapshot
        {
            DateSydney = localNow.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture),
            CapturedAtUtc = nowUtc,
            AccountCount = totals.Count,
            TotalZen = totals.Values.Sum(row => row.Zen),
            TotalCoins = totals.Values.Sum(row => row.Coins),
            TotalJewels = (int)Math.Min(int.MaxValue, totals.Values.Sum(row => (long)row.Jewels)),
            TotalValuableItems = totals.Values.Sum(row => row.ValuableItems),
            JewelActivity = EconomyJewelActivity.Capture(accounts, activity, activity.Count >= ActivityWindow, counter) with { BankPieces = bankJewels },
            DropsPickedPerDay = activity.Count(entry => entry.Kind == ActivityKind.Pickup),
            ChaosMixesPerDay = activity.Count(entry => entry.Kind == ActivityKind.ChaosMix),
            NpcBuyZenSinkPerDay = activity.Where(entry => entry.Kind == ActivityKind.NpcBuy).Sum(entry => Math.Abs(entry.ZenDelta)),
            NpcSellZenDropPerDay = activity.Where(entry => entry.Kind == ActivityKind.NpcSell).Sum(entry => Math.Abs(entry.ZenDelta)),
            TopHolders = totals.Values.OrderByDescending(row => row.Zen).ThenBy(row => row.AccountLogin, StringComparer.Ordinal).Take(TopHolderCount).ToList(),
            AccountSamples = totals.Values.OrderBy(row => row.AccountLogin, StringComparer.Ordinal).ToList(),
        };

        lock (this._store.SyncRoot)
        {
            var snapshots = this.Load();
            snapshots.RemoveAll(existing => existing.DateSydney == snapshot.DateSydney);
            if (snapshots.LastOrDefault(existing => string.CompareOrdinal(existing.DateSydney, snapshot.DateSydney) < 0) is { } previous)
            {
                snapshot.Anomalies = FindAnomalies(previous, snapshot, configuration);
            }

            var oldest = localNow.Date.AddDays(-configuration.RetentionDays).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            snapshots.RemoveAll(existing => string.CompareOrdinal(existing.DateSydney, oldest) < 0);
            snapshots.Add(snapshot);
            snapshots.Sort((a, b) => string.CompareOrdinal(a.DateSydney, b.DateSydney));
            this._store.WriteSection(SectionKey, snapshots, JsonOptions);
        }

        return snapshot;
    }

    private static EconomyAccountTotals GetRow(Dictionary<string, EconomyAccountTotals> totals, string login)
    {
        if (!totals.TryGetValue(login, out var row))
        {
            row = new EconomyAccountTotals { AccountLogin = login };
            totals[login] = row;
        }

        return row;
    }

    /// <summary>
    /// Flags each global and per-account Zen, Coins and Jewels value that rose by at least the threshold
    /// percent and at least the minimum delta since the previous snapshot.
    /// </summary>
    private static List<EconomyAnomaly> FindAnomalies(EconomyDailySnapshot previous, EconomyDailySnapshot current, EconomyConfiguration configuration)
    {
        var anomalies = new List<EconomyAnomaly>();
        void Check(string scope, string login, string metric, long before, long after, long minDelta)
        {
            var delta = after - before;
            var percent = before > 0 ? delta * 100.0 / before : 100.0 * (delta > 0 ? 1 : 0);
            if (delta >= minDelta && percent >= configuration.AnomalyJumpPercentThreshold)
            {
                anomalies.Add(new EconomyAnomaly { DateSydney = current.DateSydney, Scope = scope, AccountLogin = login, Metric = metric, PreviousValue = before, NewValue = after, PercentIncrease = percent });
            }
        }

        void CheckAll(string scope, string login, (long Zen, long Coins, long Jewels) before, (long Zen, long Coins, long Jewels) after)
        {
            Check(scope, login, "Zen", before.Zen, after.Zen, configuration.AnomalyMinZenDelta);
            Check(scope, login, "Coins", before.Coins, after.Coins, configuration.AnomalyMinCoinDelta);
            Check(scope, login, "Jewels", before.Jewels, after.Jewels, configuration.AnomalyMinJewelDelta);
        }

        CheckAll("Global", string.Empty, (previous.TotalZen, previous.TotalCoins, previous.TotalJewels), (current.TotalZen, current.TotalCoins, current.TotalJewels));
        var before = previous.AccountSamples.ToDictionary(row => row.AccountLogin, StringComparer.OrdinalIgnoreCase);
        foreach (var row in current.AccountSamples)
        {
            if (before.TryGetValue(row.AccountLogin, out var old))
            {
                CheckAll("Account", row.AccountLogin, (old.Zen, old.Coins, old.Jewels), (row.Zen, row.Coins, row.Jewels));
            }
        }

        return anomalies;
    }

    private List<EconomyDailySnapshot> Load()
    {
        lock (this._store.SyncRoot)
        {
            return this._store.ReadSection<List<EconomyDailySnapshot>>(SectionKey, JsonOptions) ?? [];
        }
    }
}
