/*
 * Moves are decoded into two storage and slot pairs, checked against the arena rule when the vault
 * is involved, passed to MoveItemAction, and then each storage concerned is refreshed once.
 * Inventory and vault refresh through their view plug-ins; the chaos machine and personal store
 * are described in an information message. Mixes go straight to ItemCraftAction with the packet's
 * mix type and socket slot.
 */
namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlayerActions.Items;
using RENVOLOR.GameLogic.PlugIns.Arena;
using RENVOLOR.GameLogic.Views.Inventory;
using RENVOLOR.GameLogic.Views.Vault;
using RENVOLOR.GameServer.RemoteView;
using RENVOLOR.Interfaces;
using RENVOLOR.Network.Packets.ClientToServer;
using RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// The item move between the inventory, the chaos machine and the vault goes to the <see cref="MoveItemAction"/>;
/// afterwards the client gets the lines of the storages concerned (001 has no packet for a moved item), moved or not.
/// The mix of the items in the chaos machine goes to the <see cref="ItemCraftAction"/> of the opened NPC.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddItemHandlers(Dictionary<(byte Code, byte SubCode), Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
    {
        handlers[(ItemMoveRequestRef.Code, ItemMoveRequestRef.SubCode)] = async (player, packet) =>
        {
            if (packet.Length < ItemMoveRequestRef.Length || player.SelectedCharacter is null)
            {
                return;
            }

            var (from, fromSlot, to, toSlot) = ReadMoveRequest(packet.Span);
            // The arena rule is only asked when the vault is the source or the target; a refusal
            // returns before the move and before any refresh.
            if ((from == Storages.Vault || to == Storages.Vault) && await ArenaRules.RefuseAsync(player, ArenaRules.Action.Vault).ConfigureAwait(false))
            {
                return;
            }

            await new MoveItemAction().MoveItemAsync(player, fromSlot, from, toSlot, to).ConfigureAwait(false);
            // Distinct makes an inventory-to-inventory move refresh the inventory once, while an
            // inventory-to-vault move refreshes both storages.
            foreach (var storage in new[] { from, to }.Distinct())
            {
                // The refresh runs after every move attempt, because MoveItemAsync returns no
                // outcome here; a storage value outside the listed cases refreshes nothing.
                await (storage switch
                {
                    Storages.Inventory => player.InvokeViewPlugInAsync<IUpdateInventoryListPlugIn>(view => view.UpdateInventoryListAsync()),
                    Storages.Vault => player.InvokeViewPlugInAsync<IShowVaultPlugIn>(view => view.ShowVaultAsync()),
                    Storages.ChaosMachine => player.Connection.SendServerMessageAsync((byte)MessageType.Information, "chaos machine: " + CharacterViews.Describe(player.TemporaryStorage)),
                    Storages.PersonalStore => player.Connection.SendServerMessageAsync((byte)MessageType.Information, "personal store: " + CharacterViews.Describe(player.ShopStorage)),
                    _ => ValueTask.CompletedTask,
                }).ConfigureAwait(false);
            }
        };
        handlers[(ItemMixRequestRef.Code, ItemMixRequestRef.SubCode)] = (player, packet) =>
        {
            if (packet.Length < ItemMixRequestRef.Length || player.SelectedCharacter is null)
            {
                return ValueTask.CompletedTask;
            }

            ItemMixRequestRef request = packet.Span;
            return new ItemCraftAction().MixItemsAsync(player, request.MixType, request.SocketSlot);
        };
    }

    private static (Storages From, byte FromSlot, Storages To, byte ToSlot) ReadMoveRequest(Span<byte> packet)
    {
        ItemMoveRequestRef request = packet;
        // The storage bytes are cast to Storages without a range check, so any byte reaches
        // MoveItemAction as it is.
        return ((Storages)request.FromStorage, request.FromSlot, (Storages)request.ToStorage, request.ToSlot);
    }
}
