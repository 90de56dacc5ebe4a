namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.SeasonNineSystems;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The command of the pentagram window, its actions numbered in the order of the pentagram actions' description
/// (chosen): 0 asks for the state, 1 equips the pentagram of bag slot Slot, 2 unequips it, 3 sockets the errtel of bag
/// slot Slot into the pentagram's slot Index, 4 removes the errtel of the pentagram's slot Index, 5 levels up the
/// errtel of bag slot Slot, 6 ranks up the errtel of bag slot Slot with the one of bag slot Index. Terms are the
/// terms the client read off the state (0: none); the answer is the pentagram state with the action's result.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddPentagramHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorPentagramCommand.SubCode] = async (player, packet) =>
        {
            if (packet.Length < RenvolorPentagramCommand.Length || ((RenvolorPentagramCommand)packet).Action > 6)
            {
                return;
            }

            RenvolorPentagramCommand command = packet;
            uint? terms = command.Terms == 0 ? null : command.Terms;
            PentagramActionResult? result = command.Action switch
            {
                0 => null,
                1 => await PentagramActions.EquipAsync(player, command.Slot).ConfigureAwait(false),
                2 => await PentagramActions.UnequipAsync(player).ConfigureAwait(false),
                3 => await PentagramActions.AttachErrtelAsync(player, command.Slot, command.Index).ConfigureAwait(false),
                4 => await PentagramActions.RemoveErrtelAsync(player, command.Index, terms).ConfigureAwait(false),
                5 => await PentagramActions.LevelUpErrtelAsync(player, command.Slot, terms).ConfigureAwait(false),
                6 => await PentagramActions.RankUpErrtelAsync(player, command.Slot, command.Index, terms).ConfigureAwait(false),
                _ => null,
            };
            await player.InvokeViewPlugInAsync<IRenvolorPentagramViewPlugIn>(p => p.ShowPentagramAsync(PentagramStateWriter.Write(player, result))).ConfigureAwait(false);
        };
}
