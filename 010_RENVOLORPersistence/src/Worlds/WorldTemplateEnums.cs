namespace RENVOLOR.Persistence.Worlds;

/// <summary>
/// Explicit values keep stored numbers stable if members are reordered.
/// </summary>
public enum WorldSeason
{
    Season6 = 0,
    Season9 = 1
}

public enum WorldTemplateMode
{
    Fresh = 0,
    CopiedCharacters = 1
}
