namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.JewelBank;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The command of the jewel bank window, its actions numbered in the order of the plug-in's description (chosen):
/// 0 asks for the state, 1 deposits the jewels of bag slot Slot (every bank jewel of the bag when Amount isn't 0),
/// 2 withdraws Amount jewels of the bank's jewel Key; the active JewelBankPlugIn handles it.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddJewelBankHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorJewelBankCommand.SubCode] = (player, packet) =>
        {
            if (packet.Length < RenvolorJewelBankCommand.GetRequiredSize(0) - 1 || JewelBankPlugIn.Get(player.GameContext) is not { } plugIn)
            {
                return ValueTask.CompletedTask;
            }

            RenvolorJewelBankCommand command = packet;
            return command.Action switch
            {
                0 => plugIn.SendStateAsync(player, true),
                1 => plugIn.DepositAsync(player, command.Slot, command.Amount != 0),
                2 => plugIn.WithdrawAsync(player, command.Key, (int)Math.Min(command.Amount, int.MaxValue)),
                _ => ValueTask.CompletedTask,
            };
        };
}
