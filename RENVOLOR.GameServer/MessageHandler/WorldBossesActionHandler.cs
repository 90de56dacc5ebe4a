namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.WorldBosses;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The action of the world bosses window: claiming the rewards; the active WorldBossesPlugIn handles it and answers with the state.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddWorldBossesActionHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorWorldBossesActionRef.SubCode] = (player, packet) => packet.Length > 4
            && ((RenvolorWorldBossesActionRef)packet.Span).Action == RenvolorWorldBossesAction.RenvolorWorldBossesActionType.ClaimRewards
            && WorldBossesPlugIn.Get(player.GameContext) is { } plugIn ? plugIn.ClaimAsync(player) : ValueTask.CompletedTask;
}
