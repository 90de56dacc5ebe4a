using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which are called when a character was deleted.
/// </summary>
[PlugInPoint("Character deleted", "Plug-ins which are called when a character was deleted.")]
[Guid("C17151D6-3D57-90C6-8DC3-4E2A6D1B4234")]
public interface ICharacterDeletedPlugIn
{
    /// <summary>
    /// Is called when a character was deleted.
    /// </summary>
    /// <param name="player">The player who deleted the character.</param>
    /// <param name="deletedCharacter">The deleted character.</param>
    void CharacterDeleted(Player player, Character deletedCharacter);
}
