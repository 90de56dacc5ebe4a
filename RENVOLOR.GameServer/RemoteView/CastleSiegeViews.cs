namespace RENVOLOR.GameServer.RemoteView;

using RENVOLOR.GameLogic.Views.CastleSiege;
using RENVOLOR.Interfaces;
using RENVOLOR.Network;
using RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// The castle siege views of a player whose game client is connected over the network: 001 has no castle siege
/// packet, so each goes as a server message line about what the siege shows (the gate at a lever, the hunt zone
/// guard, the crown switches and the crown, the mini map, a siege command, the defense structures and the result of
/// buying or repairing one).
/// </summary>
public sealed class CastleSiegeViews :
    ICastleSiegeGateInterfacePlugIn,
    ICastleSiegeHuntZoneGuardInfoPlugIn,
    ICastleSiegeSwitchInfoPlugIn,
    ICastleSiegeCrownStatePlugIn,
    ICastleSiegeMiniMapPlugIn,
    ICastleSiegeCommandPlugIn,
    ICastleSiegeNpcListPlugIn,
    ICastleSiegeNpcOperationResultPlugIn
{
    private readonly IConnection _connection;

    /// <summary>
    /// Initializes a new instance of the <see cref="CastleSiegeViews"/> class.
    /// </summary>
    /// <param name="connection">The connection of the player's game client.</param>
    public CastleSiegeViews(IConnection connection) => this._connection = connection;

    /// <inheritdoc />
    public ValueTask ShowGateInterfaceAsync(byte leverType, ushort gateId, bool isGateOpen)
        => this.ShowAsync($"gate {gateId} (lever {leverType}): {(isGateOpen ? "open" : "closed")}");

    /// <inheritdoc />
    public ValueTask ShowHuntZoneGuardInfoAsync(CastleSiegeHuntZoneAccessType accessType, bool isHuntZoneEnabled, int fee, int maximumTax, int baseFee)
        => this.ShowAsync($"hunt zone {(isHuntZoneEnabled ? "open" : "closed")}, access {accessType}, tax {fee} of at most {maximumTax}, entrance fee {baseFee}");

    /// <inheritdoc />
    public ValueTask ShowSwitchInfoAsync(CastleSiegeSwitchInfo switchInfo)
        => this.ShowAsync(switchInfo.IsOccupied
            ? $"switch {switchInfo.ObjectId} held by {switchInfo.PlayerName} ({switchInfo.GuildName}, {switchInfo.Side})"
            : $"switch {switchInfo.ObjectId} free");

    /// <inheritdoc />
    public ValueTask ShowCrownStateAsync(bool isAvailable) => this.ShowAsync($"crown {(isAvailable ? "can be taken" : "locked")}");

    /// <inheritdoc />
    public ValueTask ShowPlayerPositionsAsync(IReadOnlyList<CastleSiegeMiniMapPlayerInfo> players)
        => this.ShowAsync($"mini map, own side at {string.Join(" ", players.Select(p => $"{p.X},{p.Y}"))}");

    /// <inheritdoc />
    public ValueTask ShowNpcPositionsAsync(IReadOnlyList<CastleSiegeMiniMapNpcInfo> npcs)
        => this.ShowAsync($"mini map, {string.Join(" ", npcs.Select(n => $"{(n.IsGate ? "gate" : "statue")} {n.X},{n.Y}"))}");

    /// <inheritdoc />
    public ValueTask ShowGuildCommandAsync(byte team, byte positionX, byte positionY, CastleSiegeCommandType command)
        => this.ShowAsync($"command {command} to group {team} at {positionX},{positionY}");

    /// <inheritdoc />
    public ValueTask ShowNpcListAsync(IReadOnlyList<CastleSiegeNpcInfo> npcs)
        => this.ShowAsync($"defense structures: {(npcs.Count == 0 ? "none" : string.Join(", ", npcs.Select(n => $"{n.MonsterNumber}/{n.InstanceId} {(n.IsAlive ? "alive" : "destroyed")} health {n.CurrentHealth}/{n.MaximumHealth} at {n.X},{n.Y}")))}");

    /// <inheritdoc />
    public ValueTask ShowBuyResultAsync(CastleSiegeNpcOperationResult result, uint npcNumber, uint npcIndex)
        => this.ShowAsync($"buy of {npcNumber}/{npcIndex}: {result}");

    /// <inheritdoc />
    public ValueTask ShowRepairResultAsync(CastleSiegeNpcOperationResult result, uint npcNumber, uint npcIndex, int currentHealth, int maximumHealth)
        => this.ShowAsync($"repair of {npcNumber}/{npcIndex}: {result}, health {currentHealth}/{maximumHealth}");

    private ValueTask ShowAsync(string line) => this._connection.SendServerMessageAsync((byte)MessageType.Information, $"castle siege: {line}");
}
