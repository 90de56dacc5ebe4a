namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.MountChain;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The command of the mount chain window, its actions numbered in the order of the plug-in's description (chosen):
/// 0 asks for the state, 1 upgrades (crafts) the tier Id, 2 salvages a duplicate mount of the tier Id, 3 activates
/// the tier Id; the active MountChainPlugIn handles it.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddMountChainHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorMountChainCommand.SubCode] = (player, packet) =>
        {
            if (packet.Length < RenvolorMountChainCommand.GetRequiredSize(0) - 1 || MountChainPlugIn.Get(player.GameContext) is not { } plugIn)
            {
                return ValueTask.CompletedTask;
            }

            RenvolorMountChainCommand command = packet;
            return command.Action switch
            {
                0 => plugIn.SendStateAsync(player, true),
                1 => plugIn.CraftTierAsync(player, command.Id),
                2 => plugIn.SalvageDuplicateAsync(player, command.Id),
                3 => plugIn.ActivateTierAsync(player, command.Id),
                _ => ValueTask.CompletedTask,
            };
        };
}
