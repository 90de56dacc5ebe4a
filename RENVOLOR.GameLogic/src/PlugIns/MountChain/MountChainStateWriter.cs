using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic.PlugIns.MountChain;

/// <summary>
/// Serialization helpers for the Mount Chain client contract.
/// </summary>
public static class MountChainStateWriter
{
    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        Encoder = JavaScriptEncoder.Default,
        WriteIndented = false
    };

    /// <summary>
    /// Reads the plain backpack slots. Equipped gear and store slots are excluded.
    /// </summary>
    public static List<MountBagItem> ReadBag(Player player, Func<Item, bool>? isLocked = null)
    {
        IInventoryStorage? inventory = player.Inventory;
        if (inventory == null)
        {
            // A player without inventory storage gets an empty bag, so every owned count is zero
            // and no craft check sees any items.
            return [];
        }

        // Only slots from EquippableSlotsCount up to, but not including, FirstStoreItemSlotIndex
        // are kept. Items without a Definition are dropped, which is what lets the Definition!
        // dereference below hold. Locked is false whenever no isLocked predicate is given.
        return inventory.Items
            .Where(item => item.Definition != null
                && item.ItemSlot >= InventoryConstants.EquippableSlotsCount
                && item.ItemSlot < InventoryConstants.FirstStoreItemSlotIndex)
            .Select(item => new MountBagItem(
                item.ItemSlot,
                item.Definition!.Group,
                item.Definition.Number,
                item.Level,
                isLocked != null && isLocked(item)))
            .ToList();
    }

    /// <summary>The same contract without any player-specific data.</summary>
    public static string WritePublic(MountChainEngine engine)
    {
        return WritePayload(engine, login: null, bag: null, playerZen: null, notice: null);
    }

    /// <summary>
    /// Per-player frame: catalogue + craftability + owned/active/unlocked + bag +
    /// Zen, plus an optional notice.
    /// </summary>
    public static string WriteForPlayer(MountChainEngine engine, Player player,
        IReadOnlyList<MountBagItem> bag, (string type, string key, string detail)? notice = null)
    {
        // A player without an account passes a null login, which leaves shards, active tier and
        // unlocked set empty and canCraft false for every tier.
        return WritePayload(engine, player.Account?.LoginName, bag, player.Money, notice);
    }

    private static string WritePayload(MountChainEngine engine, string? login,
        IReadOnlyList<MountBagItem>? bag, long? playerZen, (string type, string key, string detail)? notice)
    {
        // Holder counts and this account's state are read inside one Read call, so they come from
        // the same copy of the section. The Unlocked dictionary is copied so that the lookups
        // further down can run outside the lock.
        var snap = engine.Store.Read(d =>
        {
            // Holders for a tier is the number of accounts whose Unlocked map contains that tier
            // id; for example, three accounts with "t2" unlocked give holders 3 for "t2".
            Dictionary<string, int> counts = engine.Configuration.Tiers.ToDictionary(
                t => t.Id,
                t => d.Accounts.Values.Count(a => a.Unlocked.ContainsKey(t.Id)),
                StringComparer.OrdinalIgnoreCase);

            MountAccountState? account = null;
            if (!string.IsNullOrWhiteSpace(login) && d.Accounts.TryGetValue(login!, out var a))
            {
                account = a;
            }

            // PoolsEnrolled counts accounts with at least one unlocked tier, and it is sent to the
            // client as seasonNumber.
            return (
                counts,
                PoolsEnrolled: d.Accounts.Count(kv => kv.Value.Unlocked.Count > 0),
                Shards: account?.Shards ?? 0,
                ActiveTier: account?.ActiveTierId ?? string.Empty,
                Unlocked: account == null
                    ? new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase)
                    : new Dictionary<string, DateTime>(account.Unlocked, StringComparer.OrdinalIgnoreCase));
        });

        var tiers = engine.Configuration.Tiers.Select(t =>
        {
            int owned = 0;
            if (bag != null)
            {
                // Locked items are never counted as owned, and a bag slot matches a tier only when
                // group, number and level all match.
                owned = bag.Count(b =>
                    !b.Locked
                    && b.Group == t.ItemGroup
                    && b.Number == t.ItemNumber
                    && b.Level == t.ItemLevel);
            }

            bool isUnlocked = snap.Unlocked.TryGetValue(t.Id, out var unlockedAt);

            // Craftability is computed against the current bag and the player's Zen balance.
            bool canCraft = bag != null
                && !string.IsNullOrWhiteSpace(login)
                && engine.PlanCraft(login!, t.Id, bag, playerZen ?? 0, out _) == MountActionResult.Ok;

            return new
            {
                id = t.Id,
                nameEn = t.NameEn,
                nameVi = t.NameVi,
                itemGroup = t.ItemGroup,
                itemNumber = t.ItemNumber,
                itemLevel = t.ItemLevel,
                shardsRequired = t.ShardsRequired,
                previousTierId = t.PreviousTierId,
                previousMountsRequired = t.PreviousMountsRequired,
                zenCost = t.ZenCost,
                shardsOnSalvage = t.ShardsOnSalvage,
                pveDefenseBonus = t.PveDefenseBonus,
                bonusExpPercent = t.BonusExpPercent,
                bonusZenPercent = t.BonusZenPercent,
                holders = snap.counts.TryGetValue(t.Id, out int h) ? h : 0,
                unlocked = isUnlocked,
                acquiredAtMs = isUnlocked ? ToMs(unlockedAt) : null as long?,
                ownedCount = owned,
                canCraft
            };
        }).ToList();

        var payload = new
        {
            v = 1,
            enabled = engine.Enabled,
            goldenDropChancePercent = engine.Configuration.GoldenDropChancePercent,
            shardsPerGoldenBoss = engine.Configuration.ShardsPerGoldenBoss,
            shards = snap.Shards,
            activeTierId = snap.ActiveTier,
            seasonNumber = snap.PoolsEnrolled,
            notice = notice == null
                ? null
                : new { type = notice.Value.type, key = notice.Value.key, detail = notice.Value.detail },
            tiers
        };

        return EscapeNonAscii(JsonSerializer.Serialize(payload, JsonOptions));
    }

    /// <summary>
    /// The kind is forced to Utc before conversion, so the stored value is read as UTC whatever
    /// kind it carried; for example, 1970-01-01 00:00:01 gives 1000.
    /// </summary>
    private static long ToMs(DateTime utc)
    {
        return new DateTimeOffset(DateTime.SpecifyKind(utc, DateTimeKind.Utc)).ToUnixTimeMilliseconds();
    }

    /// <summary>
    /// Escapes every non-ASCII character as <c>\uXXXX</c>.
    /// </summary>
    private static string EscapeNonAscii(string json)
    {
        var sb = new StringBuilder(json.Length);
        foreach (char ch in json)
        {
            if (ch <= 0x7F)
            {
                sb.Append(ch);
            }
            else
            {
                sb.Append("\\u");
                sb.Append(((int)ch).ToString("x4"));
            }
        }

        return sb.ToString();
    }
}
