using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.Interfaces;

namespace RENVOLOR.GameLogic;

/// <summary>
/// The context of one game server: a game context with the server's id, configuration and the servers it talks to.
/// </summary>
public interface IGameServerContext : IGameContext
{
    /// <summary>
    /// Gets the id of the game server.
    /// </summary>
    byte Id { get; }

    /// <summary>
    /// Gets the configuration of the game server.
    /// </summary>
    GameServerConfiguration ServerConfiguration { get; }

    /// <summary>
    /// Gets the guild server.
    /// </summary>
    IGuildServer GuildServer { get; }

    /// <summary>
    /// Gets the publisher of the game events.
    /// </summary>
    IEventPublisher EventPublisher { get; }

    /// <summary>
    /// Gets the requirements a character has to meet to join the game server, e.g. being VIP.
    /// </summary>
    ICollection<AttributeRequirement>? JoinRequirements { get; }

    /// <summary>
    /// Gets a value indicating whether players may fight each other on this server.
    /// </summary>
    bool PvpEnabled { get; }

    /// <summary>
    /// Gets the number of players on this server.
    /// </summary>
    int PlayerCount { get; }
}
