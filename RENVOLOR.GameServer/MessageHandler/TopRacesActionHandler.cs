namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.TopRaces;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The action of the top races window: claiming the rewards; the active TopRacesPlugIn handles it and answers with the state.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddTopRacesActionHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorTopRacesActionRef.SubCode] = (player, packet) => packet.Length > 4
            && ((RenvolorTopRacesActionRef)packet.Span).Action == RenvolorTopRacesAction.RenvolorTopRacesActionType.ClaimRewards
            && TopRacesPlugIn.Get(player.GameContext) is { } plugIn ? plugIn.ClaimAsync(player) : ValueTask.CompletedTask;
}
