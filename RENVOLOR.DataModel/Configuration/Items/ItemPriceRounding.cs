namespace RENVOLOR.DataModel.Configuration.Items;

/// <summary>
/// The ItemPriceRounding values.
/// </summary>
public enum ItemPriceRounding
{
    None,
    Tens,
    Hundreds,
}
