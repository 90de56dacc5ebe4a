/*
 * Makes the calling game master visible again for the "/unhide" chat command by removing the
 * player's invisible effect. It implements IChatCommandPlugIn directly, so the command text is
 * never parsed and no arguments are read.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

/// <summary>
/// Makes the calling game master visible again after "/hide".
/// </summary>
[PlugIn]
[Guid("2A9E4C71-5B3D-4F86-A0C2-9D17E6B84F25")]
[Display(Name = "Unhide Command", Description = "Makes the calling game master visible again, e.g. \"/unhide\".")]
[ChatCommandHelp(Command, CharacterStatus.GameMaster)]
public class UnhideChatCommandPlugIn : IChatCommandPlugIn
{
    private const string Command = "/unhide";

    /// <inheritdoc />
    public string Key => Command;

    /// <inheritdoc />
    public CharacterStatus MinCharacterStatusRequirement => CharacterStatus.GameMaster;

    /// <inheritdoc />
    public async ValueTask HandleCommandAsync(Player player, string command)
    {
        // Nothing is checked before this call, so it also runs when the player is not hidden.
        await player.RemoveInvisibleEffectAsync().ConfigureAwait(false);
    }
}
