/*
 * Lets a game master disconnect another player by character name. The base class parses the name;
 * the name is then looked up among the players of the sender's game context. If that player is
 * found, the target sees a notice first and is then disconnected, and the sender gets a
 * confirmation.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

/// <summary>
/// A chat command of a game master which disconnects a player, e.g. "/disconnect name".
/// </summary>
[Guid("6A1E4C2B-8D3F-4B5A-9C7E-1F2A3B4C5D6E")]
[PlugIn]
[Display(Name = "Disconnect Command", Description = "Disconnects a player, e.g. \"/disconnect name\".")]
[ChatCommandHelp(Command, typeof(DisconnectChatCommandArgs), CharacterStatus.GameMaster)]
public class DisconnectChatCommandPlugIn : ChatCommandPlugInBase<DisconnectChatCommandArgs>
{
    private const string Command = "/disconnect";

    /// <inheritdoc />
    public override string Key => Command;

    /// <inheritdoc />
    public override CharacterStatus MinCharacterStatusRequirement => CharacterStatus.GameMaster;

    /// <inheritdoc />
    protected override async ValueTask DoHandleCommandAsync(Player player, DisconnectChatCommandArgs arguments)
    {
        // Only players in this game context are found by character name; an unknown name ends the
        // command with a not-found message to the sender.
        if (player.GameContext.GetPlayerByCharacterName(arguments.CharacterName) is not { } target)
        {
            await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.CharacterNotFound), arguments.CharacterName).ConfigureAwait(false);
            return;
        }

        await target.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.DisconnectedByGameMaster)).ConfigureAwait(false);
        // The target's notice is awaited before this call, so it is sent ahead of the disconnect.
        await target.DisconnectAsync().ConfigureAwait(false);
        // The confirmation repeats the name as the sender typed it, not the target's own name.
        await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.CommandResultPlayerDisconnected), arguments.CharacterName).ConfigureAwait(false);
    }
}
