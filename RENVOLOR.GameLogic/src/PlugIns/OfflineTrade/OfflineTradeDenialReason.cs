namespace RENVOLOR.GameLogic.PlugIns.OfflineTrade;

/// <summary>
/// Names why a character is refused to go to the offline trade.
/// </summary>
public enum OfflineTradeDenialReason
{
    /// <summary>
    /// None is 0, so a default reason means the character is not refused.
    /// </summary>
    None,
    Disabled,
    NoCharacterSelected,
    NotAlive,
    InMiniGame,
    AlreadyOffline,
    StoreNotOpen,
    StoreEmpty,
    NotInSafeZone,
    MapNotAllowed,
    LevelTooLow,
    CoinCurrenciesNotAllowed,
    NotEnoughZen
}
