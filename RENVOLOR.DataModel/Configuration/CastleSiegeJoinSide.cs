namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The CastleSiegeJoinSide values.
/// </summary>
public enum CastleSiegeJoinSide
{
    None,
    Unknown,
    Defense,
    Spectator,
    Unset,
}
