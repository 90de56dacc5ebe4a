/*
 * Registers a chat command plug-in that, when a game master types /hide, awaits the calling
 * player's AddInvisibleEffectAsync and does nothing else.
 */
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Persistence;
using System.ComponentModel.DataAnnotations;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

[PlugIn]
[Guid("7CE1CA66-C6B1-4840-9997-EF15C49FAB49")]
[Display(Name = nameof(PlugInResources.HideChatCommandPlugIn_Name), Description = nameof(PlugInResources.HideChatCommandPlugIn_Description), ResourceType = typeof(PlugInResources))]
[ChatCommandHelp("/hide", CharacterStatus.GameMaster)]
public class HideChatCommandPlugIn : IChatCommandPlugIn
{
    private const string Command = "/hide";

    /// <inheritdoc />
    public string Key => Command;

    /// <inheritdoc />
    public CharacterStatus MinCharacterStatusRequirement => CharacterStatus.GameMaster;

    public async ValueTask HandleCommandAsync(Player player, string command)
    {
        // The command string is never read, so any text after /hide is ignored and "/hide foo"
        // behaves exactly like "/hide".
        await player.AddInvisibleEffectAsync().ConfigureAwait(false);
    }
}
