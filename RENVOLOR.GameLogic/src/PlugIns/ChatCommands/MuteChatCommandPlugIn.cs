/*
 * Registers "/mute" as a game-master chat command; the parsing and the muting itself come from
 * ChatBanCharChatCommandPlugIn, and the help entry takes its argument layout from
 * ChatBanCharChatCommandArgs.
 */
using System.ComponentModel.DataAnnotations;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments;
using RENVOLOR.PlugIns;
using System.Runtime.InteropServices;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

[Guid("A4E61D22-8C24-4B9E-8F9B-48DF1539A201")]
[PlugIn]
[Display(Name = "Mute Player Command", Description = "Mutes a target player's chat for the specified minutes.")]
[ChatCommandHelp("/mute", typeof(ChatBanCharChatCommandArgs), CharacterStatus.GameMaster)]
public sealed class MuteChatCommandPlugIn : ChatBanCharChatCommandPlugIn
{
    private const string Command = "/mute";

    public override string Key => Command;
}
