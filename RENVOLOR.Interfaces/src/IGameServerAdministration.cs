namespace RENVOLOR.Interfaces;

/// <summary>
/// The live administration channel of a game server: its players, characters and events.
/// </summary>
public interface IGameServerAdministration : IGameServerPluginOperations
{
    /// <summary>Gets a page of the players, optionally of one map or guild.</summary>
    ValueTask<LivePlayerPage> GetPlayersAsync(ushort? mapNumber, uint? guildId, int offset, int limit, CancellationToken cancellationToken);

    /// <summary>Gets all players which are in the game.</summary>
    ValueTask<IReadOnlyList<LivePlayerInfo>> GetPlayerSnapshotAsync(CancellationToken cancellationToken);

    /// <summary>Gets the player of the character; null if it is not in the game.</summary>
    ValueTask<LivePlayerInfo?> GetPlayerAsync(string characterName, CancellationToken cancellationToken);

    /// <summary>Moves the character.</summary>
    ValueTask<GameServerAdminResult> TeleportAsync(string characterName, Guid characterId, ushort mapNumber, byte x, byte y, CancellationToken cancellationToken);

    /// <summary>Gives the character an item.</summary>
    ValueTask<GameServerAdminResult> GiveItemAsync(string characterName, Guid characterId, ItemSpecification item, CancellationToken cancellationToken);

    /// <summary>Sets the (master) level of the character.</summary>
    ValueTask<GameServerAdminResult> SetLevelAsync(string characterName, Guid characterId, int level, bool master, CancellationToken cancellationToken);

    /// <summary>Applies a magic effect to the character.</summary>
    ValueTask<GameServerAdminResult> ApplyBuffAsync(string characterName, Guid characterId, short effectNumber, int durationSeconds, CancellationToken cancellationToken);

    /// <summary>Removes the magic effects of the character.</summary>
    ValueTask<GameServerAdminResult> ClearBuffsAsync(string characterName, Guid characterId, CancellationToken cancellationToken);

    /// <summary>Lists the events of the server.</summary>
    ValueTask<IReadOnlyList<LiveEventInfo>> GetEventsAsync(CancellationToken cancellationToken);

    /// <summary>Starts an event, if it is still as <paramref name="expectedEvent"/> shows it.</summary>
    ValueTask<GameServerAdminResult> StartEventAsync(string eventType, bool restart, LiveEventInfo expectedEvent, CancellationToken cancellationToken);
}
