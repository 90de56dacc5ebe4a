namespace RENVOLOR.Persistence.Worlds;

/// <summary>
/// Explicit values keep stored numbers stable if members are reordered.
/// </summary>
public enum WorldSeason
{
    Season6 = 0,
    Season9 = 1,

    /// <summary>Same as <see cref="Season6"/>.</summary>
    SeasonSix = Season6,

    /// <summary>Same as <see cref="Season9"/>.</summary>
    SeasonNine = Season9,
}

public enum WorldTemplateMode
{
    Fresh = 0,
    CopiedCharacters = 1
}
