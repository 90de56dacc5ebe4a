/*
 * Carries a crafting number with its success, luck-bonus and maximum success percentages.
 */
namespace RENVOLOR.GameLogic.ServerImporter;

public sealed class BackupCraftingRate
{
    public byte CraftingNumber { get; set; }
    public byte SuccessPercent { get; set; }
    public int LuckBonusPercent { get; set; }
    public byte MaximumSuccessPercent { get; set; }
}
