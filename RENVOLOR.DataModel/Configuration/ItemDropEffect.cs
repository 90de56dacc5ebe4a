namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The ItemDropEffect values.
/// </summary>
public enum ItemDropEffect
{
    RandomItemDrop,
}
