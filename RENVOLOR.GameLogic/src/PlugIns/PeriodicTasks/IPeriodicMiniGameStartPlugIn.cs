using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.PlugIns.PeriodicTasks;

/// <summary>
/// A periodic task which opens a mini game of its <see cref="IStrategyPlugIn{TKey}.Key"/> type.
/// </summary>
public interface IPeriodicMiniGameStartPlugIn : IPeriodicTaskPlugIn, IStrategyPlugIn<MiniGameType>
{
    /// <summary>
    /// Determines whether the mini game is enabled on the game server of the context.
    /// </summary>
    /// <param name="gameContext">The game context.</param>
    /// <returns><c>true</c> if the mini game is enabled there.</returns>
    bool IsEnabledOn(IGameContext gameContext);

    /// <summary>
    /// Determines whether a mini game of this type is currently open or running.
    /// </summary>
    /// <param name="gameContext">The game context.</param>
    /// <returns><c>true</c> if a mini game of this type is active.</returns>
    bool IsEventActive(IGameContext gameContext);

    /// <summary>
    /// Ends and disposes the running mini games of this type, removing their players.
    /// </summary>
    /// <param name="gameContext">The game context.</param>
    /// <returns>The task.</returns>
    ValueTask DisposeRunningGamesAsync(IGameContext gameContext);

    /// <summary>
    /// Gets the time until the next start of the mini game.
    /// </summary>
    /// <param name="gameContext">The game context.</param>
    /// <param name="miniGameDefinition">The definition of the mini game.</param>
    /// <returns>The time until the next start; <c>null</c> when no start is scheduled.</returns>
    ValueTask<TimeSpan?> GetDurationUntilNextStartAsync(IGameContext gameContext, MiniGameDefinition miniGameDefinition);
}
