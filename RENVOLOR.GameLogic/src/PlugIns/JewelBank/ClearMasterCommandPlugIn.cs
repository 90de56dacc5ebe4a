/*
 * Handles the /clearmaster chat command by finding the jewel bank for the player's game context
 * and handing the refund to it. If no bank is available, it tells the player the feature is
 * disabled and stops. The message is in Vietnamese when the player's culture language is vi and in
 * English otherwise.
 */
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace RENVOLOR.GameLogic.PlugIns.JewelBank;

/// <summary>
/// No-arg chat command: <c>/clearmaster</c> — refunds the character's spent master skill points
/// through the jewel bank.
/// </summary>
[PlugIn]
[Display(Name = "RENVOLOR Clear Master Command", Description = "Lets players run /clearmaster to refund spent master skill points.")]
[Guid("517F47DA-8C31-428C-9F60-44A39B7E32C4")]
[ChatCommandHelp("/clearmaster", typeof(ClearMasterArguments), CharacterStatus.Normal)]
public sealed class ClearMasterCommandPlugIn : ChatCommandPlugInBase<ClearMasterArguments>
{
    /// <summary>
    /// The same text serves as the plug-in Key and as the command named in the ChatCommandHelp
    /// attribute.
    /// </summary>
    private const string Command = "/clearmaster";

    /// <inheritdoc />
    public override string Key => Command;

    /// <inheritdoc />
    public override CharacterStatus MinCharacterStatusRequirement => CharacterStatus.Normal;

    /// <inheritdoc />
    protected override async ValueTask DoHandleCommandAsync(Player player, ClearMasterArguments arguments)
    {
        var bank = JewelBankPlugIn.Get(player.GameContext);
        if (bank is null)
        {
            // Only the two-letter ISO code is compared, ignoring case, so any Vietnamese culture
            // such as vi-VN gets the Vietnamese text.
            var isVi = string.Equals(player.Culture.TwoLetterISOLanguageName, "vi", StringComparison.OrdinalIgnoreCase);
            await player.InvokeViewPlugInAsync<IShowMessagePlugIn>(
                    p => p.ShowMessageAsync(isVi ? "Ngân hàng ngọc / tẩy master đang tắt." : "Jewel Bank / Clear Master is disabled.", MessageType.BlueNormal))
                .ConfigureAwait(false);
            return;
        }

        // fromPanel is false to mark a chat-command origin for the bank's clear-master
        // handling.
        await bank.ClearMasterSkillsAsync(player, fromPanel: false).ConfigureAwait(false);
    }
}
