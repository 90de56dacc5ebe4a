namespace RENVOLOR.GameServer.RemoteView;

using RENVOLOR.GameLogic.Views.CastleSiege;
using RENVOLOR.Interfaces;
using RENVOLOR.Network;
using RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// The castle siege views of a player whose game client is connected over the network: 001 has no castle siege
/// packet, so each goes as a server message line about what the siege shows (the gate at a lever, the hunt zone
/// guard, the crown switches and the crown, the mini map).
/// </summary>
public sealed class CastleSiegeViews :
    ICastleSiegeGateInterfacePlugIn,
    ICastleSiegeHuntZoneGuardInfoPlugIn,
    ICastleSiegeSwitchInfoPlugIn,
    ICastleSiegeCrownStatePlugIn,
    ICastleSiegeMiniMapPlugIn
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

    private ValueTask ShowAsync(string line) => this._connection.SendServerMessageAsync((byte)MessageType.Information, $"castle siege: {line}");
}
