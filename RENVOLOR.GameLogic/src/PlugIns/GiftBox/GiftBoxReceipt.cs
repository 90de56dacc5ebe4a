using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.PlugIns.GiftBox;

// This value is read back from the persistent CashShopCoinGrant row that belongs to a mail letter.
public sealed record GiftBoxReceipt(string Kind, Guid AccountId, Guid LetterId, Guid CharacterId,
    IReadOnlyList<Guid> ItemIds, int Zen, int Coins, CashShopCoinType CoinType, string TitleEn, string TitleVi);
