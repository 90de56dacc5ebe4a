namespace RENVOLOR.Interfaces;

/// <summary>
/// The kind of a manageable server.
/// </summary>
public enum ServerType
{
    /// <summary>The connect server, which lists the game servers to the client.</summary>
    ConnectServer,

    /// <summary>A game server.</summary>
    GameServer,

    /// <summary>Same as <see cref="ConnectServer"/>.</summary>
    ConnectionServer = ConnectServer,

    /// <summary>Same as <see cref="GameServer"/>.</summary>
    Game = GameServer,
}
