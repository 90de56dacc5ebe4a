/*
 * Turns top-up milestone engine state into compact JSON for the web page. WritePublic lists every
 * ordered step with reached, claimed and claimable all false. WriteAccountState takes one snapshot
 * from the engine for a login and adds per-step flags, owed rewards, recent history and an
 * optional action result with an English and a Vietnamese message. Both resolve item names through
 * the caller's itemNames lookup, and both build steps through SerializeStep so step objects have
 * the same shape.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.PlugIns.TopUpMilestones;

/// <summary>
/// JSON cho page VIP KPI. Field gốc giữ English/code để Web render đa ngôn ngữ.
/// </summary>
public static class TopUpMilestoneStateWriter
{
    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        Encoder = JavaScriptEncoder.Default,
        WriteIndented = false,
    };

    public static string WritePublic(TopUpMilestoneEngine engine, Func<short, short, string> itemNames)
    {
        var steps = engine.OrderedSteps()
            .Select(s => SerializeStep(s, false, false, false, itemNames))
            .ToList();
        return JsonSerializer.Serialize(new
        {
            level = 1,
            enabled = engine.Enabled,
            website = engine.Configuration.AllowWebsite,
            timeZone = engine.TimeZone.Id,
            steps,
        }, JsonOptions);
    }

    public static string WriteAccountState(
        TopUpMilestoneEngine engine,
        string loginName,
        Func<short, short, string> itemNames,
        string actionResult = null,
        string messageEn = null,
        string messageVi = null)
    {
        // All account fields come from this single SnapshotFor call; its second value is written
        // under the nextThresholdVnd key.
        var (approved, cumulative, progress, owed, history) = engine.SnapshotFor(loginName);
        var timeZone = engine.TimeZone;
        // Owed reward items carry only group, number, level and quantity, taken from Count. A null
        // name from itemNames becomes a label such as Item 12:5 for group 12, number 5. History is
        // cut to its first 20 entries in the order the snapshot returns them, each with a local
        // time formatted yyyy-MM-dd HH:mm in the invariant culture.
        return JsonSerializer.Serialize(new
        {
            level = 1,
            enabled = engine.Enabled,
            website = engine.Configuration.AllowWebsite,
            approvedBalanceVnd = approved,
            nextThresholdVnd = cumulative,
            steps = progress.Select(p => SerializeStep(p.Step, p.Reached, p.Claimed, p.Claimable, itemNames)).ToList(),
            owedRewards = owed.Select(o => new
            {
                reference = o.Reference,
                code = o.Code,
                zen = o.Zen,
                items = o.Items.Select(i => new
                {
                    group = i.Group,
                    number = i.Number,
                    level = i.Level,
                    quantity = i.Count,
                    name = itemNames(i.Group, i.Number) ?? $"Item {i.Group}:{i.Number}",
                }).ToList(),
            }).ToList(),
            history = history.Take(20).Select(h => new
            {
                atUtc = h.AtUtc,
                atLocal = RenvolorStateStore.ToTimeZone(h.AtUtc, timeZone)
                    .ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture),
                kind = h.Kind,
                amountVnd = h.AmountVnd,
                detail = h.Detail,
            }).ToList(),
            actionResult,
            messageEn,
            messageVi,
        }, JsonOptions);
    }

    /// <summary>
    /// Returns an anonymous object typed as object; System.Text.Json serializes object-typed values
    /// by their runtime type, so every property still reaches the JSON.
    /// </summary>
    private static object SerializeStep(
        TopUpMilestoneStep step,
        bool reached,
        bool claimed,
        bool claimable,
        Func<short, short, string> itemNames)
    {
        return new
        {
            id = step.Id,
            thresholdVnd = step.ThresholdVnd,
            titleEn = step.TitleEn,
            titleVi = step.TitleVi,
            coinType = step.CoinType.ToString(),
            coins = step.Coins,
            zen = step.Zen,
            items = step.Items.Select(i => new
            {
                group = i.Group,
                number = i.Number,
                level = i.Level,
                optionLevel = i.OptionLevel,
                withLuck = i.WithLuck,
                withSkill = i.WithSkill,
                quantity = i.Quantity,
                name = itemNames(i.Group, i.Number) ?? $"Item {i.Group}:{i.Number}",
            }).ToList(),
            reached,
            claimed,
            claimable,
        };
    }
}
