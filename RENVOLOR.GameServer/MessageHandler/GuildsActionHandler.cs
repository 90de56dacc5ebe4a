namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.Guilds;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The action of the guilds window: claiming the rewards; the active GuildsPlugIn handles it and answers with the state.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddGuildsActionHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorGuildsActionRef.SubCode] = (player, packet) => packet.Length > 4
            && ((RenvolorGuildsActionRef)packet.Span).Action == RenvolorGuildsAction.RenvolorGuildsActionType.ClaimRewards
            && GuildsPlugIn.Get(player.GameContext) is { } plugIn ? plugIn.ClaimAsync(player) : ValueTask.CompletedTask;
}
