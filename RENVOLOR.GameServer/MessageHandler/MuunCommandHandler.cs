namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.SeasonNineSystems;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The command of the muun window, its actions numbered in the order of the muun companion's description (chosen):
/// 0 asks for the state, 1 equips the muun of bag slot Slot, 2 unequips it, 3 evolves it, 4 levels it up, 5 feeds it
/// the duplicate of bag slot Slot, 6 converts the muun of bag slot Slot, 7 takes the exchange option Slot; the
/// active SeasonNineSystemsPlugIn's muuns handle it.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddMuunHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorMuunCommand.SubCode] = (player, packet) =>
        {
            if (packet.Length < RenvolorMuunCommand.Length || SeasonNineSystemsPlugIn.Get(player.GameContext)?.Muuns is not { } muuns)
            {
                return ValueTask.CompletedTask;
            }

            RenvolorMuunCommand command = packet;
            return command.Action switch
            {
                0 => muuns.SendStateAsync(player, true),
                1 => muuns.EquipAsync(player, command.Slot),
                2 => muuns.UnequipAsync(player),
                3 => muuns.EvolveAsync(player),
                4 => muuns.LevelUpAsync(player),
                5 => muuns.FeedDuplicateAsync(player, command.Slot),
                6 => muuns.ConvertAsync(player, command.Slot),
                7 => muuns.ExchangeAsync(player, command.Slot),
                _ => ValueTask.CompletedTask,
            };
        };
}
