using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which are called when monster item drop.
/// </summary>
[PlugInPoint("Monster item drop", "Plug-ins which are called when monster item drop.")]
[System.Runtime.InteropServices.Guid("F9FCD998-6863-96BF-4548-DF14CBB35D5B")]
public interface IMonsterItemDropPlugIn
{
    /// <summary>
    /// Is called when monster item drop.
    /// </summary>
    /// <param name="monster">The monster.</param>
    /// <param name="killer">The killer.</param>
    /// <param name="item">The item.</param>
    /// <param name="eventArgs">The event args.</param>
    void ItemDropping(RENVOLOR.GameLogic.NPC.AttackableNpcBase monster, RENVOLOR.GameLogic.Player killer, RENVOLOR.DataModel.Entities.Item item, System.ComponentModel.CancelEventArgs eventArgs);
}
