/*
 * Pairs an NPC number with whether it had a merchant store and its earlier item slots.
 */
namespace RENVOLOR.GameLogic.ServerImporter;

public sealed class BackupMerchantShop
{
    public int NpcNumber { get; set; }
    public bool HadMerchantStore { get; set; }
    /// <summary>
    /// Starts as an empty list rather than null.
    /// </summary>
    public List<BackupItemSlot> PreviousItems { get; set; } = [];
}
