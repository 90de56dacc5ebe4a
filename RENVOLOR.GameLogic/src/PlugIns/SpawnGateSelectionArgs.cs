using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// The arguments of <see cref="IPlayerSpawnGateSelectionPlugIn"/>: the gate at which a player is spawned.
/// </summary>
public class SpawnGateSelectionArgs
{
    /// <summary>
    /// Gets or sets the selected gate; <c>null</c> while no plug-in has chosen one.
    /// </summary>
    public ExitGate? Gate { get; set; }
}
