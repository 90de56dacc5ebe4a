using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

/// <summary>
/// Shows the level of a character, e.g. "/getlevel name".
/// </summary>
[Guid("7B2C4E6A-1D3F-4A5B-8C9D-0E1F2A3B4C51")]
[PlugIn]
[Display(Name = "Get Level Command", Description = "Shows the level of a character, e.g. \"/getlevel name\".")]
[ChatCommandHelp(Command, typeof(Arguments), CharacterStatus.GameMaster)]
public class GetLevelChatCommandPlugIn : ChatCommandPlugInBase<GetLevelChatCommandPlugIn.Arguments>
{
    private const string Command = "/getlevel";

    /// <inheritdoc />
    public override string Key => Command;

    /// <inheritdoc />
    public override CharacterStatus MinCharacterStatusRequirement => CharacterStatus.GameMaster;

    /// <inheritdoc />
    protected override async ValueTask DoHandleCommandAsync(Player player, Arguments arguments)
    {
        var target = string.IsNullOrWhiteSpace(arguments.CharacterName) ? player : player.GameContext.GetPlayerByCharacterName(arguments.CharacterName);
        if (target is not { Attributes: { } attributes })
        {
            await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.CharacterNotFound), arguments.CharacterName).ConfigureAwait(false);
            return;
        }

        await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.LevelInformation), target.Name, (int)attributes[Stats.Level]).ConfigureAwait(false);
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
