/*
 * Routes the /rummy chat command to the S6 events plug-in found for the player's game context.
 * When none is found, it tells the player in Vietnamese or English that the minigame is
 * unavailable.
 */
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.PlugIns;
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace RENVOLOR.GameLogic.PlugIns.S6Events;

/// <summary>
/// Chat-command plug-in handling Mu Rummy combos (/rummy combine, /rummy start, /rummy status, /rummy match i j k, /rummy finish).
/// </summary>
[System.Runtime.InteropServices.Guid("7A1D9F44-3C52-4F81-8E62-9A3B4C5D6E33")]
[PlugIn]
[Display(Name = "Mu Rummy Chat Command (/rummy)", Description = "Plays Mu Rummy mini-game (/rummy combine|start|status|match i j k|finish).")]
[ChatCommandHelp("/rummy", CharacterStatus.CommonUser)]
public sealed class RummyChatCommandPlugIn : IChatCommandPlugIn
{
    private const string Command = "/rummy";
    public string Key => Command;
    public CharacterStatus MinCharacterStatusRequirement => CharacterStatus.CommonUser;

    public async ValueTask HandleCommandAsync(Player player, string command)
    {
        // The lookup is per game context. A null result refuses the command below.
        var plugin = S6EventsPlugIn.Get(player.GameContext);
        if (plugin is null)
        {
            // Only a culture whose two-letter code is "vi" gets the Vietnamese text. Every other
            // culture gets English.
            bool isVi = string.Equals(player.Culture.TwoLetterISOLanguageName, "vi", StringComparison.OrdinalIgnoreCase);
            await player.ShowBlueMessageAsync(isVi ? "Sự kiện Mu Rummy chưa được bật." : "Mu Rummy is disabled on this server.").ConfigureAwait(false);
            return;
        }

        // The full command text is passed on unchanged, and this class leaves all subcommand
        // handling to the plug-in.
        await plugin.HandleRummyCommandAsync(player, command).ConfigureAwait(false);
    }
}
