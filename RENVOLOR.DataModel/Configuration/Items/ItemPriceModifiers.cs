namespace RENVOLOR.DataModel.Configuration.Items;

/// <summary>
/// The ItemPriceModifiers values.
/// </summary>
[Flags]
public enum ItemPriceModifiers
{

}
