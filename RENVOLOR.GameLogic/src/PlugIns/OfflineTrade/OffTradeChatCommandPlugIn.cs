using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.OfflineTrade;

/// <summary>
/// /offtrade — the character stays in the world as an offline trader with its open, priced personal store
/// (<see cref="OfflineTradePlugIn.TryStartAsync"/>), and the client is disconnected.
/// </summary>
[Guid("0B3BE9A8-CD73-48E9-AE6C-5B1D315ACCA7")]
[PlugIn]
[Display(Name = "Offline Trade Command", Description = "/offtrade: keeps the open personal store in the world after the client quits.")]
[ChatCommandHelp(Command)]
public class OffTradeChatCommandPlugIn : IChatCommandPlugIn
{
    private const string Command = "/offtrade";

    /// <inheritdoc />
    public string Key => Command;

    /// <inheritdoc />
    public CharacterStatus MinCharacterStatusRequirement => CharacterStatus.Normal;

    /// <inheritdoc />
    public async ValueTask HandleCommandAsync(Player player, string command)
        => await OfflineTradePlugIn.TryStartAsync(player).ConfigureAwait(false);
}
