namespace RENVOLOR.GameLogic;

/// <summary>
/// A game server which gives access to its game server context, e.g. for the admin panel.
/// </summary>
public interface IGameServerContextProvider
{
    /// <summary>
    /// Gets the context of the game server.
    /// </summary>
    IGameServerContext Context { get; }
}
