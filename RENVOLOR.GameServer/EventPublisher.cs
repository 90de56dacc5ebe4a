namespace RENVOLOR.GameServer;

using Microsoft.Extensions.Logging;
using RENVOLOR.Interfaces;

/// <summary>
/// The publisher of the game events of the host: no other service takes them in this product, so it writes them
/// to the log.
/// </summary>
public sealed class EventPublisher : IEventPublisher
{
    private readonly ILogger<EventPublisher> _logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="EventPublisher"/> class.
    /// </summary>
    /// <param name="logger">The logger.</param>
    public EventPublisher(ILogger<EventPublisher> logger) => this._logger = logger;

    /// <inheritdoc />
    public ValueTask PlayerEnteredGameAsync(byte serverId, Guid characterId, string characterName)
        => this.Log("Player {0} ({1}) entered game server {2}", characterName, characterId, serverId);

    /// <inheritdoc />
    public ValueTask PlayerLeftGameAsync(byte serverId, Guid characterId, string characterName, uint guildId = 0)
        => this.Log("Player {0} ({1}, guild {2}) left game server {3}", characterName, characterId, guildId, serverId);

    /// <inheritdoc />
    public ValueTask GuildMessageAsync(uint guildId, string sender, string message)
        => this.Log("Guild {0} message from {1}: {2}", guildId, sender, message);

    /// <inheritdoc />
    public ValueTask AllianceMessageAsync(uint guildId, string sender, string message)
        => this.Log("Alliance of guild {0} message from {1}: {2}", guildId, sender, message);

    /// <inheritdoc />
    public ValueTask WorldChatMessageAsync(string sender, string message)
        => this.Log("World chat message from {0}: {1}", sender, message);

    /// <inheritdoc />
    public ValueTask PlayerAlreadyLoggedInAsync(byte serverId, string loginName)
        => this.Log("Login {0} is already logged in, game server {1}", loginName, serverId);

    /// <inheritdoc />
    public ValueTask GameEventAsync(GameEvent gameEvent)
        => this.Log("Game event: {0}", gameEvent);

    private ValueTask Log(string message, params object?[] args)
    {
        this._logger.LogInformation(message, args);
        return ValueTask.CompletedTask;
    }
}
