namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.ItemStacks;
using RENVOLOR.Network.Packets.ClientToServer;
using RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// The command of the item stack window, numbered in the order of the plug-in's actions: 0 splits a stack (storage 0
/// the inventory, else the vault), 1 unlocks a stack kind, any other action asks for the state alone; the active
/// ItemStackPlugIn handles it and answers with its state and the action's outcome.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddItemStackHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorItemStackCommandRef.SubCode] = async (player, packet) =>
        {
            if (packet.Length < RenvolorItemStackCommandRef.GetRequiredSize(0) || ItemStackPlugIn.Get(player.GameContext) is not { } plugIn)
            {
                return;
            }

            var (action, inVault, slot, count, kind) = Read(packet.Span);
            (bool Success, string Message)? result = action switch
            {
                0 => await plugIn.SplitAsync(player, inVault, slot, count).ConfigureAwait(false),
                1 => await plugIn.UnlockAsync(player, kind).ConfigureAwait(false),
                _ => null,
            };
            await player.Connection.SendRenvolorItemStackStateAsync(plugIn.BuildStateJson(player, result?.Success, result?.Message)).ConfigureAwait(false);

            static (byte Action, bool InVault, byte Slot, int Count, string Kind) Read(Span<byte> span)
            {
                RenvolorItemStackCommandRef command = span;
                return (command.Action, command.Storage != 0, command.Slot, command.Count, command.Kind);
            }
        };
}
