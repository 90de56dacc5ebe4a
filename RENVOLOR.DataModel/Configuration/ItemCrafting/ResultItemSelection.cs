namespace RENVOLOR.DataModel.Configuration.ItemCrafting;

/// <summary>
/// The ResultItemSelection values.
/// </summary>
public enum ResultItemSelection
{
    All,
    Any,
}
