namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.AccountSafety;
using RENVOLOR.Network.Packets.ClientToServer;
using ActionType = RENVOLOR.Network.Packets.ClientToServer.RenvolorAccountSafetyAction.RenvolorAccountSafetyActionType;

/// <summary>
/// The request and the actions of the account safety window: the state, entering the PIN or locking the item of a
/// bag slot; the active AccountSafetyPlugIn handles them.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddAccountSafetyHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
    {
        handlers[RenvolorAccountSafetyRequestRef.SubCode] = (player, _) => AccountSafetyPlugIn.Get(player.GameContext) is { } plugIn ? plugIn.SendStateAsync(player, true) : ValueTask.CompletedTask;
        handlers[RenvolorAccountSafetyActionRef.SubCode] = async (player, packet) =>
        {
            if (packet.Length < RenvolorAccountSafetyActionRef.Length || AccountSafetyPlugIn.Get(player.GameContext) is not { } plugIn)
            {
                return;
            }

            RenvolorAccountSafetyActionRef action = packet.Span;
            var (type, vault, slot, pin) = (action.Action, action.Vault, action.Slot, action.Pin);
            if (type == ActionType.EnterPin)
            {
                await plugIn.EnterPinAsync(player, AccountSafetyEngine.NormalizePin(pin.ToString("D4")), vault).ConfigureAwait(false);
            }
            else if (type == ActionType.LockItem)
            {
                await plugIn.LockItemAsync(player, true, slot).ConfigureAwait(false);
            }
        };
    }
}
