using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.GameLogic.Views.Character;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

/// <summary>
/// Shows the master level-up points of a character, e.g. "/getmasterlevelpoints name".
/// </summary>
[Guid("4C1E7B92-0D5A-4F3B-9E26-8A1D3C5F7B05")]
[PlugIn]
[Display(Name = "Get Master Level-Up Points Command", Description = "Shows the master level-up points of a character, e.g. \"/getmasterlevelpoints name\".")]
[ChatCommandHelp(Command, typeof(Arguments), CharacterStatus.GameMaster)]
public class GetMasterLevelUpPointsChatCommandPlugIn : ChatCommandPlugInBase<GetMasterLevelUpPointsChatCommandPlugIn.Arguments>
{
    private const string Command = "/getmasterlevelpoints";

    /// <inheritdoc />
    public override string Key => Command;

    /// <inheritdoc />
    public override CharacterStatus MinCharacterStatusRequirement => CharacterStatus.GameMaster;

    /// <inheritdoc />
    protected override async ValueTask DoHandleCommandAsync(Player player, Arguments arguments)
    {
        var target = string.IsNullOrWhiteSpace(arguments.CharacterName) ? player : player.GameContext.GetPlayerByCharacterName(arguments.CharacterName);
        if (target is not { Attributes: { } attributes, SelectedCharacter: { } character })
        {
            await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.CharacterNotFound), arguments.CharacterName).ConfigureAwait(false);
            return;
        }

        await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.MasterLevelUpPointsInfo), target.Name, character.MasterLevelUpPoints).ConfigureAwait(false);
    }

    /// <summary>
    /// The arguments of the command.
    /// </summary>
    public class Arguments : ArgumentsBase
    {
        /// <summary>
        /// Gets or sets the name of the character; the own character when it is empty.
        /// </summary>
        public string? CharacterName { get; set; }
    }
}
