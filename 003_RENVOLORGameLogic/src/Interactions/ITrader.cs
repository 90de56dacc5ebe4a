namespace RENVOLOR.GameLogic.Interactions;

/// <summary>
/// A participant of a trade between two players.
/// </summary>
public interface ITrader
{
    /// <summary>
    /// Gets the name under which the trader is shown.
    /// </summary>
    string Name { get; }
}
