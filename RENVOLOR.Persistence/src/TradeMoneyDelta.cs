/*
 * Pairs a storage id with a signed integer change amount.
 */
namespace RENVOLOR.Persistence;

public sealed record TradeMoneyDelta(Guid StorageId, int Delta);
