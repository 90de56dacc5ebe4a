/*
 * Registers the economy dashboard as a configurable feature plug-in and defines the daily jewel
 * statement. Capture keeps only eligible accounts and sums jewel pieces across their character
 * inventories and vaults. It then replays activity log entries in time order: loot entries
 * register jewel serials with their piece counts, and pickup entries draw those pieces down and
 * credit them to the picking character. SumBankPiecesAsync adds up the jewel bank separately,
 * awaiting one balance query per eligible account.
 */
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.ActivityLog;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;

namespace RENVOLOR.GameLogic.PlugIns.Economy;

/// <summary>
/// Feature plug-in that persists one player-economy snapshot per Sydney day.
/// </summary>
[PlugIn]
[Display(
    Name = "Economy dashboard",
    Description = "Tracks daily zen, coins, jewels, top holders, drop/sink rates, and sudden-jump anomalies.")]
[Guid("5B9A1F83-2E4D-4A7C-9D31-8E6F0C2B5A19")]
public sealed class EconomyDashboardPlugIn : IFeaturePlugIn,
    ISupportCustomConfiguration<EconomyConfiguration>,
    ISupportDefaultCustomConfiguration
{
    /// <summary>
    /// Initialised with default!, so it stays null until something assigns it.
    /// </summary>
    public EconomyConfiguration Configuration { get; set; } = default!;

    public object CreateDefaultConfig() => new EconomyConfiguration();
}

/// <summary>
/// Daily jewel statement: pieces held in inventories and vaults, pieces in
/// the jewel bank and the characters that picked up the most jewels.
/// </summary>
public sealed record EconomyJewelActivity(
    long InventoryAndVaultPieces,
    bool LogWindowCapped,
    IReadOnlyList<EconomyJewelHunter> Hunters)
{
    // Sums the positive jewel bank balances of all eligible accounts as a long.
    public static async ValueTask<long> SumBankPiecesAsync(
        IPlayerContext context,
        IEnumerable<Account> accounts)
    {
        long total = 0;
        foreach (var account in accounts.Where(ConfiguredJewelCounter.IsEligible))
        {
            var balances = await context.GetJewelBankBalancesAsync(account.GetId()).ConfigureAwait(false);
            // Zero and negative balances are skipped, and each balance is widened to long before
            // summing so a large total does not wrap an int.
            total += balances.Values.Where(pieces => pieces > 0).Sum(pieces => (long)pieces);
        }
        return total;
    }

    private const int MaximumHunterCandidates = 50;

    public long? BankPieces { get; init; }

    internal static EconomyJewelActivity Capture(
        IReadOnlyList<Account> accounts,
        IReadOnlyList<ActivityLogEntry> activity,
        bool logWindowCapped,
        ConfiguredJewelCounter counter)
    {
        var eligibleAccounts = accounts.Where(ConfiguredJewelCounter.IsEligible).ToArray();
        // Maps each login to itself, matched case-insensitively; a pickup whose entry account is
        // not an eligible login is not credited to anyone.
        var characterAccountByKey = eligibleAccounts
            .Select(account => account.LoginName)
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .ToDictionary(
                login => login,
                login => login,
                StringComparer.OrdinalIgnoreCase);
        // OfType drops null inventories or vaults; stackable items count by durability and all
        // others as quantity one.
        var inventoryPieces = eligibleAccounts
            .SelectMany(account => account.Characters.Select(character => character.Inventory).Append(account.Vault))
            .OfType<ItemStorage>()
            .SelectMany(storage => storage.Items)
            .Sum(item => (long)counter.Count(item));

        var currentBySerial = new Dictionary<Guid, int>();
        var pickedByCharacter = new Dictionary<(string Account, string Character), long>();
        // Ordering by timestamp and then by ordinal id makes the replay deterministic; a pickup
        // replayed before its loot entry finds no serial and is ignored.
        foreach (var entry in activity.OrderBy(item => item.TimestampUtc)
            .ThenBy(item => item.Id, StringComparer.Ordinal))
        {
            if (entry.Kind == ActivityKind.Loot)
            {
                foreach (var item in entry.AfterItems ?? [])
                {
                    var pieces = counter.Count(
                        item.Group,
                        item.Number,
                        item.Level,
                        item.Quantity);
                    // TryAdd keeps the first loot count for a serial, so a later loot entry with
                    // the same serial does not refill it.
                    if (item.Serial != Guid.Empty && pieces > 0)
                        currentBySerial.TryAdd(item.Serial, pieces);
                }
            }
            else if (entry.Kind == ActivityKind.Pickup &&
                     entry.BeforeItems is { Length: 1 } before &&
                     entry.PickupQuantity is { } quantity &&
                     currentBySerial.TryGetValue(before[0].Serial, out var current))
            {
                // Capped at what remains: a serial looted as 10 pieces and picked up as 15 credits
                // 10 and leaves 0, so a second pickup then credits nothing.
                var picked = Math.Min(
                    current,
                    counter.Count(before[0].Group, before[0].Number, before[0].Level, quantity));
                currentBySerial[before[0].Serial] = current - picked;
                if (picked > 0 &&
                    characterAccountByKey.TryGetValue(entry.Account, out var account))
                {
                    var key = (account, entry.Character);
                    pickedByCharacter[key] = pickedByCharacter.GetValueOrDefault(key) + picked;
                }
            }
        }

        // Ties on pieces are broken by character name and then by account, both ordinal, so the 50
        // kept are stable from run to run.
        var hunters = pickedByCharacter
            .OrderByDescending(pair => pair.Value)
            .ThenBy(pair => pair.Key.Character, StringComparer.Ordinal)
            .ThenBy(pair => pair.Key.Account, StringComparer.Ordinal)
            .Take(MaximumHunterCandidates)
            .Select(pair => new EconomyJewelHunter(
                pair.Key.Account,
                pair.Key.Character,
                pair.Value))
            .ToArray();
        return new EconomyJewelActivity(inventoryPieces, logWindowCapped, hunters);
    }
}
