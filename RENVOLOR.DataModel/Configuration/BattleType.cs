namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The BattleType values.
/// </summary>
public enum BattleType
{
    Normal,
    Soccer,
}
