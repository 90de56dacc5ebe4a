using RENVOLOR.GameLogic.Interactions;

namespace RENVOLOR.GameLogic;

/// <summary>
/// A player trades with other players.
/// </summary>
public partial class Player : ITrader
{
}
