using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which are called when item destroyed.
/// </summary>
[PlugInPoint("Item destroyed", "Plug-ins which are called when item destroyed.")]
[System.Runtime.InteropServices.Guid("26CC91A5-8868-BCFC-451A-2BD493AB4D6A")]
public interface IItemDestroyedPlugIn
{
    /// <summary>
    /// Is called when item destroyed.
    /// </summary>
    /// <param name="item">The item.</param>
    void ItemDestroyed(RENVOLOR.DataModel.Entities.Item item);
}
