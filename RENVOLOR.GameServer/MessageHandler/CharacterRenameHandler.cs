namespace RENVOLOR.GameServer;

using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlayerActions;
using RENVOLOR.Network.Packets.ClientToServer;
using RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// The rename of a character in the character selection (001's C1 F3 16): a character of the account gets the new
/// name under the name rules of a new character (<see cref="CreateCharacterAction.IsNameAllowedAsync"/>). The answer
/// is 001's rename result (0 renamed, 1 refused), after a rename followed by the character list.
/// </summary>
public sealed partial class PacketHandler
{
    /// <summary>The result of the rename result packet for a renamed character.</summary>
    private const byte CharacterRenamed = 0;

    /// <summary>The result of the rename result packet for a refused rename.</summary>
    private const byte CharacterRenameRefused = 1;

    private void AddCharacterRenameHandler(Dictionary<(byte Code, byte SubCode), Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
    {
        handlers[(CharacterRenameRequest.Code, CharacterRenameRequest.SubCode)] = async (player, packet) =>
        {
            if (packet.Length < CharacterRenameRequest.Length || !await ToCharacterSelectionAsync(player).ConfigureAwait(false))
            {
                return;
            }

            CharacterRenameRequest request = packet;
            var (oldName, newName) = (request.OldName, request.NewName);
            var renamed = player.Account!.Characters.FirstOrDefault(c => c.Name == oldName) is { } character
                          && await CreateCharacterAction.IsNameAllowedAsync(player, newName).ConfigureAwait(false)
                          && await RenameAsync(player, character, newName).ConfigureAwait(false);
            await player.Connection.SendCharacterRenameResultAsync(oldName, newName, renamed ? CharacterRenamed : CharacterRenameRefused).ConfigureAwait(false);
            if (renamed)
            {
                await SendCharacterListAsync(player).ConfigureAwait(false);
            }
        };
    }

    /// <summary>Gives the character its new name and saves it; a failed save takes the old name back.</summary>
    private static async ValueTask<bool> RenameAsync(RemotePlayer player, Character character, string newName)
    {
        var oldName = character.Name;
        character.Name = newName;
        if (await player.SaveProgressAsync().ConfigureAwait(false))
        {
            return true;
        }

        character.Name = oldName;
        return false;
    }
}
