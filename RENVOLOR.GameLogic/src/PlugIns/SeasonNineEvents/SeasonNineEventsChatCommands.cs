/*
 * Three chat commands, /acheron, /arcabattle and /ccs, hand off to
 * SeasonNineEventsPlugIn.ExecuteChatCommandAsync. Each passes the player, an event key, and
 * English and Vietnamese texts for the disabled case. All three require at least normal character
 * status, and none of them reads the command text the player typed.
 */
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.SeasonNineEvents;

/// <summary>
/// Each of the three plug-ins carries its own Guid, differing only in the last digit; keep them
/// distinct.
/// </summary>
[PlugIn]
[System.ComponentModel.DataAnnotations.Display(Name = nameof(PlugInResources.AcheronChatCommandPlugIn_Name), Description = nameof(PlugInResources.AcheronChatCommandPlugIn_Description), ResourceType = typeof(PlugInResources))]
[Guid("1B7E4D10-3C92-48A5-8E41-52A6F90D1101")]
[ChatCommandHelp("/acheron")]
public sealed class AcheronChatCommandPlugIn : IChatCommandPlugIn
{
    private const string Command = "/acheron";

    /// <summary>
    /// Command, Key and the ChatCommandHelp text hold the same word and must be changed together.
    /// </summary>
    public string Key => Command;

    public CharacterStatus MinCharacterStatusRequirement => CharacterStatus.NormalCharacter;

    public ValueTask HandleCommandAsync(Player player, string command)
    {
        // The command argument is dropped; only the fixed key acheron and the two message texts
        // are passed on.
        return SeasonNineEventsPlugIn.ExecuteChatCommandAsync(
            player,
            "acheron",
            "Acheron Guardian is disabled on this server.",
            "Sự kiện Hộ Vệ Acheron đang tắt.");
    }
}

[PlugIn]
[System.ComponentModel.DataAnnotations.Display(Name = nameof(PlugInResources.ArcaBattleChatCommandPlugIn_Name), Description = nameof(PlugInResources.ArcaBattleChatCommandPlugIn_Description), ResourceType = typeof(PlugInResources))]
[Guid("1B7E4D10-3C92-48A5-8E41-52A6F90D1102")]
[ChatCommandHelp("/arcabattle")]
public sealed class ArcaBattleChatCommandPlugIn : IChatCommandPlugIn
{
    private const string Command = "/arcabattle";

    public string Key => Command;

    public CharacterStatus MinCharacterStatusRequirement => CharacterStatus.NormalCharacter;

    public ValueTask HandleCommandAsync(Player player, string command)
    {
        // The event key is arca, not the command word arcabattle.
        return SeasonNineEventsPlugIn.ExecuteChatCommandAsync(
            player,
            "arca",
            "Arca Battle is disabled on this server.",
            "Sự kiện Chiến Trường Arca đang tắt.");
    }
}

[PlugIn]
[System.ComponentModel.DataAnnotations.Display(Name = nameof(PlugInResources.ChaosCastleSurvivalChatCommandPlugIn_Name), Description = nameof(PlugInResources.ChaosCastleSurvivalChatCommandPlugIn_Description), ResourceType = typeof(PlugInResources))]
[Guid("1B7E4D10-3C92-48A5-8E41-52A6F90D1103")]
[ChatCommandHelp("/ccs")]
public sealed class ChaosCastleSurvivalChatCommandPlugIn : IChatCommandPlugIn
{
    private const string Command = "/ccs";

    public string Key => Command;

    public CharacterStatus MinCharacterStatusRequirement => CharacterStatus.NormalCharacter;

    public ValueTask HandleCommandAsync(Player player, string command)
    {
        // Here the event key ccs matches the command word.
        return SeasonNineEventsPlugIn.ExecuteChatCommandAsync(
            player,
            "ccs",
            "Chaos Castle Survival is disabled on this server.",
            "Hỗn Nguyên Lâu Sinh Tồn đang tắt.");
    }
}
