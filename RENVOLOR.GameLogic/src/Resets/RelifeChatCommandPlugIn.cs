/*
 * Handles the relife chat command through the reset options plug-in. An info argument calls its
 * info path, and anything else asks it to perform a relife. If the plug-in isn't active, a
 * localized notice is shown instead.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.GameLogic.PlugIns.ResetOptions;
using RENVOLOR.GameLogic.Seasons;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.Resets;

/// <summary>
/// /relife [info] — the relife counter.
/// </summary>
[Guid("5B8E2D14-C7A3-4F96-8D01-3A6E9C42F7B5")]
[PlugIn]
[Display(
    Name = nameof(Properties.PlugInResources.RelifeChatCommandPlugIn_Name),
    Description = nameof(Properties.PlugInResources.RelifeChatCommandPlugIn_Description),
    ResourceType = typeof(Properties.PlugInResources))]
[ChatCommandHelp("/relife")]
public class RelifeChatCommandPlugIn : IChatCommandPlugIn
{
    private const string Command = "/relife";

    public string Key => Command;

    public CharacterStatus MinCharacterStatusRequirement => CharacterStatus.Commoner;

    public async ValueTask HandleCommandAsync(Player player, string command)
    {
        if (ResetOptionsPlugIn.Get(player.GameContext) is not { } options)
        {
            await player.ShowBlueMessageAsync(player.Culture.TwoLetterISOLanguageName == "vi"
                ? "Máy chủ này chưa bật relife."
                : "Relifes aren't on for this server.").ConfigureAwait(false);
            return;
        }

        // The argument is cut at the key's length, then trimmed and lower-cased, so "/relife INFO"
        // becomes "info" and a bare "/relife" gives an empty string.
        var argument = command.Length > Command.Length
            ? command[Command.Length..].Trim().ToLowerInvariant()
            : string.Empty;
        // Only "info" or "?" selects the info call. An empty argument or any other text falls
        // through to the relife call.
        if (argument is "info" or "?")
            await options.InfoAsync(player).ConfigureAwait(false);
        else
            await options.RelifeAsync(player).ConfigureAwait(false);
    }
}
