/*
 * Handles the /pentagram chat command, open to players of Normal status and above. Whatever text
 * follows the command, it runs the shared status command under the key "pentagram".
 */
using System.Runtime.InteropServices;
using System.ComponentModel.DataAnnotations;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.SeasonNineSystems;

[Guid("7C2E9D14-5B08-4F61-8A32-1E9B4C7D8E07")]
[PlugIn]
[Display(Name = nameof(Properties.PlugInResources.PentagramChatCommandPlugIn_Name), Description = nameof(Properties.PlugInResources.PentagramChatCommandPlugIn_Description), ResourceType = typeof(Properties.PlugInResources))]
[ChatCommandHelp("/pentagram", CharacterStatus.Normal)]
public sealed class PentagramChatCommandPlugIn : IChatCommandPlugIn
{
    private const string Command = "/pentagram";
    public string Key => Command;
    public CharacterStatus MinCharacterStatusRequirement => CharacterStatus.Normal;
    /// <summary>
    /// The typed command text is not passed on, so any arguments after /pentagram have no effect.
    /// </summary>
    public ValueTask HandleCommandAsync(Player player, string command)
        => SeasonNineSystemsPlugIn.ExecuteStatusCommandAsync(player, "pentagram");
}
