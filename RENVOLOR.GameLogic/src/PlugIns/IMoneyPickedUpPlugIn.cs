using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which are called when money picked up.
/// </summary>
[PlugInPoint("Money picked up", "Plug-ins which are called when money picked up.")]
[System.Runtime.InteropServices.Guid("5709048C-3CED-F2C7-14B4-A1818C92B6AF")]
public interface IMoneyPickedUpPlugIn
{
    /// <summary>
    /// Is called when money picked up.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="amount">The amount.</param>
    ValueTask MoneyPickedUpAsync(RENVOLOR.GameLogic.Player player, uint amount);
}
