namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The base of the view plug-ins through which the game logic shows something to a player.
/// </summary>
public interface IViewPlugIn
{
}
