/*
 * Handles the "/code" chat command by cutting the command prefix off the typed text and passing
 * the rest to the gift-code plug-in's redeem method. The raw-text entry point and the
 * parsed-arguments override both go through one private handler. That handler first checks that
 * the gift-code plug-in exists for the game context and that a code was given, and otherwise shows
 * the player a blue message in Vietnamese or English.
 */
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments;
using RENVOLOR.GameLogic.PlugIns.GiftCodes;
using RENVOLOR.PlugIns;
using Microsoft.Extensions.Logging;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands
{
    /// <summary>
    /// Redeems a gift code, e.g. "/code FREE100".
    /// </summary>
    [Guid("A3D84E26-71B9-4F0C-9E52-C68B1D07F3A4")]
    [PlugIn]
    [Display(
        Name = nameof(Properties.PlugInResources.GiftCodeChatCommandPlugIn_Name),
        Description = nameof(Properties.PlugInResources.GiftCodeChatCommandPlugIn_Description),
        ResourceType = typeof(Properties.PlugInResources))]
    [ChatCommandHelp(Command, typeof(GiftCodeChatCommandArgs), CharacterStatus.Normal)]
    public class GiftCodeChatCommandPlugIn : ChatCommandPlugInBase<GiftCodeChatCommandArgs>
    {
        private const string Command = "/code";

        /// <inheritdoc/>
        public override string Key => Command;

        /// <inheritdoc/>
        public override CharacterStatus MinCharacterStatusRequirement => CharacterStatus.Normal;

        /// <inheritdoc/>
        public override async ValueTask HandleCommandAsync(Player player, string command)
        {
            try
            {
                // Text after the prefix is trimmed: "/code FREE100" (13 characters, prefix 5)
                // gives "FREE100", while a bare "/code" gives an empty string.
                var argsText = command.Length > Command.Length
                    ? command.Substring(Command.Length).Trim()
                    : string.Empty;

                await HandleAsync(player, argsText).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Any exception from parsing or redeeming is logged against the player here and
                // not passed on.
                player.Logger.LogError(ex, "Unexpected error handling the chat command '{Command}'.", Command);
            }
        }

        /// <inheritdoc/>
        protected override ValueTask DoHandleCommandAsync(Player player, GiftCodeChatCommandArgs arguments)
            => HandleAsync(player, arguments.Code ?? string.Empty);

        private async ValueTask HandleAsync(Player player, string text)
        {
            // Vietnamese is used only when the culture's two-letter ISO name is "vi"; every other
            // culture gets English.
            var vi = player.Culture.TwoLetterISOLanguageName == "vi";
            var plugIn = GiftCodesPlugIn.Get(player.GameContext);
            if (plugIn is null)
            {
                await player.ShowBlueMessageAsync(vi
                    ? "Máy chủ này chưa bật gift code."
                    : "Gift codes aren't on for this server.").ConfigureAwait(false);
                return;
            }

            // Whitespace-only input counts as no code, so the usage hint is shown.
            if (string.IsNullOrWhiteSpace(text))
            {
                await player.ShowBlueMessageAsync(vi
                    ? "Cách dùng: /code MÃ"
                    : "Usage: /code CODE").ConfigureAwait(false);
                return;
            }

            // The code text goes to the plug-in as the player typed it, apart from the trimming.
            await plugIn.RedeemAsync(player, text, false, null).ConfigureAwait(false);
        }
    }
}
