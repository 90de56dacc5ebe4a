namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The FruitCalculationStrategy values.
/// </summary>
public enum FruitCalculationStrategy
{
    Default,
    MagicGladiator,
    DarkLord,
}
