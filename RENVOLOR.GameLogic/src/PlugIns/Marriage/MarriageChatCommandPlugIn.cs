/*
 * Turns the /marry chat command into calls on the marriage plug-in of the player's game context.
 * The first argument is trimmed and compared, ignoring case, against five keywords; any other text
 * is taken as the name to propose to, and an empty argument asks for the current state. When no
 * plug-in instance is found, the player only gets a notice and nothing else runs.
 */
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace RENVOLOR.GameLogic.PlugIns.Marriage;

/// <summary>
/// Chat frontend for the Marriage plug-in:
/// <c>/marry &lt;name&gt;</c> proposes, <c>/marry accept|decline</c> answers a proposal,
/// <c>/marry divorce</c> divorces, <c>/marry warp</c> teleports to the spouse,
/// <c>/marry title &lt;text&gt;</c> sets the couple title, and a bare <c>/marry</c> reports the current state.
/// </summary>
[PlugIn]
[Display(Name = "Marriage chat command (/marry)", Description = "Propose, accept, decline, warp to spouse, change couple title, or divorce via /marry.")]
[Guid("8D5A4C1F-9B02-4E63-8F25-19C4A7E2D608")]
[ChatCommandHelp("/marry", typeof(MarriageChatCommandArgs), CharacterStatus.Enabled)]
public sealed class MarriageChatCommandPlugIn : ChatCommandPlugInBase<MarriageChatCommandArgs>
{
    private const string Command = "/marry";
    public override string Key => Command;
    public override CharacterStatus MinCharacterStatusRequirement => CharacterStatus.Enabled;

    protected override async ValueTask DoHandleCommandAsync(Player player, MarriageChatCommandArgs arguments)
    {
        // Null here means no marriage plug-in is found for this game context, so every subcommand
        // is refused the same way.
        MarriagePlugIn? marriage = MarriagePlugIn.Get(player.GameContext);
        if (marriage is null)
        {
            // The notice follows the player's culture: the two-letter code vi gets the Vietnamese
            // text and every other culture gets the English one.
            string off = player.Culture.TwoLetterISOLanguageName == "vi" ? "Tính năng Kết hôn hiện đang tắt."
              : "Marriage is currently turned off.";
            await player.InvokeViewPlugInAsync<IShowMessagePlugIn>(p => p.ShowMessageAsync(off, MessageType.BlueNormal)).ConfigureAwait(false);
            return;
        }

        // A null or whitespace-only Target becomes empty after trimming, so both fall into the
        // state report.
        string target = arguments.Target?.Trim() ?? string.Empty;
        if (string.IsNullOrEmpty(target))
        {
            await marriage.SendStateAsync(player, requested: true).ConfigureAwait(false);
            return;
        }

        // Keywords are tested before the proposal fallback, so a target equal to accept, decline,
        // divorce, warp or title in any letter case is always handled as that subcommand.
        if (string.Equals(target, "accept", StringComparison.OrdinalIgnoreCase))
        {
            await marriage.AcceptAsync(player).ConfigureAwait(false);
            return;
        }

        if (string.Equals(target, "decline", StringComparison.OrdinalIgnoreCase))
        {
            await marriage.DeclineAsync(player).ConfigureAwait(false);
            return;
        }

        if (string.Equals(target, "divorce", StringComparison.OrdinalIgnoreCase))
        {
            await marriage.DivorceAsync(player).ConfigureAwait(false);
            return;
        }

        if (string.Equals(target, "warp", StringComparison.OrdinalIgnoreCase))
        {
            await marriage.TeleportToSpouseAsync(player).ConfigureAwait(false);
            return;
        }

        if (string.Equals(target, "title", StringComparison.OrdinalIgnoreCase))
        {
            // Only the title keyword reads Value; a missing value is passed on as an empty string.
            await marriage.SetTitleAsync(player, arguments.Value ?? string.Empty).ConfigureAwait(false);
            return;
        }

        await marriage.ProposeAsync(player, target).ConfigureAwait(false);
    }
}
