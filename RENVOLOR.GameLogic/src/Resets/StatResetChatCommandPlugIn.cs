/*
 * Handles the /resetstats chat command for characters of at least normal status by passing the
 * player to the stat reset feature plug-in of the game context, where all cost, state and
 * configuration checks live.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.Resets;

/// <summary>
/// /resetstats — takes back the spent stat points through the <see cref="StatResetFeaturePlugIn"/>.
/// </summary>
[Guid("B81E4F3C-2D95-4A76-9C03-7F5A1E8D6B24")]
[PlugIn]
[Display(Name = "Stat Reset Command", Description = "Takes back the spent stat points as free points: \"/resetstats\".")]
[ChatCommandHelp(Command, typeof(EmptyChatCommandArgs), CharacterStatus.Normal)]
public class StatResetChatCommandPlugIn : ChatCommandPlugInBase<EmptyChatCommandArgs>
{
    private const string Command = "/resetstats";

    /// <inheritdoc />
    public override string Key => Command;

    /// <inheritdoc />
    public override CharacterStatus MinCharacterStatusRequirement => CharacterStatus.Normal;

    /// <inheritdoc />
    protected override async ValueTask DoHandleCommandAsync(Player player, EmptyChatCommandArgs arguments)
    {
        // When GetPlugIn yields null, the player is told the stat reset isn't enabled and nothing
        // else runs.
        if (player.GameContext.FeaturePlugIns.GetPlugIn<StatResetFeaturePlugIn>() is not { } statReset)
        {
            await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.StatResetNotEnabled)).ConfigureAwait(false);
            return;
        }

        // The feature plug-in checks whether the chat command is switched on, so this command
        // never reads the configuration itself.
        await statReset.ResetStatsByChatCommandAsync(player).ConfigureAwait(false);
    }
}
