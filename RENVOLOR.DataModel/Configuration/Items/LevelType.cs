namespace RENVOLOR.DataModel.Configuration.Items;

/// <summary>
/// The LevelType values.
/// </summary>
public enum LevelType
{
    ItemLevel,
}
