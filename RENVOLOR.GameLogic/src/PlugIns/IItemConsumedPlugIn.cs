using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which are called when item consumed.
/// </summary>
[PlugInPoint("Item consumed", "Plug-ins which are called when item consumed.")]
[System.Runtime.InteropServices.Guid("8ABC5BF9-FD85-3190-0CEC-44E80ABCEA19")]
public interface IItemConsumedPlugIn
{
    /// <summary>
    /// Is called when item consumed.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="item">The item.</param>
    /// <param name="targetItem">The target item.</param>
    void ItemConsumed(RENVOLOR.GameLogic.Player player, RENVOLOR.DataModel.Entities.Item item, RENVOLOR.DataModel.Entities.Item targetItem);
}
