/*
 * Gifting is on by default, and the storage limit starts at zero.
 */
namespace RENVOLOR.GameLogic.CashShop;

public class CashShopSettings
{
	public bool IsGiftingEnabled { get; set; } = true;
	public bool CanGiftToOwnAccount { get; set; } = true;
	public int MaximumStorageItems { get; set; }
}
