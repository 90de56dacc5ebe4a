/*
 * Bans a named character's account from chat for a given number of minutes on a game master's
 * command. The character name, the persistence context provider, the configuration and the
 * duration go to ChatMute.MuteAsync. A null result is reported to the issuing player as an unknown
 * character; any other result is reported as a successful ban.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.Chat;
using RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

/// <summary>
/// A chat command of a game master which bans the chat of a character's account for some minutes,
/// e.g. "/chatbanchar name 30".
/// </summary>
[Guid("3F0B7C9E-5A21-4D8E-B6C4-2E7A9D1F0C53")]
[PlugIn]
[Display(Name = "Chat Ban Character Command", Description = "Bans the chat of a character's account for some minutes, e.g. \"/chatbanchar name 30\".")]
[ChatCommandHelp(Command, typeof(ChatBanCharChatCommandArgs), CharacterStatus.GameMaster)]
public class ChatBanCharChatCommandPlugIn : ChatCommandPlugInBase<ChatBanCharChatCommandArgs>
{
    private const string Command = "/chatbanchar";

    /// <inheritdoc />
    public override string Key => Command;

    /// <inheritdoc />
    public override CharacterStatus MinCharacterStatusRequirement => CharacterStatus.GameMaster;

    /// <inheritdoc />
    protected override async ValueTask DoHandleCommandAsync(Player player, ChatBanCharChatCommandArgs arguments)
    {
        // DurationMinutes has already passed the argument range check of 1 to int.MaxValue, so the
        // span is always positive; for example, "30" becomes 30 minutes.
        var until = await ChatMute.MuteAsync(
            player.GameContext.PersistenceContextProvider,
            player.GameContext.Configuration,
            arguments.CharacterName,
            TimeSpan.FromMinutes(arguments.DurationMinutes)).ConfigureAwait(false);
        if (until is null)
        {
            await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.CharacterNotFound), arguments.CharacterName).ConfigureAwait(false);
            return;
        }

        // The reply repeats the minutes that were asked for, not the returned time.
        await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.AccountChatBannedResult), arguments.CharacterName, arguments.DurationMinutes).ConfigureAwait(false);
    }
}
