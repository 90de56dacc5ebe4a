/*
 * Works out the costs, success rates and grades for pentagram and errtel operations, using
 * configuration lists when they are present and built-in catalog values otherwise. LevelUpTerms,
 * RankUpTerms and ExtractTerms each bundle a zen cost, a success rate and a token into a
 * PentagramTerms value. The token is a 32-bit FNV-1a hash of everything the terms depend on.
 * Success rates in the terms use a scale where 10,000 means 100%. Per-level rate lookups return
 * whole percents instead.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RENVOLOR.GameLogic.PlugIns.SeasonNineSystems;

public static class PentagramData
{
    private const int DefaultLevelUpZenPerLevel = 100_000;
    private const int DefaultLevelUpBaseRatePct = 90;
    private const int DefaultLevelUpRateStepPct = 5;
    private const int DefaultLevelUpMinimumRatePct = 40;

    /// <summary>
    /// A configured list replaces the catalog defaults only if it is non-empty. A null or empty
    /// list falls back to defaultOptions.
    /// </summary>
    public static IReadOnlyList<ErrtelOptionSetting> Options(SeasonNineSystemsConfiguration? configuration)
        => configuration?.ErrtelOptions is { Count: > 0 } o ? o : defaultOptions;

    public static ErrtelOptionSetting? Option(SeasonNineSystemsConfiguration? configuration, int index)
        => Options(configuration).FirstOrDefault(o => o.Index == index);

    /// <summary>
    /// A configured grade list, if it is non-empty, fully replaces the catalog. A pentagram missing
    /// from that list gets grade 1. It does not fall through to the catalog.
    /// </summary>
    public static byte Grade(SeasonNineSystemsConfiguration? configuration, short pentagramNumber)
    {
        if (configuration?.PentagramGrades is { Count: > 0 } grades)
            return grades.FirstOrDefault(g => g.PentagramNumber == pentagramNumber)?.Grade ?? 1;

        SeasonNineSystemsCatalog.PentagramSpec spec =
            SeasonNineSystemsCatalog.Pentagrams.FirstOrDefault(p => p.ItemNumber == pentagramNumber);
        // A default catalog entry with no Name counts as not found and yields grade 1.
        return spec.Name is null ? (byte)1 : spec.Grade;
    }

    public static int ExtractionRate(SeasonNineSystemsConfiguration? configuration, byte rank, byte level)
    {
        int bonus = configuration?.PentagramErrtelExtractBonusPct ?? 0;
        if (configuration?.ErrtelExtractionRates is { Count: > 0 } rates)
        {
            //: 형식은 이 격자 항목이 없으면 7000을 쓴다.
            int rate = rates.FirstOrDefault(r => r.Rank == rank && r.Level == level)?.Rate ?? 7000;
            // Rates are on a 0 to 10,000 scale and the bonus is in whole percent, hence the ×100.
            // For example, 7000 with a 5% bonus gives 7500.
            return Math.Clamp(rate + bonus * 100, 0, 10_000);
        }
        return SeasonNineSystemsEngine.CalculateErrtelExtractionRate(rank, level, bonus);
    }

    /// <summary>
    /// A missing list and an unlisted monster both yield None.
    /// </summary>
    public static PentagramElement MonsterElement(SeasonNineSystemsConfiguration? configuration, int monsterNumber)
        => configuration?.MonsterElements is { } l
            ? l.FirstOrDefault(m => m.MonsterNumber == monsterNumber)?.Element ?? PentagramElement.None
            : PentagramElement.None;

    public static int LevelUpZen(SeasonNineSystemsConfiguration? configuration, int currentLevel)
    {
        int perLevel = configuration?.ErrtelLevelUpZenPerLevel ?? DefaultLevelUpZenPerLevel;
        // A configured value equal to the default cannot be told apart from no value, so it uses
        // the catalog table. Any other value is linear: for example, 50,000 at level 3 costs
        // 200,000.
        if (perLevel != DefaultLevelUpZenPerLevel)
            return Math.Max(0, perLevel) * (currentLevel + 1);
        // This takes the first category-2 mix whose required level matches. If none matches, the
        // linear default applies.
        foreach (SeasonNineSystemsCatalog.PentagramMixSpec m in SeasonNineSystemsCatalog.PentagramMixes)
            if (m.Category == 2 && m.RequiredLevel == currentLevel)
                return Math.Max(0, m.Zen);
        return DefaultLevelUpZenPerLevel * (currentLevel + 1);
    }

    public static int LevelUpRatePct(SeasonNineSystemsConfiguration? configuration, int optionIndex, int targetLevel)
    {
        int baseRate = configuration?.ErrtelLevelUpBaseRatePct ?? DefaultLevelUpBaseRatePct;
        int step = configuration?.ErrtelLevelUpRateStepPct ?? DefaultLevelUpRateStepPct;
        int min = configuration?.ErrtelLevelUpMinimumRatePct ?? DefaultLevelUpMinimumRatePct;
        int bonus = configuration?.PentagramErrtelMixBonusPct ?? 0;

        // The per-option MixRates table is used only while all three formula settings are still at
        // their defaults. Changing any of them switches to the formula.
        if (baseRate == DefaultLevelUpBaseRatePct && step == DefaultLevelUpRateStepPct
            && min == DefaultLevelUpMinimumRatePct
            && Option(configuration, optionIndex) is { MixRates: { Length: > 0 } rates })
        {
            // The target level is clamped into the table, so levels past its end reuse the last
            // entry. Entries are in hundredths of a percent, and an entry of 0 falls through to
            // the formula.
            int entry = rates[Math.Clamp(targetLevel, 0, rates.Length - 1)];
            if (entry > 0)
                return Math.Clamp(entry / 100 + bonus, 0, 100);
        }
        // Level 1 gets the base rate, and each further level subtracts one step, floored at min.
        // With the defaults, target 5 gives 90 − 4×5 = 70, and target 12 gives 35, which is raised
        // to 40. The mix bonus is then added and the total is clamped to 0–100.
        int step2 = Math.Max(0, targetLevel - 1);
        return Math.Clamp(Math.Max(min, baseRate - step * step2) + bonus, 0, 100);
    }

    public static PentagramTerms? LevelUpTerms(SeasonNineSystemsConfiguration? configuration, byte bagSlot, ErrtelInfo info)
    {
        if (info.Options.Count == 0)
            return null;
        // The weakest option decides the cost and the target level. A level of 10 or more on that
        // option means there is nothing to level up.
        byte lowest = info.Options.Min(o => o.Level);
        if (lowest >= 10)
            return null;
        int zen = LevelUpZen(configuration, lowest);
        // The rate table is looked up under the first option's index, even if a different option
        // holds the lowest level.
        int rate = LevelUpRatePct(configuration, info.Options[0].OptionIndex, lowest + 1) * 100;   //-V percent × 100
        return new PentagramTerms(zen, rate, Token('L', configuration, zen, rate, bagSlot, info));
    }

    public static IReadOnlyList<ErrtelOptionSetting> RankUpCandidates(SeasonNineSystemsConfiguration? configuration, ErrtelInfo info)
    {
        // The next rank is one more than the current option count. Ranks above 5 have no
        // candidates. Only options with a positive Rate for this errtel number qualify.
        int rank = info.Options.Count + 1;
        return rank > 5 ? new List<ErrtelOptionSetting>()
            : Options(configuration)
                .Where(o => o.ErrtelNumber == info.Number && o.Rank == rank && o.Rate > 0)
                .ToList();
    }

    public static PentagramTerms? RankUpTerms(
        SeasonNineSystemsConfiguration? configuration,
        byte bagSlot, ErrtelInfo info, byte secondBagSlot, ErrtelInfo second)
    {
        // The second errtel is not checked here. Callers pick a suitable partner.
        if (RankUpCandidates(configuration, info).Count == 0)
            return null;
        int zen = Math.Max(0, configuration?.ErrtelRankUpZen ?? 1_000_000);
        int rate = Math.Clamp((configuration?.ErrtelRankUpRatePct ?? 60) + (configuration?.PentagramErrtelMixBonusPct ?? 0), 0, 100) * 100;
        // Both bag slots are packed into a single value, for example slots 3 and 7 become (3 << 8)
        // | 7 = 775.
        return new PentagramTerms(zen, rate, Token('R', configuration, zen, rate, ((long)bagSlot << 8) | secondBagSlot, info, second));
    }

    public static PentagramTerms ExtractTerms(SeasonNineSystemsConfiguration? configuration, int slotIndex, ErrtelInfo info)
    {
        // An errtel with no options is priced as rank 1, level 0. Otherwise the highest option
        // level is used.
        byte rank = (byte)Math.Clamp(info.Options.Count, 1, 5);
        byte level = info.Options.Count == 0 ? (byte)0 : info.Options.Max(o => o.Level);
        int zen = Math.Max(0, configuration?.ErrtelExtractZen ?? DefaultLevelUpZenPerLevel);
        int rate = ExtractionRate(configuration, rank, level);
        return new PentagramTerms(zen, rate, Token('X', configuration, zen, rate, slotIndex, info));
    }

    private static uint Token(
        char kind, SeasonNineSystemsConfiguration? configuration, int zen, int rate, long where, params ErrtelInfo[] items)
    {
        // The text is built as kind|zen|rate|npc|where, then |number:element,option.level… for
        // each errtel. A change to any of these values, including the mix NPC number, changes the
        // token.
        StringBuilder builder = new StringBuilder()
            .Append(kind).Append('|').Append(zen).Append('|').Append(rate)
            .Append('|').Append(configuration?.PentagramMixNpcNumber ?? 0)
            .Append('|').Append(where);
        foreach (ErrtelInfo item in items)
        {
            builder.Append('|').Append(item.Number).Append(':').Append((byte)item.Element);
            foreach ((int option, byte level) in item.Options)
                builder.Append(',').Append(option).Append('.').Append(level);
        }

        // These are the standard 32-bit FNV-1a offset basis and prime. unchecked lets the multiply
        // wrap modulo 2³².
        uint hash = 2166136261;
        foreach (byte b in Encoding.UTF8.GetBytes(builder.ToString()))
            unchecked { hash = (hash ^ b) * 16777619; }
        return hash;
    }

    /// <summary>
    /// This is built once from the catalog and shared by every caller that gets no configured
    /// options.
    /// </summary>
    private static readonly List<ErrtelOptionSetting> defaultOptions = SeasonNineSystemsCatalog.ErrtelOptions.Select(o => new ErrtelOptionSetting
    {
        Index = o.Index, ErrtelNumber = o.ItemNumber, Rank = o.Rank, Rate = o.OptionRate,
        ValueLv0 = o.ValueLv0, ValueLv5 = o.ValueLv5, ValueLv10 = o.ValueLv10,
        Name = o.Name, Values = o.Values, MixRates = o.MixRates
    }).ToList();
}
