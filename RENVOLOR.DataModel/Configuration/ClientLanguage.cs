namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The ClientLanguage values.
/// </summary>
public enum ClientLanguage
{
    Invariant,
    English,
    Korean,
    Japanese,
    Chinese,
    Thai,
    Vietnamese,
}
