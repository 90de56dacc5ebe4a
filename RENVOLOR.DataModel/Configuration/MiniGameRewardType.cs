namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The MiniGameRewardType values.
/// </summary>
public enum MiniGameRewardType
{
    None,
    Coin,
    EventMessage,
}
