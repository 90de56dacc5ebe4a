namespace RENVOLOR.DataModel.Configuration.ItemCrafting;

/// <summary>
/// The MixResult values.
/// </summary>
public enum MixResult
{
    Delete,
}
