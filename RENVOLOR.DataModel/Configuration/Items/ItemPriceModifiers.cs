namespace RENVOLOR.DataModel.Configuration.Items;

/// <summary>
/// The ItemPriceModifiers values.
/// </summary>
[Flags]
public enum ItemPriceModifiers
{
    None = 0,
    Level = 1 << 0,
    Options = 1 << 1,
    Durability = 1 << 2,
}
