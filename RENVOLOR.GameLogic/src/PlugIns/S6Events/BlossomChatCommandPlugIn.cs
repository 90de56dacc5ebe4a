/*
 * Handles the /blossom chat command by forwarding a Golden Cherry Blossom exchange request, with
 * an optional numeric amount, to the S6 events plug-in of the player's game context. When that
 * plug-in is absent, the player only gets a notice that the feature is disabled.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.S6Events;

[Guid("3E2C9A44-6B7D-4D23-912A-7C8E9F0B1234")]
[PlugIn]
[ChatCommandHelp("/blossom")]
[Display(
    Name = "Cherry Blossom Command (/blossom)",
    Description = "Exchanges Golden Cherry Blossom Branches for rewards.")]
public sealed class BlossomChatCommandPlugIn : IChatCommandPlugIn
{
    private const string Command = "/blossom";

    public string Key => Command;

    public CharacterStatus MinCharacterStatusRequirement => CharacterStatus.Normal;

    public async ValueTask HandleCommandAsync(Player player, string command)
    {
        var s6 = S6EventsPlugIn.Get(player.GameContext);
        if (s6 is null)
        {
            // The Vietnamese notice is used when the culture's language code is "vi" in any letter
            // case; every other culture gets English.
            var vi = string.Equals(player.Culture.TwoLetterISOLanguageName, "vi", StringComparison.OrdinalIgnoreCase);
            await player.ShowBlueMessageAsync(vi
                ? "Tính năng đổi Hoa Đào chưa được bật."
                : "Cherry Blossom exchange is disabled on this server.").ConfigureAwait(false);
            return;
        }

        var arg = command.Length > Command.Length ? command[Command.Length..].Trim() : string.Empty;
        // The text after the command is trimmed and parsed, so "/blossom 5" gives 5, while
        // "/blossom" or "/blossom abc" leaves requested at 0.
        _ = int.TryParse(arg, out var requested);
        await s6.HandleExchangeCommandAsync(player, isCherryBlossom: true, requested).ConfigureAwait(false);
    }
}
