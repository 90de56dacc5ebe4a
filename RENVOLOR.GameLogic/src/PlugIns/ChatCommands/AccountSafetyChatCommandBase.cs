/*
 * Base for the account-safety chat commands. It drops the command word, picks Vietnamese or
 * English text from the player's culture and looks up the server's account-safety plug-in, then
 * passes the remaining words to the subclass's HandleAsync. If the plug-in is missing, the player
 * only gets a notice.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.AccountSafety;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

public abstract class AccountSafetyChatCommandBase : ChatCommandPlugInBase<AccountSafetyChatCommandArgs>
{
    protected abstract ValueTask HandleAsync(Player player, AccountSafetyPlugIn safety, string[] words, bool vietnamese);

    public override CharacterStatus MinCharacterStatusRequirement => CharacterStatus.Normal;

    /// <summary>Parses a bag slot name: eN for wear slot N (e1..e12), or N for inventory slot N (1..64). Null if it isn't one.</summary>
    public static byte? SlotOf(string text)
    {
        var t = text?.Trim().ToLowerInvariant() ?? string.Empty;
        var wear = t.StartsWith('e');
        // NumberStyles.None rejects signs and spaces, so "e" alone or "-1" gives null; "E3"
        // becomes "e3" and maps to wear index 2.
        if (!int.TryParse(wear ? t[1..] : t, NumberStyles.None, CultureInfo.InvariantCulture, out var n))
            return null;
        if (wear)
            return n is >= 1 and <= 12 ? (byte)(n - 1) : null;
        // Bag slots are numbered after the wear slots, so "5" becomes EquippableSlotsCount + 4.
        return n is >= 1 and <= 64 ? (byte)(InventoryConstants.EquippableSlotsCount + n - 1) : null;
    }

    public override async ValueTask HandleCommandAsync(Player player, string command)
    {
        try
        {
            // Skip(1) drops the command word, so "/x on 1234" yields ["on", "1234"].
            var words = command.Split(' ', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries).Skip(1).ToArray();
            var vietnamese = player.Culture.TwoLetterISOLanguageName == "vi";
            var safety = AccountSafetyPlugIn.Get(player.GameContext);
            if (safety is null)
            {
                await player.ShowBlueMessageAsync(vietnamese ? "Máy chủ này chưa bật bảo vệ tài khoản." : "Account safety isn't on for this server.").ConfigureAwait(false);
                return;
            }

            await HandleAsync(player, safety, words, vietnamese).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // The error is logged and swallowed, so a failing subcommand never reaches the caller.
            player.Logger.LogError(ex, "Unexpected error handling the chat command '{Command}'.", Key);
        }
    }

    /// <summary>
    /// The parsed-arguments path does nothing here, because subclasses read the raw words through
    /// HandleAsync.
    /// </summary>
    protected override ValueTask DoHandleCommandAsync(Player player, AccountSafetyChatCommandArgs arguments)
        => ValueTask.CompletedTask;
}
