/*
 * Handles the "/luckycoin" chat command. It looks up the S6 events plugin for the player's game
 * context, shows a localized disabled message when there is none, and otherwise reads an optional
 * amount and passes it to the shared exchange handler.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.S6Events;

[Guid("4F3D0B55-7C8E-4E34-923B-8D9F0A1C2345")]
[PlugIn]
[ChatCommandHelp("/luckycoin")]
[Display(
    Name = "Lucky Coin Command (/luckycoin)",
    Description = "Exchanges stacked Lucky Coins for weighted rewards.")]
public sealed class LuckyCoinChatCommandPlugIn : IChatCommandPlugIn
{
    private const string Command = "/luckycoin";

    public string Key => Command;

    public CharacterStatus MinCharacterStatusRequirement => CharacterStatus.Normal;

    public async ValueTask HandleCommandAsync(Player player, string command)
    {
        var s6 = S6EventsPlugIn.Get(player.GameContext);
        // A null result means the exchange is off, so the player gets only the message.
        if (s6 is null)
        {
            // A culture whose language is "vi" gets Vietnamese text, and any other gets English.
            var vi = string.Equals(player.Culture.TwoLetterISOLanguageName, "vi", StringComparison.OrdinalIgnoreCase);
            await player.ShowBlueMessageAsync(vi
                ? "Tính năng đổi Xu May Mắn chưa được bật."
                : "Lucky Coin exchange is disabled on this server.").ConfigureAwait(false);
            return;
        }

        // This is the trimmed text after "/luckycoin", so "/luckycoin 12" gives "12" and a bare
        // "/luckycoin" gives an empty string.
        var arg = command.Length > Command.Length ? command[Command.Length..].Trim() : string.Empty;
        // A missing or unparsable amount leaves requested at 0, which is still passed on.
        _ = int.TryParse(arg, out var requested);

        // isBlossom: false selects the Lucky Coin side of the shared exchange handler.
        await s6.HandleExchangeCommandAsync(player, isCherryBlossom: false, requested).ConfigureAwait(false);
    }
}
