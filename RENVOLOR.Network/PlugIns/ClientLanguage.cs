namespace RENVOLOR.Network.PlugIns;

/// <summary>
/// The language of a game client version.
/// </summary>
public enum ClientLanguage
{
    /// <summary>No particular language: the client works with any.</summary>
    Invariant,

    English,

    Korean,

    Japanese,

    Chinese,

    Thai,

    Vietnamese,
}
