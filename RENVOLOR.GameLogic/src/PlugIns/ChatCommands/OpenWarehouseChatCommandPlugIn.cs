using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

/// <summary>
/// Opens the vault of the calling game master without a vault NPC, e.g. "/openwarehouse".
/// A locked vault stays closed.
/// </summary>
[PlugIn]
[Guid("C4D7188E-3F52-4B9A-8E61-0A5F2D93B7C4")]
[Display(Name = "Open Warehouse Command", Description = "Opens the own vault without a vault NPC, e.g. \"/openwarehouse\".")]
[ChatCommandHelp(Command, typeof(Arguments), CharacterStatus.GameMaster)]
public class OpenWarehouseChatCommandPlugIn : ChatCommandPlugInBase<OpenWarehouseChatCommandPlugIn.Arguments>
{
    private const string Command = "/openwarehouse";

    /// <inheritdoc />
    public override string Key => Command;

    /// <inheritdoc />
    public override CharacterStatus MinCharacterStatusRequirement => CharacterStatus.GameMaster;

    /// <inheritdoc />
    protected override ValueTask DoHandleCommandAsync(Player player, Arguments arguments) => player.OpenVaultAsync();

    /// <summary>
    /// The arguments of the command; it takes none.
    /// </summary>
    public class Arguments : ArgumentsBase
    {
    }
}
