namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.SeasonPlan;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The request of the season plan window: the player gets the state of the active SeasonPlanPlugIn.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddSeasonPlanHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorSeasonPlanRequest.SubCode] = (player, _) => SeasonPlanPlugIn.Get(player.GameContext) is { } plugIn ? plugIn.SendStateAsync(player, true) : ValueTask.CompletedTask;
}
