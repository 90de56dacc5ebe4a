namespace RENVOLOR.DataModel.Configuration.Items;

/// <summary>
/// The ItemStatTermState values.
/// </summary>
public enum ItemStatTermState
{
    None,
    Enabled,
    NoItemLevelBonus,
    Preserve,
    Table,
    UseTable,
    UseValues,
}
