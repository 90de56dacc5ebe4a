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
    InvalidInventory
}
