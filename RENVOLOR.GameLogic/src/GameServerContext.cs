using Microsoft.Extensions.Logging;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic;

/// <summary>
/// The game context of one game server, with the server's id and configuration and the servers it talks to.
/// </summary>
public class GameServerContext : GameContext, IGameServerContext
{
    /// <summary>
    /// Initializes a new instance of the <see cref="GameServerContext"/> class.
    /// </summary>
    /// <param name="id">The id of the game server.</param>
    /// <param name="serverConfiguration">The configuration of the game server.</param>
    /// <param name="configuration">The game configuration.</param>
    /// <param name="persistenceContextProvider">The persistence context provider.</param>
    /// <param name="plugInManager">The plug-in manager.</param>
    /// <param name="loggerFactory">The logger factory.</param>
    /// <param name="guildServer">The guild server.</param>
    /// <param name="eventPublisher">The publisher of the game events.</param>
    public GameServerContext(byte id, GameServerConfiguration serverConfiguration, GameConfiguration configuration, IPersistenceContextProvider persistenceContextProvider, PlugInManager plugInManager, ILoggerFactory loggerFactory, IGuildServer guildServer, IEventPublisher eventPublisher)
        : base(configuration, persistenceContextProvider, plugInManager, loggerFactory)
    {
        this.Id = id;
        this.ServerConfiguration = serverConfiguration;
        this.GuildServer = guildServer;
        this.EventPublisher = eventPublisher;
    }

    /// <inheritdoc />
    public byte Id { get; }

    /// <inheritdoc />
    public GameServerConfiguration ServerConfiguration { get; }

    /// <inheritdoc />
    public IGuildServer GuildServer { get; }

    /// <inheritdoc />
    public IEventPublisher EventPublisher { get; }

    /// <inheritdoc />
    public ICollection<AttributeRequirement>? JoinRequirements { get; init; }

    /// <inheritdoc />
    public bool PvpEnabled { get; init; }
}
