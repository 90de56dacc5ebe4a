/*
 * Handles /requests by taking the text after the command name, trimming it, and passing it to the
 * QoL plug-in found for the player's game context. When no plug-in is found, it shows a disabled
 * notice instead.
 */
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;

namespace RENVOLOR.GameLogic.PlugIns.Qol;

/// <summary>Chat command <c>/requests</c> to auto-refuse incoming trade, party, and duel requests.</summary>
[ChatCommandHelp("/requests")]
[PlugInAttribute]
[Guid("7D1A2B3C-4E5F-4A6B-8C7D-9E0F1A2B3C4D")]
[Display(Name = "Requests Toggle Command (/requests)", Description = "Toggles auto-refusal for incoming trade, party, and duel invites.")]
public sealed class RequestsChatCommandPlugIn : IChatCommandPlugIn
{
    private const string Command = "/requests";

    public string Key => Command;

    public CharacterStatus MinCharacterStatusRequirement => CharacterStatus.NormalCharacter;

    public async ValueTask HandleCommandAsync(Player player, string command)
    {
        var plugin = QolPlugIn.Get(player.GameContext);
        if (plugin is null)
        {
            // Vietnamese text is used only for culture code "vi" (case-insensitive). Every other
            // culture gets English.
            var isVi = string.Equals(player.Culture.TwoLetterISOLanguageName, "vi", StringComparison.OrdinalIgnoreCase);
            await player.ShowBlueMessageAsync(isVi ? "Tính năng QoL chưa được bật." : "QoL commands are disabled on this server.").ConfigureAwait(false);
            return;
        }

        // "/requests on" becomes " on" after Substring and "on" after Trim. A bare "/requests"
        // yields an empty string. The command's length is always cut from the start, whatever the
        // text begins with.
        var arg = command.Length > Command.Length ? command.Substring(Command.Length).Trim() : string.Empty;
        await plugin.HandleRequestsCommandAsync(player, arg).ConfigureAwait(false);
    }
}
