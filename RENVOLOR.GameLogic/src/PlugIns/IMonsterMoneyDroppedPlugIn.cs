using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which are called when monster money dropped.
/// </summary>
[PlugInPoint("Monster money dropped", "Plug-ins which are called when monster money dropped.")]
[System.Runtime.InteropServices.Guid("A76FF524-3740-ED1A-5215-B071970C07CC")]
public interface IMonsterMoneyDroppedPlugIn
{
    /// <summary>
    /// Is called when monster money dropped.
    /// </summary>
    /// <param name="monster">The monster.</param>
    /// <param name="killer">The killer.</param>
    /// <param name="droppedMoney">The dropped money.</param>
    ValueTask MonsterMoneyDroppedAsync(RENVOLOR.GameLogic.NPC.AttackableNpcBase monster, RENVOLOR.GameLogic.Player killer, DroppedMoney droppedMoney);
}
