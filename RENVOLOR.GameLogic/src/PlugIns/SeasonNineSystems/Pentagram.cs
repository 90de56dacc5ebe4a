/*
 * Stores errtel data on pentagram and errtel item rows as delimited text, and turns that text into
 * combat numbers. ReadSlots and ParseOptions decode the text that WriteSlots, WriteErrtel and
 * WriteOptions produce. Sum and SumPercent walk the decoded slots and price each option through
 * OptionValue. ElementalDamage combines the attacker's worn pentagram, and a defending player's,
 * into a flat elemental damage figure scaled by element and PvP multipliers. Everything is static
 * and keeps no state; configuration is passed in or fetched from the game context's plug-in.
 */
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.NPC;
using System.Globalization;

namespace RENVOLOR.GameLogic.PlugIns.SeasonNineSystems;

/// <summary>
/// Errtel / Pentagram math. Pentagrams (item group 12, numbers 200–214) carry up to five errtels;
/// each errtel carries an element and a list of option roll codes.
/// </summary>
public static class Pentagram
{
    /// <summary>Number of errtel slots on a pentagram.</summary>
    public const int SlotCount = 5;

    /// <summary>The item group of pentagrams and errtels.</summary>
    private const byte ItemGroup = 12;

    /// <summary>The equippable pentagram types (Number 200 → 214).</summary>
    public static bool IsPentagram(ItemDefinition? definition)
        => definition is not null && definition.Group == ItemGroup && definition.Number is >= 200 and <= 214;

    /// <summary>The errtel consumables (Number 221, 231, 241, 251, 261).</summary>
    public static bool IsErrtel(ItemDefinition? definition)
        => definition is not null && definition.Group == ItemGroup && definition.Number
            is 221 or 231 or 241 or 251 or 261;

    /// <summary>Number of usable errtel slots: the pentagram's grade + 2, clamped to 1..5.</summary>
    public static int UsableSlots(
        SeasonNineSystemsConfiguration? configuration,
        ItemDefinition definition)
        => Math.Clamp(PentagramData.Grade(configuration, definition.Number) + 2,
            1, SlotCount);

    /// <summary>Reads one errtel item's own element + options.</summary>
    public static ErrtelInfo ReadErrtel(Item errtel)
        => new(errtel.Definition?.Number ?? 0,
            (PentagramElement)errtel.PentagramElement,
            ParseOptions(errtel.PentagramErrtels));

    /// <summary>Writes a freshly built errtel's element + options onto its own item row.</summary>
    public static void WriteErrtel(Item errtel, ErrtelInfo info)
    {
        // An errtel keeps its own options in PentagramErrtels as a plain comma list, unlike a
        // pentagram, whose same field holds pipe-separated slot descriptors.
        errtel.PentagramElement = (byte)info.Element;
        errtel.PentagramErrtels = WriteOptions(info.Options);
    }

    /// <summary>
    /// Reads one pentagram's five rolled descriptors from its own row. <c>PentagramErrtels</c> only
    /// ever stores <em>descriptors</em> (number + element + options), one <c>|</c> per slot, with an
    /// empty entry for an unfilled slot — never the errtel item itself.
    /// </summary>
    public static ErrtelInfo?[] ReadSlots(Item pentagram)
    {
        // Slots past the end of the stored text, or whose entry is empty or malformed, stay null;
        // entries beyond the fifth are ignored.
        var slots = new ErrtelInfo?[SlotCount];
        var parts = (pentagram.PentagramErrtels ?? string.Empty).Split('|');
        for (int i = 0; i < slots.Length && i < parts.Length; i++)
        {
            // Each entry is number=element=options, e.g. "221=2=10:3,60:5" gives number 221,
            // element 2 and options (10,3),(60,5); a part that does not split into exactly three
            // pieces, or whose number or element fails to parse, leaves the slot empty.
            var section = parts[i].Split('=');
            if (section.Length == 3
                && short.TryParse(section[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out var number)
                && byte.TryParse(section[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out var element))
            {
                slots[i] = new ErrtelInfo(number, (PentagramElement)element, ParseOptions(section[2]));
            }
        }

        return slots;
    }

    /// <summary>Packs up to five descriptors onto a pentagram's row; empty slots leave an empty entry.</summary>
    public static void WriteSlots(Item pentagram, IReadOnlyList<ErrtelInfo?> slots)
    {
        var entries = new string[SlotCount];
        for (int i = 0; i < entries.Length; i++)
        {
            // Missing or null slots become empty strings so each slot keeps its position; with
            // only the second slot filled the result is "|221=2=10:3|||".
            entries[i] = i < slots.Count && slots[i] is { } e
                ? string.Create(CultureInfo.InvariantCulture, $"{e.Number}={(byte)e.Element}={WriteOptions(e.Options)}")
                : string.Empty;
        }

        // A pentagram with no filled slot stores null rather than "||||"; ReadSlots treats null as
        // empty text, so both read back as five empty slots.
        pentagram.PentagramErrtels = entries.All(string.IsNullOrEmpty) ? null : string.Join('|', entries);
    }

    /// <summary>Option value at a level (0..10), interpolated from the level 0/5/10 values unless a value table exists.</summary>
    public static int OptionValue(int optionIndex, byte level)
        => OptionValue(null, optionIndex, level);

    /// <summary>
    /// Resolves a value in order: the configured option's own Values table, then the catalog's
    /// table for the same index if its level 0/5/10 anchors equal the configured ones, otherwise
    /// straight-line interpolation between the anchors; an unknown option is worth 0.
    /// </summary>
    public static int OptionValue(SeasonNineSystemsConfiguration? configuration, int optionIndex, byte level)
    {
        var option = PentagramData.Option(configuration, optionIndex);
        if (option is null)
        {
            return 0;
        }

        // Levels above 10 count as 10, and a table shorter than eleven entries repeats its last
        // value for higher levels.
        int lv = Math.Clamp((int)level, 0, 10);
        if (option.Values is { Length: > 0 } table)
        {
            return table[Math.Min(lv, table.Length - 1)];
        }

        var resource = SeasonNineSystemsCatalog.ErrtelOptions
            .FirstOrDefault(o => o.Index == optionIndex);
        // The catalog table is used only while the configured anchors match the catalog's, so
        // changing any anchor in configuration falls through to interpolation.
        if (resource.Values is { Length: > 0 }
            && resource.ValueLv0 == option.ValueLv0
            && resource.ValueLv5 == option.ValueLv5
            && resource.ValueLv10 == option.ValueLv10)
        {
            return resource.Values[Math.Min(lv, resource.Values.Length - 1)];
        }

        // Integer interpolation truncates: with anchors 10/20/40, level 3 gives 10 + 10*3/5 = 16
        // and level 7 gives 20 + 20*2/5 = 28.
        return lv <= 5
            ? option.ValueLv0 + ((option.ValueLv5 - option.ValueLv0) * lv / 5)
            : option.ValueLv5 + ((option.ValueLv10 - option.ValueLv5) * (lv - 5) / 5);
    }

    /// <summary>The player's equipped pentagram item, or null.</summary>
    public static Item? Worn(Player player)
        => player.SelectedCharacter?.Inventory?.Items
            .FirstOrDefault(i => i.ItemSlot == DataModel.InventoryConstants.PentagramSlot && IsPentagram(i.Definition));

    /// <summary>
    /// Returns 0 when the attacker is not a player, when the plug-in is missing or inactive or has
    /// pentagrams off, or when the attacker wears no pentagram or one whose element is None.
    /// </summary>
    public static int ElementalDamage(
        IAttacker attacker,
        IAttackable defender,
        bool isPvp)
    {
        if (attacker is not Player attackingPlayer
            || SeasonNineSystemsPlugIn.Get(attackingPlayer.GameContext) is not { } plugIn
            || !plugIn.IsActive()
            || plugIn.Configuration is not { PentagramEnabled: true } configuration
            || Worn(attackingPlayer) is not { } worn
            || worn.PentagramElement == (byte)PentagramElement.None)
        {
            return 0;
        }

        var element = (PentagramElement)worn.PentagramElement;
        // Only a defending player has a worn pentagram; a monster takes its element from
        // PentagramData by monster number and adds no reduction.
        Item? wornDefender = defender is Player defendingPlayer
            ? Worn(defendingPlayer)
            : null;
        var defendingElement = defender switch
        {
            Player => (PentagramElement)(wornDefender?.PentagramElement ?? 0),
            Monster monster => PentagramData.MonsterElement(configuration, monster.Definition.Number),
            _ => PentagramElement.Undefined,
        };

        // The base is the attacker's option 0 (plus 20 and 120 in PvP) minus a defending player's
        // option 50 (plus 70 and 170 in PvP), floored at 0; e.g. 50 against 20 gives 30, and a
        // zero base skips all multipliers.
        int added = Sum(configuration, worn, isPvp, 0, 20, 120);
        int reduction = wornDefender is null ? 0 : Sum(configuration, wornDefender, isPvp, 50, 70, 170);
        int damage = Math.Max(0, added - reduction);
        if (damage == 0)
        {
            return 0;
        }

        // The engine sets the starting multiplier from both elements, the configured advantage
        // bonus and the configured damage multiplier.
        double multiplier = SeasonNineSystemsEngine.CalculateElementalMultiplier(
            element,
            defendingElement,
            configuration.PentagramElementalAdvantageBonusPct,
            configuration.PentagramElementalDamageMultiplier);
        if (defendingElement != PentagramElement.None)
        {
            // Options are picked by element value: a defending element of 3 selects options 12 and
            // 112 on the attacker, and an attacking element of 3 selects options 62 and 162 on the
            // defender; the first pair's percent raises the multiplier and the second pair's
            // lowers it.
            int offenseOption = 10 + ((int)defendingElement - 1);
            int resistanceOption = offenseOption + 100;
            multiplier *= 1.0 +
                (SumPercent(configuration, worn, offenseOption) +
                 SumPercent(configuration, worn, resistanceOption)) / 100.0;

            if (wornDefender is not null)
            {
                int defenseOption = 60 + ((int)element - 1);
                int elementalShield = defenseOption + 100;
                // Each reduction factor is floored at 0, so defender percentages totalling 100 or
                // more zero the damage instead of making it negative.
                multiplier *= Math.Max(
                    0,
                    1.0 -
                    (SumPercent(configuration, wornDefender, defenseOption) +
                     SumPercent(configuration, wornDefender, elementalShield)) / 100.0);
            }
        }

        // In PvP the attacker's option 140 raises the multiplier and the defender's options 90 and
        // 190 lower it, again floored at 0.
        if (isPvp)
        {
            multiplier *= 1.0 + SumPercent(configuration, worn, 140) / 100.0;
            if (wornDefender is not null)
            {
                multiplier *= Math.Max(
                    0,
                    1.0 -
                    (SumPercent(configuration, wornDefender, 90) +
                     SumPercent(configuration, wornDefender, 190)) / 100.0);
            }
        }

        // For example, a base of 30 with multiplier 1.5 returns 45; Math.Round uses its default
        // midpoint-to-even rounding.
        return Math.Max(0, (int)Math.Round(damage * multiplier));
    }

    /// <summary>
    /// Sums applicable option values across all five errtel slots for a pentagram row. <c>always</c>
    /// options always apply; <c>pvp1</c>/<c>pvp2</c> options only apply in player-vs-player combat.
    /// </summary>
    private static int Sum(
        SeasonNineSystemsConfiguration? configuration,
        Item pentagram,
        bool isPvp,
        int always,
        int pvp1,
        int pvp2)
    {
        // Every matching option in every filled slot adds to the total, so the same option on
        // several errtels stacks.
        int total = 0;
        foreach (var e in ReadSlots(pentagram))
        {
            if (e is null)
            {
                continue;
            }

            foreach (var (optionIndex, level) in e.Options)
            {
                // The always index counts in any combat; pvp1 and pvp2 count only when isPvp is
                // true.
                if (optionIndex == always || (isPvp && (optionIndex == pvp1 || optionIndex == pvp2)))
                {
                    total += OptionValue(configuration, optionIndex, level);
                }
            }
        }

        return total;
    }

    /// <summary>
    /// Works like Sum for a single option index with no PvP filter; callers divide the total by 100
    /// to apply it as a percentage.
    /// </summary>
    private static int SumPercent(
        SeasonNineSystemsConfiguration? configuration,
        Item pentagram,
        int optionIndex)
    {
        int total = 0;
        foreach (var e in ReadSlots(pentagram))
        {
            if (e is null)
            {
                continue;
            }

            foreach (var (index, level) in e.Options)
            {
                if (index == optionIndex)
                {
                    total += OptionValue(configuration, index, level);
                }
            }
        }

        return total;
    }

    /// <summary>
    /// Parses comma-separated index:level pairs, e.g. "10:3,60:15" yields (10,3) and (60,10)
    /// because levels cap at 10; null gives an empty list, and empty, malformed or out-of-range
    /// parts are dropped silently.
    /// </summary>
    private static List<(int OptionIndex, byte Level)> ParseOptions(string? text)
    {
        var list = new List<(int, byte)>();
        foreach (var part in (text ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries))
        {
            var kv = part.Split(':');
            if (kv.Length == 2
                && int.TryParse(kv[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out var index)
                && byte.TryParse(kv[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out var level))
            {
                list.Add((index, Math.Min(level, (byte)10)));
            }
        }

        return list;
    }

    /// <summary>
    /// Writes the format ParseOptions reads, in invariant culture; an empty list becomes an empty
    /// string.
    /// </summary>
    private static string WriteOptions(IReadOnlyList<(int OptionIndex, byte Level)> options)
        => string.Join(',', options.Select(o => string.Create(CultureInfo.InvariantCulture, $"{o.OptionIndex}:{o.Level}")));
}
