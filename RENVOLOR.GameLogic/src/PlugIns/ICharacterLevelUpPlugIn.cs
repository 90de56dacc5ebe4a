using System.Runtime.InteropServices;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which are called when a character leveled up.
/// </summary>
[PlugInPoint("Character level up", "Plug-ins which are called when a character leveled up.")]
[Guid("06F09595-3FB3-73B0-C70E-B1F9FB65A26A")]
public interface ICharacterLevelUpPlugIn
{
    /// <summary>
    /// Is called when a character leveled up.
    /// </summary>
    /// <param name="player">The player whose character leveled up.</param>
    void CharacterLeveledUp(Player player);
}
