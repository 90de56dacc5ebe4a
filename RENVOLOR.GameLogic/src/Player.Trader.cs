namespace RENVOLOR.GameLogic;

/// <summary>
/// A player trades items with other players under its name.
/// </summary>
public partial class Player : Interactions.ITrader
{
}
