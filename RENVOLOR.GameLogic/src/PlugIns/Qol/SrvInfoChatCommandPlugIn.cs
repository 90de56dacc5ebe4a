/*
 * Handles /srvinfo by passing the player to the QoL plug-in found for their game context. When no
 * plug-in is found, it shows a localized disabled notice instead.
 */
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;

namespace RENVOLOR.GameLogic.PlugIns.Qol;

/// <summary>Chat command <c>/srvinfo</c> for server configurations and rates.</summary>
[ChatCommandHelp("/srvinfo")]
[PlugInAttribute]
[Guid("8E2B3C4D-5F6A-4B7C-9D8E-0F1A2B3C4D5E")]
[Display(Name = "Server Info Command (/srvinfo)", Description = "Shows live server XP/drop/Zen rates, caps, and account coins.")]
public sealed class SrvInfoChatCommandPlugIn : IChatCommandPlugIn
{
    private const string Command = "/srvinfo";

    public string Key => Command;

    public CharacterStatus MinCharacterStatusRequirement => CharacterStatus.NormalCharacter;

    public async ValueTask HandleCommandAsync(Player player, string command)
    {
        // A null result ends the command after the notice. Any argument typed after /srvinfo is
        // never read.
        var plugin = QolPlugIn.Get(player.GameContext);
        if (plugin is null)
        {
            // The message is Vietnamese only for culture code "vi", compared case-insensitively.
            // Every other culture gets English.
            var isVi = string.Equals(player.Culture.TwoLetterISOLanguageName, "vi", StringComparison.OrdinalIgnoreCase);
            await player.ShowBlueMessageAsync(isVi ? "Lệnh /srvinfo chưa được bật." : "Server info command is disabled on this server.").ConfigureAwait(false);
            return;
        }

        await plugin.HandleServerInfoCommandAsync(player).ConfigureAwait(false);
    }
}
