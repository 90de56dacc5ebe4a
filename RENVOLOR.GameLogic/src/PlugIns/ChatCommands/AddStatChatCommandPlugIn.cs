using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlayerActions;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

/// <summary>
/// Spends free level-up points of the own character on a stat, e.g. "/addstat str 10".
/// </summary>
[Guid("9B3E6A41-2C7D-4E85-B1F0-5D8A7C2E4B16")]
[PlugIn]
[Display(Name = "Add Stat Command", Description = "Spends free level-up points on a stat, e.g. \"/addstat str 10\".")]
[ChatCommandHelp(Command, typeof(Arguments), CharacterStatus.Normal)]
public class AddStatChatCommandPlugIn : ChatCommandPlugInBase<AddStatChatCommandPlugIn.Arguments>
{
    private const string Command = "/addstat";

    private readonly IncreaseStatsAction _increaseStatsAction = new();

    /// <inheritdoc />
    public override string Key => Command;

    /// <inheritdoc />
    public override CharacterStatus MinCharacterStatusRequirement => CharacterStatus.Normal;

    /// <inheritdoc />
    protected override async ValueTask DoHandleCommandAsync(Player player, Arguments arguments)
    {
        if (StatChatCommands.AttributeOf(arguments.StatType) is not { } stat)
        {
            await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.CharacterHasNoStatAttribute), player.Name, arguments.StatType).ConfigureAwait(false);
            return;
        }

        await this._increaseStatsAction.IncreaseStatsAsync(player, stat, arguments.Amount).ConfigureAwait(false);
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
        /// Gets or sets the number of points to spend.
        /// </summary>
        public ushort Amount { get; set; }
    }
}
