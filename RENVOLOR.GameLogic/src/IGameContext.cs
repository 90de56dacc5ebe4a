using Microsoft.Extensions.Logging;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Pathfinding;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic;

/// <summary>
/// The context of the game: its configuration, plug-ins, persistence, maps and players.
/// </summary>
public interface IGameContext
{
    /// <summary>
    /// Gets the game configuration.
    /// </summary>
    GameConfiguration Configuration { get; }

    /// <summary>
    /// Gets the plug-in manager.
    /// </summary>
    PlugInManager PlugInManager { get; }

    /// <summary>
    /// Gets the persistence context provider.
    /// </summary>
    IPersistenceContextProvider PersistenceContextProvider { get; }

    /// <summary>
    /// Gets the experience a character needs for each level, from 0 to the maximum level.
    /// </summary>
    long[] ExperienceTable { get; }

    /// <summary>
    /// Gets the logger factory.
    /// </summary>
    ILoggerFactory LoggerFactory { get; }

    /// <summary>
    /// Gets the feature plug-ins, whose configuration is read through <see cref="PlugInContainerBase{T}.GetPlugIn{T}"/>.
    /// </summary>
    PlugInContainerBase<IFeaturePlugIn> FeaturePlugIns { get; }

    /// <summary>
    /// Gets the pool of the path finders.
    /// </summary>
    IObjectPool<PathFinder> PathFinderPool { get; }

    /// <summary>
    /// Gets the time zone of the server, in which scheduled events start.
    /// </summary>
    TimeZoneInfo ServerTimeZone { get; }

    /// <summary>
    /// Gets the drop generator, which generates what killed monsters drop.
    /// </summary>
    IDropGenerator DropGenerator { get; }

    /// <summary>
    /// Gets the party manager.
    /// </summary>
    PartyManager PartyManager { get; }

    /// <summary>
    /// Gets the duel room manager.
    /// </summary>
    DuelRoomManager DuelRoomManager { get; }

    /// <summary>
    /// Gets the manager of the offline players.
    /// </summary>
    Offline.OfflinePlayerManager OfflinePlayerManager { get; }

    /// <summary>
    /// Gets the mini games which are running.
    /// </summary>
    RENVOLOR.GameLogic.MiniGames.MiniGameRegistry MiniGames { get; }

    /// <summary>
    /// Gets the players of the game.
    /// </summary>
    /// <returns>A snapshot of the players.</returns>
    ValueTask<IReadOnlyList<Player>> GetPlayersAsync();

    /// <summary>
    /// Runs an action for each player of the game.
    /// </summary>
    /// <param name="action">The action.</param>
    ValueTask ForEachPlayerAsync(Func<Player, Task> action);

    /// <summary>
    /// Gets the player whose selected character has the given name.
    /// </summary>
    /// <param name="name">The character name.</param>
    /// <returns>The player, or <c>null</c>.</returns>
    Player? GetPlayerByCharacterName(string name);

    /// <summary>
    /// Gets the map with the given number.
    /// </summary>
    /// <param name="mapId">The number of the map.</param>
    /// <param name="createIfNotExists">If set to <c>true</c>, the map is created if it doesn't exist yet.</param>
    /// <returns>The map, or <c>null</c> if the configuration has no such map.</returns>
    ValueTask<GameMap?> GetMapAsync(ushort mapId, bool createIfNotExists = true);

    /// <summary>
    /// Adds a player to the game.
    /// </summary>
    /// <param name="player">The player.</param>
    ValueTask AddPlayerAsync(Player player);

    /// <summary>
    /// Removes a player from the game.
    /// </summary>
    /// <param name="player">The player.</param>
    ValueTask RemovePlayerAsync(Player player);
}
