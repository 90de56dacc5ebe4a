using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

/// <summary>
/// Shows the resets of a character, e.g. "/getresets name".
/// </summary>
[Guid("7B2C4E6A-1D3F-4A5B-8C9D-0E1F2A3B4C55")]
[PlugIn]
[Display(Name = "Get Resets Command", Description = "Shows the resets of a character, e.g. \"/getresets name\".")]
[ChatCommandHelp(Command, typeof(Arguments), CharacterStatus.GameMaster)]
public class GetResetsChatCommandPlugIn : ChatCommandPlugInBase<GetResetsChatCommandPlugIn.Arguments>
{
    private const string Command = "/getresets";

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

        await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.ResetsInfo), target.Name, (int)attributes[Stats.Resets]).ConfigureAwait(false);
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
