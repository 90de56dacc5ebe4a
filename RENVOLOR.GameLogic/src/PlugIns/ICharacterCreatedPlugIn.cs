using System.Runtime.InteropServices;
using Microsoft.Extensions.Logging;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which are called when a character was created.
/// </summary>
[PlugInPoint("Character created", "Plug-ins which are called when a character was created.")]
[Guid("3DC2691F-A438-C453-62E5-4AA19F42808E")]
public interface ICharacterCreatedPlugIn
{
    /// <summary>
    /// Is called when a character was created.
    /// </summary>
    /// <param name="account">The account.</param>
    /// <param name="createdCharacter">The created character.</param>
    /// <param name="persistenceContext">The persistence context of the account.</param>
    /// <param name="gameConfiguration">The game configuration.</param>
    /// <param name="logger">The logger.</param>
    void CharacterCreated(Account account, Character createdCharacter, IContext persistenceContext, GameConfiguration gameConfiguration, ILogger logger);
}
