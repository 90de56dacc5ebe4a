namespace RENVOLOR.GameLogic.Interactions;

/// <summary>
/// A participant of a trade of items between players.
/// </summary>
public interface ITrader
{
    /// <summary>
    /// Gets the name of the trader.
    /// </summary>
    string Name { get; }
}
