namespace RENVOLOR.Persistence.EntityFramework;

/// <summary>
/// The context of a trade between players: the accounts and characters with their items, without
/// the configuration.
/// </summary>
internal class TradeContext : AccountContext
{
}
