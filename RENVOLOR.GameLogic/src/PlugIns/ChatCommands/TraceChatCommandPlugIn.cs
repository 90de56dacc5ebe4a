/*
 * Moves a game master to another player's map and position for the "/trace" chat command, which
 * needs at least GameMaster status. The base class passes the parsed arguments to
 * DoHandleCommandAsync. That method finds the target by character name in the game context and
 * warps the caller through an exit gate built from the target's map and position.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

/// <summary>
/// A chat command of a game master which moves the game master to the map and position of a player, e.g. "/trace name".
/// </summary>
[Guid("0D9B2F4E-6C1A-4E3B-8A5D-7F9C1E3A5B7D")]
[PlugIn]
[Display(Name = "Trace Command", Description = "Moves the game master to a player, e.g. \"/trace name\".")]
[ChatCommandHelp(Command, typeof(TraceChatCommandArgs), CharacterStatus.GameMaster)]
public class TraceChatCommandPlugIn : ChatCommandPlugInBase<TraceChatCommandArgs>
{
    private const string Command = "/trace";

    /// <inheritdoc />
    public override string Key => Command;

    /// <inheritdoc />
    public override CharacterStatus MinCharacterStatusRequirement => CharacterStatus.GameMaster;

    /// <inheritdoc />
    protected override async ValueTask DoHandleCommandAsync(Player player, TraceChatCommandArgs arguments)
    {
        // The pattern fails both when no player has that name and when the found player has no
        // current map, and either case shows the not-found message.
        if (player.GameContext.GetPlayerByCharacterName(arguments.CharacterName) is not { CurrentMap: { } map } target)
        {
            await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.CharacterNotFound), arguments.CharacterName).ConfigureAwait(false);
            return;
        }

        var position = target.Position;
        await player.WarpToAsync(new ExitGate { Map = map.Definition, X1 = position.X, X2 = position.X, Y1 = position.Y, Y2 = position.Y }).ConfigureAwait(false);
    }
}
