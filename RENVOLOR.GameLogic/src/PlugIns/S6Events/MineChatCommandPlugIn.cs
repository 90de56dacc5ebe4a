/*
 * Handles the /mine chat command by forwarding the player and the whole unparsed command text to
 * the mining handler of the S6 events plug-in for the player's game context. That handler parses
 * the arguments, not this class. When no S6 plug-in is present, the player only gets a disabled
 * notice chosen by culture language.
 */
using System.Runtime.InteropServices;
using System.ComponentModel.DataAnnotations;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.S6Events;

[Guid("6C8E3A29-9B41-4E22-A315-7D2E4F5A9C22")]
[PlugIn]
[ChatCommandHelp("/mine")]
[Display(
    Name = "Mining System Chat Command (/mine)",
    Description = "Mines crystal twinkles with Pandora Pick (/mine [small|medium|large] [stage] or /mine repair).")]
public sealed class MineChatCommandPlugIn : IChatCommandPlugIn
{
    private const string Command = "/mine";

    public string Key => Command;

    public CharacterStatus MinCharacterStatusRequirement => CharacterStatus.Normal;

    public async ValueTask HandleCommandAsync(Player player, string command)
    {
        var s6 = S6EventsPlugIn.Get(player.GameContext);
        if (s6 is null)
        {
            var vi = string.Equals(player.Culture.TwoLetterISOLanguageName, "vi", StringComparison.OrdinalIgnoreCase);
            await player.ShowBlueMessageAsync(vi
                ? "Hệ thống Đào Khoáng chưa được bật."
                : "Mining System is disabled on this server.").ConfigureAwait(false);
            return;
        }

        // The text still includes the "/mine" prefix, unlike /blossom, which strips the prefix and
        // parses the number itself.
        await s6.HandleMineCommandAsync(player, command).ConfigureAwait(false);
    }
}
