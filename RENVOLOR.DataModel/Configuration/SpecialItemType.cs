namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The SpecialItemType values.
/// </summary>
public enum SpecialItemType
{
    None,
    Ancient,
    Common,
    Excellent,
    ExcellentItem,
    Jewel,
    Money,
    NormalItem,
    RandomItem,
    Special,
}
