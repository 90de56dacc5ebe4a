/*
 * Forwards the /qolmine chat command to the QoL plug-in instance that QolPlugIn.Get finds for the
 * player's game context. When none is found, the player gets a notice in Vietnamese or English
 * instead.
 */
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;

namespace RENVOLOR.GameLogic.PlugIns.Qol;

/// <summary>Chat command <c>/qolmine</c> to mine Zen or Jewels at the current map.</summary>
[ChatCommandHelp("/qolmine")]
[PlugInAttribute]
[Guid("9F3C4D5E-6A7B-4C8D-0E9F-1A2B3C4D5E6F")]
[Display(Name = "Mining Command (/qolmine)", Description = "Excavates Zen or jewels cleanly with cooldown and optional pick requirement.")]
public sealed class MineChatCommandPlugIn : IChatCommandPlugIn
{
    private const string Command = "/qolmine";

    public string Key => Command;

    public CharacterStatus MinCharacterStatusRequirement => CharacterStatus.NormalCharacter;

    public async ValueTask HandleCommandAsync(Player player, string command)
    {
        // A null result ends the command after the notice below, so nothing else runs.
        var plugin = QolPlugIn.Get(player.GameContext);
        if (plugin is null)
        {
            // Vietnamese is picked only when the culture's two-letter code equals "vi", compared
            // case-insensitively. Every other culture gets English.
            var isVi = string.Equals(player.Culture.TwoLetterISOLanguageName, "vi", StringComparison.OrdinalIgnoreCase);
            await player.ShowBlueMessageAsync(isVi ? "Tính năng đào khoáng (/qolmine) chưa được bật." : "Mining (/qolmine) is disabled on this server.").ConfigureAwait(false);
            return;
        }

        // The command text is not passed on, so anything typed after /qolmine is ignored.
        await plugin.HandleMineCommandAsync(player).ConfigureAwait(false);
    }
}
