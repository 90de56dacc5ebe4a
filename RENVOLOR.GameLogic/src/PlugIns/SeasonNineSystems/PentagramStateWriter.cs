/*
 * Serializes a player's pentagram state into a single compact ASCII JSON string. It covers the
 * worn pentagram with its errtels and extraction offers, each bag pentagram and errtel, and the
 * level-up and rank-up offers for each errtel. Terms come from PentagramData, so a client gets the
 * same zen, rate and token values that those methods compute.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;
using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic.PlugIns.SeasonNineSystems;

public static class PentagramStateWriter
{
    /// <summary>
    /// This is returned whenever the player has no Season Nine configuration.
    /// </summary>
    public const string DisabledState = "{\"v\":1,\"enabled\":false,\"worn\":null,\"items\":[]}";

    private static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = false };

    public static string Write(Player player, PentagramActionResult? result = null)
    {
        SeasonNineSystemsConfiguration? configuration = PentagramActions.Configuration(player);
        if (configuration is null) return DisabledState;
        Item? worn = Pentagram.Worn(player);
        List<object> rows = [];
        // This errtel list is sorted by slot so that rank-up partners are searched lowest slot
        // first.
        List<Item> errtels = player.Inventory?.Items.Where(i => Pentagram.IsErrtel(i.Definition)).OrderBy(i => i.ItemSlot).ToList() ?? [];
        foreach (Item item in player.Inventory?.Items ?? [])
        {
            if (Pentagram.IsPentagram(item.Definition))
                rows.Add(new
                {
                    slot = item.ItemSlot, number = item.Definition.Number, element = item.PentagramElement,
                    errtels = Pentagram.ReadSlots(item).Select(e => RowFor(configuration, e)).ToList(),
                    items = Pentagram.UsableSlots(configuration, item.Definition),
                });
            else if (Pentagram.IsErrtel(item.Definition))
            {
                ErrtelInfo info = Pentagram.ReadErrtel(item);
                rows.Add(new
                {
                    slot = item.ItemSlot, number = item.Definition.Number, element = item.PentagramElement,
                    errtel = RowFor(configuration, info),
                    levelUp = LevelUp(configuration, item, info),
                    rankUp = RankUp(configuration, item, info, errtels),
                });
            }
        }
        // The extract list keeps each errtel's socket position as its slot. Empty sockets are
        // skipped but still count toward later positions.
        return EscapeNonAscii(JsonSerializer.Serialize(new
        {
            v = 1, enabled = true, format = 1,
            worn = worn is null ? null : new
            {
                number = worn.Definition.Number, element = worn.PentagramElement,
                items = Pentagram.UsableSlots(configuration, worn.Definition),
                errtels = Pentagram.ReadSlots(worn).Select(e => RowFor(configuration, e)).ToList(),
                extract = Pentagram.ReadSlots(worn).Select((info, slot) => (Info: info, Slot: slot))
                    .Where(e => e.Info is not null)
                    .Select(e => ExtractRow(configuration, e.Info!, e.Slot)).ToList(),
            },
            items = rows,
            costs = new
            {
                levelUpZen = configuration.ErrtelLevelUpZenPerLevel, rankUpZen = configuration.ErrtelRankUpZen,
                extractZen = configuration.ErrtelExtractZen, mixNpc = configuration.PentagramMixNpcNumber,
            },
            success = result?.ToString(),
        }, JsonOptions));
    }

    private static string EscapeNonAscii(string json)
    {
        StringBuilder builder = new(json.Length);
        foreach (char c in json)
        {
            if (c <= 127) builder.Append(c);
            else builder.Append("\\u").Append(((int)c).ToString("x4"));
        }
        return builder.ToString();
    }

    /// <summary>
    /// An empty socket is shown as null. Unknown option indexes get an empty name.
    /// </summary>
    private static object? RowFor(SeasonNineSystemsConfiguration configuration, ErrtelInfo? info) => info is null ? null
        : new { number = info.Number, element = (byte)info.Element,
            options = info.Options.Select(o => new { option = o.OptionIndex, level = o.Level,
                value = Pentagram.OptionValue(configuration, o.OptionIndex, o.Level),
                name = PentagramData.Option(configuration, o.OptionIndex)?.Name ?? string.Empty }).ToList() };

    /// <summary>
    /// The slot here is the socket index on the worn pentagram, and it is also what goes into the
    /// token.
    /// </summary>
    private static Dictionary<string, object?> ExtractRow(SeasonNineSystemsConfiguration configuration, ErrtelInfo info, int slot)
        => Terms(PentagramData.ExtractTerms(configuration, slot, info), ("slot", slot));

    private static Dictionary<string, object?>? LevelUp(SeasonNineSystemsConfiguration configuration, Item item, ErrtelInfo info)
    {
        PentagramTerms? terms = PentagramData.LevelUpTerms(configuration, item.ItemSlot, info);
        // toLevel repeats the lowest-level rule that LevelUpTerms prices.
        return terms is null ? null : Terms(terms.Value, ("toLevel", info.Options.Min(o => o.Level) + 1));
    }

    private static Dictionary<string, object?>? RankUp(
        SeasonNineSystemsConfiguration configuration, Item item, ErrtelInfo info, List<Item> bagErrtels)
    {
        // A partner must be a different bag item with the very same definition instance. It must
        // also match the element and the option count. Option indexes are not compared.
        Item? partner = bagErrtels.FirstOrDefault(o => !ReferenceEquals(o, item)
            && ReferenceEquals(o.Definition, item.Definition) && Pentagram.ReadErrtel(o) is { } second
            && second.Element == info.Element && second.Options.Count == info.Options.Count);
        PentagramTerms? terms = partner is null ? null
            : PentagramData.RankUpTerms(configuration, item.ItemSlot, info, partner.ItemSlot, Pentagram.ReadErrtel(partner)!);
        return terms is null ? null : Terms(terms.Value, ("toRank", info.Options.Count + 1), ("partnerSlot", partner!.ItemSlot),
            ("partnerOptions", Pentagram.ReadErrtel(partner)!.Options.Select(o => new { option = o.OptionIndex, level = o.Level }).ToList()));
    }

    /// <summary>
    /// The extra pairs are written after zen, successRate and terms. An extra with the same key
    /// overwrites the base value.
    /// </summary>
    private static Dictionary<string, object?> Terms(PentagramTerms terms, params (string Key, object? Value)[] extra)
    {
        Dictionary<string, object?> dictionary = new()
        {
            ["zen"] = terms.Zen, ["successRate"] = terms.SuccessRate, ["terms"] = terms.Token,
        };
        foreach ((string key, object? value) in extra)
            dictionary[key] = value;
        return dictionary;
    }
}
