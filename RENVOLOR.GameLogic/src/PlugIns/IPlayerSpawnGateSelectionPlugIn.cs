using System.Runtime.InteropServices;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plugins which determine the gate at which a player is spawned.
/// </summary>
[PlugInPoint("Player spawn gate selection", "Plugins which determine the gate at which a player is spawned.")]
[Guid("9E5A0B4C-6D71-4E28-9F2A-1D3B7C8E0A56")]
public interface IPlayerSpawnGateSelectionPlugIn
{
    /// <summary>
    /// Executed when a player is spawned by client-side request.
    /// </summary>
    /// <param name="player">The player who is spawned.</param>
    /// <param name="args">The spawn gate selection.</param>
    ValueTask SelectSpawnGateAsync(Player player, SpawnGateSelectionArgs args);
}
