namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlayerActions.Vault;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The vault's PIN in the world (codes chosen, 001 has no packet for it): C1 F2 A0 sets the PIN with the account's
/// password (<see cref="SetVaultPinAction"/>), C1 F2 A1 removes it with the password (<see cref="RemoveVaultPinAction"/>)
/// and C1 F2 A2 unlocks the vault with the PIN (<see cref="UnlockVaultAction"/>); the vault views answer.
/// </summary>
public sealed partial class PacketHandler
{
    private void AddVaultPinHandlers(Dictionary<(byte Code, byte SubCode), Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
    {
        handlers[(VaultPinSetRequestRef.Code, VaultPinSetRequestRef.SubCode)] = (player, packet) =>
        {
            if (packet.Length < VaultPinSetRequestRef.GetRequiredSize(string.Empty) || player.SelectedCharacter is null)
            {
                return ValueTask.CompletedTask;
            }

            VaultPinSetRequestRef request = packet.Span;
            return new SetVaultPinAction().SetPinAsync(player, request.Pin, request.Password);
        };
        handlers[(VaultPinRemoveRequestRef.Code, VaultPinRemoveRequestRef.SubCode)] = (player, packet) =>
            packet.Length < VaultPinRemoveRequestRef.GetRequiredSize(string.Empty) || player.SelectedCharacter is null
                ? ValueTask.CompletedTask
                : new RemoveVaultPinAction().RemovePinAsync(player, ((VaultPinRemoveRequestRef)packet.Span).Password);
        handlers[(VaultUnlockRequestRef.Code, VaultUnlockRequestRef.SubCode)] = (player, packet) =>
            packet.Length < VaultUnlockRequestRef.Length || player.SelectedCharacter is null
                ? ValueTask.CompletedTask
                : new UnlockVaultAction().UnlockVaultAsync(player, ((VaultUnlockRequestRef)packet.Span).Pin);
    }
}
