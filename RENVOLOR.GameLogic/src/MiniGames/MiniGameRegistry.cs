using System.Collections.Concurrent;
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.MiniGames;

/// <summary>
/// The mini games of a game context which are running: a game is added when it is created and
/// removed when it ends.
/// </summary>
public sealed class MiniGameRegistry
{
    private readonly ConcurrentDictionary<MiniGameContext, byte> games = new();

    /// <summary>
    /// Adds a running game.
    /// </summary>
    /// <param name="game">The game.</param>
    public void Add(MiniGameContext game) => this.games.TryAdd(game, 0);

    /// <summary>
    /// Removes a game which ended.
    /// </summary>
    /// <param name="game">The game.</param>
    public void Remove(MiniGameContext game) => this.games.TryRemove(game, out _);

    /// <summary>
    /// Gets the running games of the given type.
    /// </summary>
    /// <param name="type">The type of the mini game.</param>
    /// <returns>A snapshot of the running games of this type.</returns>
    public IReadOnlyList<MiniGameContext> GetRunningMiniGames(MiniGameType type)
        => this.games.Keys.Where(game => game.Definition.Type == type && game.State != MiniGameState.Ended).ToList();
}
