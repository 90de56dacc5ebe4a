/*
 * Registers /list, which needs only Normal status and sends the caller one blue message per usage
 * string of the chat commands available to that player.
 */
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Entities;
using System.ComponentModel.DataAnnotations;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

[PlugIn]
[Guid("a5b0a3e5-bb2a-4287-821a-cd97714fe209")]
[Display(Name = nameof(PlugInResources.ListCommand_Name), Description = nameof(PlugInResources.ListCommand_Description), ResourceType = typeof(PlugInResources))]
[ChatCommandHelp("/list")]
public class ListCommand : IChatCommandPlugIn
{
    private const string Command = "/list";

    /// <inheritdoc />
    public string Key => Command;

    /// <inheritdoc />
    public CharacterStatus MinCharacterStatusRequirement => CharacterStatus.Normal;

    public async ValueTask HandleCommandAsync(Player player, string command)
    {
        // Select is lazy, so each usage is read as the loop below advances. Usages arrive in
        // whatever order GetAvailableChatCommands yields them.
        var usages = player.GetAvailableChatCommands()
            .Select(x => x.Usage);

        // Each message is awaited before the next is sent, which keeps the help lines in order.
        foreach (var usage in usages)
            await player.ShowBlueMessageAsync(usage).ConfigureAwait(false);
    }
}
