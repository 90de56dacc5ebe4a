using System.Runtime.InteropServices;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which are called when an attackable object got killed.
/// </summary>
[PlugInPoint("Attackable got killed", "Plug-ins which are called when an attackable object got killed.")]
[Guid("01AD1D84-2D39-098F-B0D0-3E54166275AF")]
public interface IAttackableGotKilledPlugIn
{
    /// <summary>
    /// Is called when an attackable object got killed.
    /// </summary>
    /// <param name="killed">The killed object.</param>
    /// <param name="killer">The killer, if known.</param>
    ValueTask AttackableGotKilledAsync(IAttackable killed, IAttacker? killer);
}
