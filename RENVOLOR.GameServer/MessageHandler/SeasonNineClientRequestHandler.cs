namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.SeasonNineSystems;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The request of the season nine client state: the player gets the state of the active SeasonNineSystemsPlugIn.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddSeasonNineClientHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorSeasonNineClientRequestRef.SubCode] = (player, _) => SeasonNineSystemsPlugIn.Get(player.GameContext) is { } plugIn ? plugIn.SendClientStateAsync(player) : ValueTask.CompletedTask;
}
