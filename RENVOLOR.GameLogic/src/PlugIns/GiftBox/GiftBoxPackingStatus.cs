namespace RENVOLOR.GameLogic.PlugIns.GiftBox;

/// <summary>
/// Returns whether the gift box can pack the gifts of the gift server or why not.
/// </summary>
public enum GiftBoxPackingStatus
{
    /// <summary>
    /// Ready is 0, so a default status reads as packable.
    /// </summary>
    Ready,
    BagFull,
    InvalidReward,
    InvalidInventory,

    /// <summary>The name the admin panel's callers use for <see cref="Ready"/>.</summary>
    Ok = Ready,
}
