namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The TerrainAttributeType values.
/// </summary>
public enum TerrainAttributeType
{

}
