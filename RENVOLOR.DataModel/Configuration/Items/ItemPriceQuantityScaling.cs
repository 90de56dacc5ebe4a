namespace RENVOLOR.DataModel.Configuration.Items;

/// <summary>
/// The ItemPriceQuantityScaling values.
/// </summary>
public enum ItemPriceQuantityScaling
{
    None,
    Durability,
    Quantity,
}
