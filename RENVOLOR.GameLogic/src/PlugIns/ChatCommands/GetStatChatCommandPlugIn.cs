using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.GameLogic.Views.Character;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

/// <summary>
/// Shows a stat of a character, e.g. "/getstat str name".
/// </summary>
[Guid("4C1E7B92-0D5A-4F3B-9E26-8A1D3C5F7B01")]
[PlugIn]
[Display(Name = "Get Stat Command", Description = "Shows a stat of a character, e.g. \"/getstat str name\".")]
[ChatCommandHelp(Command, typeof(Arguments), CharacterStatus.GameMaster)]
public class GetStatChatCommandPlugIn : ChatCommandPlugInBase<GetStatChatCommandPlugIn.Arguments>
{
    private const string Command = "/getstat";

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

        if (StatChatCommands.AttributeOf(arguments.StatType) is not { } stat || character.CharacterClass?.GetStatAttribute(stat) is null)
        {
            await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.CharacterHasNoStatAttribute), target.Name, arguments.StatType).ConfigureAwait(false);
            return;
        }

        await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.StatPointInfo), target.Name, arguments.StatType, (int)attributes[stat]).ConfigureAwait(false);
    }

    /// <summary>
    /// The arguments of the command.
    /// </summary>
    public class Arguments : ArgumentsBase
    {
        /// <summary>
        /// Gets or sets the stat: str, agi, vit, ene or cmd.
        /// </summary>
        public string StatType { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the name of the character; the own character when it is empty.
        /// </summary>
        public string? CharacterName { get; set; }
    }
}
