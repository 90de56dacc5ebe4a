/*
 * Handles the /tsquare chat command by delegating to
 * SeasonNineEventsPlugIn.ExecuteChatCommandAsync with the event key "tsquare" and its English and
 * Vietnamese disabled messages. The command text is not passed on, so arguments after /tsquare
 * never reach the handler. The display name and description come from PlugInResources.
 */
using System.Runtime.InteropServices;
using System.ComponentModel.DataAnnotations;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.SeasonNineEvents;

[Guid("1B7E4D10-3C92-48A5-8E41-52A6F90D1104")]
[PlugIn]
[ChatCommandHelp("/tsquare")]
[Display(
    Name = nameof(PlugInResources.TormentedSquareChatCommandPlugIn_Name),
    Description = nameof(PlugInResources.TormentedSquareChatCommandPlugIn_Description),
    ResourceType = typeof(PlugInResources))]
public sealed class TormentedSquareChatCommandPlugIn : IChatCommandPlugIn
{
    private const string Command = "/tsquare";

    public string Key => Command;

    public CharacterStatus MinCharacterStatusRequirement => CharacterStatus.Normal;

    public ValueTask HandleCommandAsync(Player player, string command) =>
        SeasonNineEventsPlugIn.ExecuteChatCommandAsync(
            player,
            "tsquare",
            "Tormented Square is disabled on this server.",
            "Quảng Trường Đau Khổ đang tắt.");
}
