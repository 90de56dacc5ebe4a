/*
 * Handles a chat command that switches reset delegation for the calling player. The text after the
 * first token is mapped to on, off or undecided and passed to the reset options plug-in; if that
 * plug-in isn't active, a notice is shown instead. The Vietnamese alias class reuses the same
 * handler under another key.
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
/// /autoreset — toggles reset delegation.
/// </summary>
[Guid("E2A47C91-3D58-4B60-A7F4-91C3D2E85B06")]
[PlugIn]
[Display(
    Name = nameof(Properties.PlugInResources.DelegatedResetChatCommandPlugIn_Name),
    Description = nameof(Properties.PlugInResources.DelegatedResetChatCommandPlugIn_Description),
    ResourceType = typeof(Properties.PlugInResources))]
[ChatCommandHelp("/autoreset")]
public class DelegatedResetChatCommandPlugIn : IChatCommandPlugIn
{
    private const string Command = "/autoreset";

    public virtual string Key => Command;

    public CharacterStatus MinCharacterStatusRequirement => CharacterStatus.Commoner;

    /// <summary>
    /// Trims and lower-cases first, so " On " yields true. Any word outside the two lists,
    /// including an empty argument, yields null.
    /// </summary>
    public static bool? ParseSwitch(string argument) => argument.Trim().ToLowerInvariant() switch
    {
        "on" or "bat" or "bật" or "1" => true,
        "tat" or "off" or "tắt" or "0" => false,
        _ => null
    };

    public async ValueTask HandleCommandAsync(Player player, string command)
    {
        // When no options plug-in is found, the player gets the notice in Vietnamese if their
        // culture's two-letter language is "vi", otherwise in English.
        if (ResetOptionsPlugIn.Get(player.GameContext) is not { } options)
        {
            await player.ShowBlueMessageAsync(player.Culture.TwoLetterISOLanguageName == "vi"
                ? "Máy chủ này chưa bật ủy thác reset."
                : "Delegated resets aren't on for this server.").ConfigureAwait(false);
            return;
        }

        var parts = command.Split(' ', 2);
        // The prefix length comes from the first token rather than from the key, so the alias
        // parses the same way. "/autoreset off" gives " off", and a bare command gives an empty
        // string.
        var argument = command.Length > parts[0].Length ? command[parts[0].Length..] : string.Empty;
        await options.SetDelegatedAsync(player, ParseSwitch(argument)).ConfigureAwait(false);
    }
}

/// <summary>
/// /uythac — Vietnamese alias.
/// </summary>
[Guid("7C1F5A38-9E24-4D7B-B6A0-58E2F4C19D73")]
[PlugIn]
[Display(
    Name = nameof(Properties.PlugInResources.DelegatedResetViChatCommandPlugIn_Name),
    Description = nameof(Properties.PlugInResources.DelegatedResetChatCommandPlugIn_Description),
    ResourceType = typeof(Properties.PlugInResources))]
[ChatCommandHelp("/uythac")]
public class DelegatedResetViChatCommandPlugIn : DelegatedResetChatCommandPlugIn
{
    public override string Key => "/uythac";
}
