namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The TerrainAttributeType values.
/// </summary>
public enum TerrainAttributeType
{
    None,
    Safezone,
    Character,
    Blocked,
    NoGround,
    Water,
}
