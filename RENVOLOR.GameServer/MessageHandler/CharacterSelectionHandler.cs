/*
 * Each handler is registered under its (Code, SubCode) key and, apart from the list request, drops
 * a packet shorter than its fixed length. Every handler first calls ToCharacterSelectionAsync, so
 * a player only acts here when already in character selection or just moved there from
 * Authenticated. The list goes out as one JSON string, and a successful create sends it again. A
 * successful select is followed by the position and then the inventory view.
 */
namespace RENVOLOR.GameServer;

using System.Text.Json;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlayerActions;
using RENVOLOR.GameLogic.Views.Inventory;
using RENVOLOR.Network.Packets.ClientToServer;
using RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// The character selection after the ticket login: the list of the account's characters, creating a character of
/// a class, and selecting one, which enters the world on its map and shows the character's inventory. The first of them
/// takes the player from <see cref="PlayerState.Authenticated"/> to the character selection.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddCharacterHandlers(Dictionary<(byte Code, byte SubCode), Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
    {
        // The list request has no payload to read, so only the state check can stop it.
        handlers[(CharacterListRequestRef.Code, CharacterListRequestRef.SubCode)] = async (player, _) =>
        {
            if (await ToCharacterSelectionAsync(player).ConfigureAwait(false))
            {
                await SendCharacterListAsync(player).ConfigureAwait(false);
            }
        };
        handlers[(CharacterCreateRequestRef.Code, CharacterCreateRequestRef.SubCode)] = async (player, packet) =>
        {
            // A short packet or a state that cannot reach character selection ends the request
            // silently, with no result packet.
            if (packet.Length < CharacterCreateRequestRef.Length || !await ToCharacterSelectionAsync(player).ConfigureAwait(false))
            {
                return;
            }

            var (name, classNumber) = ReadCreateRequest(packet.Span);
            var character = await new CreateCharacterAction().CreateCharacterAsync(player, name, classNumber).ConfigureAwait(false);
            // The create result goes out whether or not a character was made; only a created
            // character also refreshes the list.
            await player.Connection.SendCharacterCreateResultAsync(character is not null, name).ConfigureAwait(false);
            if (character is not null)
            {
                await SendCharacterListAsync(player).ConfigureAwait(false);
            }
        };
        handlers[(CharacterSelectRequestRef.Code, CharacterSelectRequestRef.SubCode)] = async (player, packet) =>
        {
            if (packet.Length < CharacterSelectRequestRef.Length || !await ToCharacterSelectionAsync(player).ConfigureAwait(false))
            {
                return;
            }

            var name = ((CharacterSelectRequestRef)packet.Span).Name;
            // Position and inventory are sent only when SelectCharacterAction reports success; a
            // refused name leaves the client without any answer from this handler.
            if (await new SelectCharacterAction().SelectCharacterAsync(player, name).ConfigureAwait(false))
            {
                await SendPositionAsync(player).ConfigureAwait(false);
                await player.InvokeViewPlugInAsync<IUpdateInventoryListPlugIn>(static p => p.UpdateInventoryListAsync()).ConfigureAwait(false);
            }
        };
    }

    private static (string Name, byte ClassNumber) ReadCreateRequest(Span<byte> packet)
    {
        CharacterCreateRequestRef request = packet;
        return (request.Name, request.CharacterClass);
    }

    /// <summary>
    /// The || short-circuits, so no transition is tried when the player is already in character
    /// selection; any state other than Authenticated or CharacterSelection yields false.
    /// </summary>
    private static async ValueTask<bool> ToCharacterSelectionAsync(RemotePlayer player)
        => player.PlayerState.CurrentState == PlayerState.CharacterSelection
           || (player.PlayerState.CurrentState == PlayerState.Authenticated
               && await player.PlayerState.TryAdvanceToAsync(PlayerState.CharacterSelection).ConfigureAwait(false));

    private static ValueTask SendCharacterListAsync(RemotePlayer player)
    {
        // Characters are sorted by CharacterSlot, so slots 1 and 0 come out as slot 0 then slot 1;
        // a missing class or map gives null, and a character without a Level attribute shows level
        // 0.
        var characters = player.Account!.Characters.OrderBy(c => c.CharacterSlot).Select(c => new
        {
            name = c.Name,
            @class = c.CharacterClass?.Number,
            level = c.Attributes.FirstOrDefault(a => Stats.Level.Equals(a.Definition))?.Value ?? 0,
            map = c.CurrentMap?.Number,
        });
        // The anonymous type's @class property serializes under the name "class", next to "name",
        // "level" and "map".
        return player.Connection.SendCharacterListAsync(JsonSerializer.Serialize(characters));
    }
}
