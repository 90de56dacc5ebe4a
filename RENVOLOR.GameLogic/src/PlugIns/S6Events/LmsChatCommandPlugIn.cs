/*
 * Handles the /lms chat command by passing the player to the Last Man Standing handler of the S6
 * events plug-in for the player's game context. Any text after the command is ignored. When no S6
 * plug-in is present, the player only receives a disabled notice, in Vietnamese or English
 * depending on culture.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.S6Events;

[Guid("2D1B8F33-5A6C-4C12-901F-6B7D8E9A0123")]
[PlugIn]
[ChatCommandHelp("/lms")]
[Display(
    Name = "LMS Chat Command (/lms)",
    Description = "Joins or checks the Last Man Standing arena event.")]
public sealed class LmsChatCommandPlugIn : IChatCommandPlugIn
{
    private const string Command = "/lms";

    public string Key => Command;

    public CharacterStatus MinCharacterStatusRequirement => CharacterStatus.Normal;

    public async ValueTask HandleCommandAsync(Player player, string command)
    {
        var s6 = S6EventsPlugIn.Get(player.GameContext);
        // A null result means the S6 events plug-in is not available for this context, so nothing
        // is forwarded.
        if (s6 is null)
        {
            var vi = string.Equals(player.Culture.TwoLetterISOLanguageName, "vi", StringComparison.OrdinalIgnoreCase);
            await player.ShowBlueMessageAsync(vi
                ? "Sự kiện LMS chưa được bật trên máy chủ."
                : "Last Man Standing is disabled on this server.").ConfigureAwait(false);
            return;
        }

        await s6.HandleLmsCommandAsync(player).ConfigureAwait(false);
    }
}
