/*
 * Registers /xmas for common users and passes each call to the S6 Events plugin of the player's
 * game context. When no plugin is returned, the player gets a blue message instead, in Vietnamese
 * if the culture's language is "vi" and in English otherwise.
 */
using System.Threading.Tasks;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.S6Events;

/// <summary>
/// Chat command for the Christmas NPCs. Tells the player when the S6 Events
/// plugin is not active.
/// </summary>
[PlugIn]
[System.Runtime.InteropServices.Guid("8B2E0A55-4D63-4192-9F73-0B4C5D6E7F44")]
[System.ComponentModel.DataAnnotations.Display(
    Name = "XMas Chat Command (/xmas)",
    Description = "Claims Santa Village Christmas blessings or Snowman seasonal gifts.")]
[ChatCommandHelp("/xmas", CharacterStatus.CommonUser)]
public sealed class XMasChatCommandPlugIn : IChatCommandPlugIn
{
    private const string Command = "/xmas";

    public string Key => Command;

    public CharacterStatus MinCharacterStatusRequirement => CharacterStatus.CommonUser;

    public async ValueTask HandleCommandAsync(Player player, string command)
    {
        var plugin = S6EventsPlugIn.Get(player.GameContext);
        // With no plugin instance, the command shows only the notice and returns.
        if (plugin is null)
        {
            // Compares only the two-letter language code, ignoring case, so every Vietnamese
            // culture variant matches.
            var vi = string.Equals(player.Culture.TwoLetterISOLanguageName, "vi", System.StringComparison.OrdinalIgnoreCase);
            await player.ShowBlueMessageAsync(vi
                ? "Sự kiện Giáng Sinh chưa được bật."
                : "XMas Attack is disabled on this server.").ConfigureAwait(false);
            return;
        }

        // Only the player is passed on; the command text is not used.
        await plugin.HandleXMasCommandAsync(player).ConfigureAwait(false);
    }
}
