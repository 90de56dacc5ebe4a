/*
 * Registers /kick as another key for the disconnect command: argument parsing and handling come
 * from DisconnectChatCommandPlugIn, and this class overrides only Key.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

/// <summary>
/// GM command: disconnects a target player immediately.
/// </summary>
[PlugIn]
[Guid("B5F72E33-9D35-4CA0-90AC-59EF2640B302")]
[Display(Name = "Kick Player Command", Description = "Disconnects a target player immediately.")]
[ChatCommandHelp("/kick", typeof(DisconnectChatCommandArgs), CharacterStatus.GameMaster)]
public sealed class KickChatCommandPlugIn : DisconnectChatCommandPlugIn
{
    /// <summary>
    /// Only the key differs. The status requirement is not overridden here, so it is inherited from
    /// the base class.
    /// </summary>
    private const string Command = "/kick";

    /// <inheritdoc />
    public override string Key => Command;
}
