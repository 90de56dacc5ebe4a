/*
 * Lets a game master set the master level of a named online character, or of their own character
 * when no name is given. The target must have both attributes and a selected character. The value
 * must lie between 0 and the configured maximum master level. The value is written to the target's
 * attributes, the target's client is refreshed, and only the caller gets the confirmation.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.GameLogic.Views.Character;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

/// <summary>
/// Sets the master level of a character, e.g. "/setmasterlevel 50 name".
/// </summary>
[Guid("4C1E7B92-0D5A-4F3B-9E26-8A1D3C5F7B04")]
[PlugIn]
[Display(Name = "Set Master Level Command", Description = "Sets the master level of a character, e.g. \"/setmasterlevel 50 name\".")]
[ChatCommandHelp(Command, typeof(Arguments), CharacterStatus.GameMaster)]
public class SetMasterLevelChatCommandPlugIn : ChatCommandPlugInBase<SetMasterLevelChatCommandPlugIn.Arguments>
{
    private const string Command = "/setmasterlevel";

    /// <inheritdoc />
    public override string Key => Command;

    /// <inheritdoc />
    public override CharacterStatus MinCharacterStatusRequirement => CharacterStatus.GameMaster;

    /// <inheritdoc />
    protected override async ValueTask DoHandleCommandAsync(Player player, Arguments arguments)
    {
        // An empty or whitespace name picks the caller; otherwise the online player is looked up
        // by character name, and that lookup may give nothing.
        var target = string.IsNullOrWhiteSpace(arguments.CharacterName) ? player : player.GameContext.GetPlayerByCharacterName(arguments.CharacterName);
        // An unknown name and a player without attributes or a selected character both end here,
        // with the name echoed back in the message.
        if (target is not { Attributes: { } attributes, SelectedCharacter: { } character })
        {
            await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.CharacterNotFound), arguments.CharacterName).ConfigureAwait(false);
            return;
        }

        // Both bounds are inclusive and 0 is allowed. With a maximum of 200, both 0 and 200 pass
        // while 201 fails. The general invalid-level message is reused.
        if (arguments.MasterLevel < 0 || arguments.MasterLevel > player.GameContext.Configuration.MaximumMasterLevel)
        {
            await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.InvalidCharacterLevel)).ConfigureAwait(false);
            return;
        }

        // Writes straight into the Stats.MasterLevel attribute; no other value is recalculated
        // here.
        attributes[Stats.MasterLevel] = arguments.MasterLevel;
        // The refresh goes to the target's view, which need not be the caller's.
        await target.InvokeViewPlugInAsync<IUpdateLevelPlugIn>(p => p.UpdateMasterLevelAsync()).ConfigureAwait(false);
        await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.SetMasterLevelResult), target.Name, arguments.MasterLevel).ConfigureAwait(false);
    }

    /// <summary>
    /// The arguments of the command.
    /// </summary>
    public class Arguments : ArgumentsBase
    {
        /// <summary>
        /// Gets or sets the new master level.
        /// </summary>
        public int MasterLevel { get; set; }

        /// <summary>
        /// Gets or sets the name of the character; the own character when it is empty.
        /// </summary>
        public string? CharacterName { get; set; }
    }
}
