using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic.CastleSiege;
using RENVOLOR.GameLogic.PlugIns;

namespace RENVOLOR.GameLogic;

/// <summary>
/// Gives access to the castle siege of a game context and to its rewards.
/// </summary>
public static class CastleSiegeGameContextExtensions
{
    /// <summary>
    /// Gets the castle siege of the game context, which the active <see cref="CastleSiegePlugIn"/> runs.
    /// </summary>
    /// <param name="gameContext">The game context.</param>
    /// <returns>The siege context; <c>null</c> if no siege runs on the game context.</returns>
    public static CastleSiegeContext? GetCastleSiegeContext(this IGameContext gameContext) =>
        gameContext.PlugInManager.GetActivePlugInsOf<IPeriodicTaskPlugIn>().OfType<CastleSiegePlugIn>().FirstOrDefault()?.GetContext(gameContext);

    /// <summary>
    /// Gets the castle siege of the player's game context.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <returns>The siege context; <c>null</c> if no siege runs on the game context.</returns>
    public static CastleSiegeContext? GetCastleSiegeContext(this Player player) => player.GameContext.GetCastleSiegeContext();

    /// <summary>
    /// Stores a reward item for each character, which the characters receive at their next entry into the world.
    /// </summary>
    /// <param name="gameContext">The game context.</param>
    /// <param name="characterIds">The ids of the characters.</param>
    /// <param name="itemDefinition">The item definition of the reward.</param>
    /// <returns>The task.</returns>
    public static ValueTask AddPendingRewardsAsync(this IGameContext gameContext, IReadOnlyCollection<Guid> characterIds, ItemDefinition itemDefinition) =>
        CastleSiegeService.AddPendingRewardsAsync(gameContext, characterIds, itemDefinition);

    /// <summary>
    /// Gives the player a new item of the definition in the inventory.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="itemDefinition">The item definition.</param>
    /// <returns><c>true</c> if the player received the item; <c>false</c> if the inventory had no space.</returns>
    public static ValueTask<bool> CanReceiveItemAsync(this Player player, ItemDefinition itemDefinition) =>
        CastleSiegeService.GrantItemAsync(player, itemDefinition);
}
