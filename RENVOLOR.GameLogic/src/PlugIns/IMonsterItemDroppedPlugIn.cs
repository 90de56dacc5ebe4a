using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which are called when monster item dropped.
/// </summary>
[PlugInPoint("Monster item dropped", "Plug-ins which are called when monster item dropped.")]
[System.Runtime.InteropServices.Guid("9D2364F6-F347-2C70-FD9A-74B619C5538E")]
public interface IMonsterItemDroppedPlugIn
{
    /// <summary>
    /// Is called when monster item dropped.
    /// </summary>
    /// <param name="monster">The monster.</param>
    /// <param name="killer">The killer.</param>
    /// <param name="droppedItem">The dropped item.</param>
    ValueTask MonsterItemDroppedAsync(RENVOLOR.GameLogic.NPC.AttackableNpcBase monster, RENVOLOR.GameLogic.Player killer, DroppedItem droppedItem);
}
