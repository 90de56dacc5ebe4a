/*
 * Record pairing an account id and login with an optional last-activity time and an online flag
 * that defaults to false.
 */
namespace RENVOLOR.GameLogic.PlugIns.GiftBox;

public sealed record GiftBoxRecipient(Guid AccountId, string Login, DateTime? LastActiveUtc, bool Online = false);
