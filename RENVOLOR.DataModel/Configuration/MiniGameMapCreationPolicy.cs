namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The MiniGameMapCreationPolicy values.
/// </summary>
public enum MiniGameMapCreationPolicy
{
    OnDemand,
    Shared,
}
