/*
 * Adds the live administration half of the game server: every member hands its arguments and
 * cancellation token, as received, to one helper built over this server's game context and returns
 * that helper's result as is, so the player, buff, event and plug-in operation logic sits in the
 * helper. The first call of any member creates the helper and stores it in a field, and later
 * calls reuse the stored one. No member needs another to be called first.
 */
namespace RENVOLOR.GameServer;

using System.Text.Json.Nodes;
using RENVOLOR.GameLogic.Administration;
using RENVOLOR.Interfaces;

/// <summary>
/// The live administration of the game server's players and events, which the admin panel reaches through
/// <see cref="IGameServerAdministration"/>; the work is done by <see cref="GameServerAdministration"/> over the game context.
/// </summary>
public sealed partial class GameServer : IGameServerAdministration
{
    /// <summary>
    /// Stays null until the first administration call reaches the Administration property, which
    /// fills it.
    /// </summary>
    private GameServerAdministration? _administration;

    /// <summary>
    /// With ??= a new helper is built only while the field is null, and later calls return the
    /// stored one. Context is set once in the constructor and has no setter, so the stored helper
    /// keeps working on the same game context for the life of this server.
    /// </summary>
    private GameServerAdministration Administration => this._administration ??= new GameServerAdministration(this.Context);

    /// <inheritdoc />
    public ValueTask<LivePlayerPage> GetPlayersAsync(ushort? mapNumber, uint? guildId, int offset, int limit, CancellationToken cancellationToken)
        => this.Administration.GetPlayersAsync(mapNumber, guildId, offset, limit, cancellationToken);

    /// <inheritdoc />
    public ValueTask<IReadOnlyList<LivePlayerInfo>> GetPlayerSnapshotAsync(CancellationToken cancellationToken)
        => this.Administration.GetPlayerSnapshotAsync(cancellationToken);

    /// <inheritdoc />
    public ValueTask<LivePlayerInfo?> GetPlayerAsync(string characterName, CancellationToken cancellationToken)
        => this.Administration.GetPlayerAsync(characterName, cancellationToken);

    /// <inheritdoc />
    public ValueTask<GameServerAdminResult> TeleportAsync(string characterName, Guid characterId, ushort mapNumber, byte x, byte y, CancellationToken cancellationToken)
        => this.Administration.TeleportAsync(characterName, characterId, mapNumber, x, y, cancellationToken);

    /// <inheritdoc />
    public ValueTask<GameServerAdminResult> GiveItemAsync(string characterName, Guid characterId, ItemSpecification item, CancellationToken cancellationToken)
        => this.Administration.GiveItemAsync(characterName, characterId, item, cancellationToken);

    /// <inheritdoc />
    public ValueTask<GameServerAdminResult> SetLevelAsync(string characterName, Guid characterId, int level, bool master, CancellationToken cancellationToken)
        => this.Administration.SetLevelAsync(characterName, characterId, level, master, cancellationToken);

    /// <inheritdoc />
    public ValueTask<GameServerAdminResult> ApplyBuffAsync(string characterName, Guid characterId, short effectNumber, int durationSeconds, CancellationToken cancellationToken)
        => this.Administration.ApplyBuffAsync(characterName, characterId, effectNumber, durationSeconds, cancellationToken);

    /// <inheritdoc />
    public ValueTask<GameServerAdminResult> ClearBuffsAsync(string characterName, Guid characterId, CancellationToken cancellationToken)
        => this.Administration.ClearBuffsAsync(characterName, characterId, cancellationToken);

    /// <inheritdoc />
    public ValueTask<IReadOnlyList<LiveEventInfo>> GetEventsAsync(CancellationToken cancellationToken)
        => this.Administration.GetEventsAsync(cancellationToken);

    /// <inheritdoc />
    public ValueTask<GameServerAdminResult> StartEventAsync(string eventType, bool restart, LiveEventInfo expectedEvent, CancellationToken cancellationToken)
        => this.Administration.StartEventAsync(eventType, restart, expectedEvent, cancellationToken);

    /// <inheritdoc />
    public ValueTask<IReadOnlyList<AdminPluginOperationInfo>> GetAdminOperationsAsync(CancellationToken cancellationToken)
        => this.Administration.GetAdminOperationsAsync(cancellationToken);

    /// <inheritdoc />
    public ValueTask<JsonObject> ReadAdminOperationAsync(Guid plugInId, string name, string? arguments, CancellationToken cancellationToken)
        => this.Administration.ReadAdminOperationAsync(plugInId, name, arguments, cancellationToken);

    /// <inheritdoc />
    public ValueTask<JsonObject> PreviewAdminOperationAsync(Guid plugInId, string name, string? arguments, CancellationToken cancellationToken)
        => this.Administration.PreviewAdminOperationAsync(plugInId, name, arguments, cancellationToken);

    /// <inheritdoc />
    public ValueTask<JsonObject> ExecuteAdminOperationAsync(Guid plugInId, string name, string? arguments, JsonObject expectedPreview, CancellationToken cancellationToken)
        => this.Administration.ExecuteAdminOperationAsync(plugInId, name, arguments, expectedPreview, cancellationToken);
}
