/*
 * Registers the /muun chat command for characters of Normal status and hands each use to
 * SeasonNineSystemsPlugIn.ExecuteStatusCommandAsync with the fixed key "muun".
 */
using System.Runtime.InteropServices;
using System.ComponentModel.DataAnnotations;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.SeasonNineSystems;

/// <summary>
/// The Muun status chat command.
/// </summary>
[Guid("7C2E9D14-5B08-4F61-8A32-1E9B4C7D8E06")]
[PlugIn]
[Display(
    Name = nameof(PlugInResources.MuunChatCommandPlugIn_Name),
    Description = nameof(PlugInResources.MuunChatCommandPlugIn_Description),
    ResourceType = typeof(PlugInResources))]
[ChatCommandHelp("/muun", CharacterStatus.Normal)]
public sealed class MuunChatCommandPlugIn : IChatCommandPlugIn
{
    private const string Command = "/muun";

    public string Key => Command;

    public CharacterStatus MinCharacterStatusRequirement => CharacterStatus.Normal;

    /// <summary>
    /// The typed command text is not passed on, so anything written after /muun has no effect on
    /// the reply.
    /// </summary>
    public ValueTask HandleCommandAsync(Player player, string command)
        => SeasonNineSystemsPlugIn.ExecuteStatusCommandAsync(player, "muun");
}
