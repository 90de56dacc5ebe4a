namespace RENVOLOR.GameLogic.PlugIns.GiftCodes;

/// <summary>
/// Returns who may redeem a gift code.
/// </summary>
public enum GiftCodeLimit
{
    /// <summary>
    /// OncePerAccount is 0, so a default-initialized limit is per account.
    /// </summary>
    OncePerAccount,
    OncePerCharacter
}
