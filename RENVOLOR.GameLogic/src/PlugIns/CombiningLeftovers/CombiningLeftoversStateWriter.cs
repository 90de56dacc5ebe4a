using System;
using System.Collections.Generic;
using System.Linq;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace RENVOLOR.GameLogic.PlugIns.CombiningLeftovers;

/// <summary>Builds the Combining Leftovers portal's JSON state block: recipes, exchanges, the recent log and an optional notice. Also reads the
/// character's bag items that the planner checks against.</summary>
public static class CombiningLeftoversStateWriter
{
    /// <summary>
    /// Escaping by this encoder is not relied on for ASCII-only output; EscapeNonAscii runs on the
    /// serialized text afterwards regardless.
    /// </summary>
    static readonly JsonSerializerOptions JsonOptions = new() { Encoder = JavaScriptEncoder.Default, WriteIndented = false };

    /// <summary>Reads the eligible bag items (<c>isLocked(item)</c> is supplied by the caller).</summary>
    public static List<BagItemDescriptor> ReadBag(Player player, Func<Item, bool>? isLocked = null)
    {
        var inventory = player.Inventory;
        // No inventory gives an empty bag rather than an error, so the planner then reports every
        // ingredient as missing.
        if (inventory == null)
            return new List<BagItemDescriptor>();

        // Only the range between the worn slots and the personal-store slots counts, so equipped
        // and store items are never offered. Items without a definition are dropped.
        return inventory.Items
            .Where(item => item.Definition != null
                && item.ItemSlot >= InventoryConstants.EquippableSlotsCount
                && item.ItemSlot < InventoryConstants.FirstStoreItemSlotIndex)
            .Select(item => new BagItemDescriptor(item.ItemSlot, item.Definition.Group, item.Definition.Number, item.Level, isLocked != null && isLocked(item), PieceCount(item)))
            .ToList();
    }

    /// <summary>A wearable item is its own unit; stackables pay out as many pieces as their durability says.</summary>
    internal static int PieceCount(Item item) => item.IsWearable() ? 1 : Math.Max(1, (int)item.Durability);

    /// <summary>Public/preview payload — no character bag, no Zen.</summary>
    public static string WritePublic(CombiningLeftoversEngine engine, int? seasonCapOverride = null)
        => WritePayload(engine, null, null, seasonCapOverride, null);

    /// <summary>Per-character payload: recipe rows carry the planner verdict against <paramref name="bag"/>/<paramref name="player"/>, exchange rows the
    /// "already in your bag" count. <paramref name="notice"/> is the transient (kind, title, text) banner for this one write.</summary>
    public static string WriteForPlayer(CombiningLeftoversEngine engine, Player player, IReadOnlyList<BagItemDescriptor> bag, int? seasonCapOverride = null, (string Kind, string TitleKey, string Text)? notice = null)
        => WritePayload(engine, bag, player.Money, seasonCapOverride, notice);

    /// <summary>
    /// A null bag means the public payload: no planner calls, every "have" is 0, canDo is false and
    /// bc serializes as null.
    /// </summary>
    static string WritePayload(CombiningLeftoversEngine engine, IReadOnlyList<BagItemDescriptor>? bag, long? playerZen, int? seasonCapOverride, (string Kind, string TitleKey, string Text)? notice)
    {
        var effectiveMaxBox = engine.EffectiveMaxBoxLevel(seasonCapOverride);
        var zen = playerZen ?? 0;

        var recipes = engine.Configuration.Recipes.Select(r =>
        {
            // The admin cap wins over the season cap: a row over both reports only adminCapped,
            // never both. A level of 0 is never capped.
            var adminCapped = r.RequiredStageBoxLevel > 0 && r.RequiredStageBoxLevel > engine.AdminMaxBoxLevel;
            var seasonCapped = !adminCapped && r.RequiredStageBoxLevel > 0 && r.RequiredStageBoxLevel > effectiveMaxBox;
            // Order matters: a disabled recipe reports "recipeDisabled" even if it is also capped.
            var blocker = !r.Enabled ? "recipeDisabled"
                : adminCapped ? "adminCap"
                : seasonCapped ? "seasonCap"
                : string.Empty;

            // The planner result is computed even for capped rows, so the client can show the "materials ready but your season caps at Box
            // Lv N" state without a second round-trip once a higher season goes live.
            var result = bag != null
                ? engine.PlanCombine(r.Id, bag, zen, seasonCapOverride, out _)
                : LeftoversCheckResult.Ok;
            // A planner failure only shows as the lock reason when nothing above blocks the row;
            // unlisted results map to "other". Without a bag the reason is just the blocker.
            var lockReason = blocker.Length > 0 || bag == null ? blocker
                : result switch
                {
                    LeftoversCheckResult.NotEnoughZen => "zen",
                    LeftoversCheckResult.MissingIngredients => "materials",
                    LeftoversCheckResult.Ok => string.Empty,
                    _ => "other",
                };

            var ingredients = r.Inputs.Select(ing => new
            {
                g = ing.Group,
                n = ing.Number,
                level = ing.ExactLevel,
                count = ing.Count,
                nameEn = ing.NameEn,
                nameVi = ing.NameVi,
                have = bag == null ? 0 : bag.Where(b => !b.Locked && b.Group == ing.Group && b.Number == ing.Number && (ing.ExactLevel < 0 || b.Level == ing.ExactLevel)).Sum(b => b.Quantity),
            }).ToList();

            return new
            {
                id = r.Id,
                nameEn = r.NameEn,
                nameVi = r.NameVi,
                enabled = r.Enabled,
                rate = r.SuccessRatePercent,
                zen = r.ZenCost,
                oG = r.OutputGroup,
                oN = r.OutputNumber,
                oLvl = r.OutputLevel,
                seasonBox = r.RequiredStageBoxLevel,
                seasonCapped,
                adminCapped,
                blocker,
                locked = lockReason,
                canDo = bag != null && result == LeftoversCheckResult.Ok,
                ingredients,
            };
        }).ToList();

        var exchanges = engine.Configuration.ExchangeOffers.Select(o =>
        {
            // Same matching rule as recipe ingredients: locked items never count, and InputLevel
            // -1 accepts any level.
            var have = bag?.Where(b => !b.Locked && b.Group == o.InputGroup && b.Number == o.InputNumber && (o.InputLevel < 0 || b.Level == o.InputLevel)).Sum(b => b.Quantity) ?? 0;
            var canDo = bag != null && engine.PlanExchange(o.Id, bag, out _) == LeftoversCheckResult.Ok;
            return new
            {
                id = o.Id,
                nameEn = o.NameEn,
                nameVi = o.NameVi,
                enabled = o.Enabled,
                iG = o.InputGroup,
                iN = o.InputNumber,
                iLvl = o.InputLevel,
                iCount = o.InputCount,
                have,
                bc = o.RewardCoins,
                bcType = o.RewardCoinType.ToString(),
                zen = o.RewardZen,
                rItems = o.RewardItemCount,
                rG = o.RewardGroup,
                rN = o.RewardNumber,
                rLvl = o.RewardLevel,
                canDo,
            };
        }).ToList();

        // Only the newest 12 entries go to the client, newest first.
        var log = engine.Store.RecentLogs(12)
            .Select(l => new
            {
                at = new DateTimeOffset(DateTime.SpecifyKind(l.AtUtc, DateTimeKind.Utc)).ToUnixTimeMilliseconds(),
                action = l.Action,
                target = l.TargetId,
                detail = l.Detail,
            }).ToList();

        const int schemaVersion = 1;
        var adminCap = engine.AdminMaxBoxLevel;
        // 0 means no season override; the cap actually applied is seasonBoxLevel.
        var season = seasonCapOverride.HasValue && seasonCapOverride.Value > 0 ? seasonCapOverride.Value : 0;
        var payload = new
        {
            v = schemaVersion,
            enabled = engine.Enabled,
            npc = engine.Configuration.ExchangeNpcNumber,
            seasonBoxLevel = effectiveMaxBox,
            adminCap,
            season,
            bc = playerZen,
            notice = notice is { } n ? new { kind = n.Kind, titleKey = n.TitleKey, text = n.Text } : null,
            recipes,
            exchanges,
            log,
        };
        return EscapeNonAscii(JsonSerializer.Serialize(payload, JsonOptions));
    }

    /// <summary>JSON.parse on the client handles \uXXXX fine; raw non-ASCII inside a packet string doesn't survive the MU token codec, so escape every
    /// non-ASCII code unit (surrogate pairs serialize as two \uXXXX — still valid JSON).</summary>
    static string EscapeNonAscii(string json)
    {
        var sb = new System.Text.StringBuilder(json.Length);
        foreach (var ch in json)
        {
            if (ch <= 0x7F)
                sb.Append(ch);
            else
                sb.Append("\\u").Append(((int)ch).ToString("x4"));
        }

        return sb.ToString();
    }
}
