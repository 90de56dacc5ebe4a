namespace RENVOLOR.GameLogic.PlugIns.SeasonNineSystems;

/// <summary>
/// The default monster elements of <see cref="SeasonNineSystemsConfiguration.MonsterElements"/>: no monster has an
/// element until one is assigned in the configuration.
/// </summary>
public static class PentagramMonsterElements
{
    /// <summary>
    /// Gets the default monster elements.
    /// </summary>
    public static IReadOnlyList<PentagramMonsterElement> Defaults => [];
}

/// <summary>
/// The default errtel options of <see cref="SeasonNineSystemsConfiguration.ErrtelOptions"/>, taken from
/// <see cref="SeasonNineSystemsCatalog.ErrtelOptions"/>.
/// </summary>
public static class ErrtelOptionClasses
{
    /// <summary>
    /// Gets a new copy of the default errtel options.
    /// </summary>
    public static IReadOnlyList<ErrtelOptionSetting> Defaults => SeasonNineSystemsCatalog.ErrtelOptions
        .Select(spec => new ErrtelOptionSetting
        {
            Index = spec.Index,
            ErrtelNumber = spec.ItemNumber,
            Name = spec.Name,
            Rank = spec.Rank,
            Rate = spec.OptionRate,
            ValueLv0 = spec.ValueLv0,
            ValueLv5 = spec.ValueLv5,
            ValueLv10 = spec.ValueLv10,
            Values = (int[])spec.Values.Clone(),
            MixRates = (int[])spec.MixRates.Clone(),
        })
        .ToList();
}

/// <summary>
/// The default extraction rates of <see cref="SeasonNineSystemsConfiguration.ErrtelExtractionRates"/>, taken from
/// <see cref="SeasonNineSystemsCatalog.ErrtelExtractionRates"/>.
/// </summary>
public static class ErrtelExtractionRateTable
{
    /// <summary>
    /// Gets a new copy of the default extraction rates, one per rank and level.
    /// </summary>
    /// <returns>The default extraction rates.</returns>
    public static IReadOnlyList<ErrtelExtractionRateSetting> GetDefaults() => SeasonNineSystemsCatalog.ErrtelExtractionRates
        .Select(spec => new ErrtelExtractionRateSetting { Rank = spec.Rank, Level = spec.Level, Rate = spec.RateOutOf10000 })
        .ToList();
}

/// <summary>
/// The default pentagram grades of <see cref="SeasonNineSystemsConfiguration.PentagramGrades"/>, taken from
/// <see cref="SeasonNineSystemsCatalog.Pentagrams"/>.
/// </summary>
public static class PentagramGradeCatalog
{
    /// <summary>
    /// Gets a new copy of the default pentagram grades.
    /// </summary>
    public static IReadOnlyList<PentagramGradeSetting> Defaults => SeasonNineSystemsCatalog.Pentagrams
        .Select(spec => new PentagramGradeSetting { PentagramNumber = spec.ItemNumber, Grade = spec.Grade })
        .ToList();
}
