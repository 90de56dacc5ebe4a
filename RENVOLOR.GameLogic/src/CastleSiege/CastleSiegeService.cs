using RENVOLOR.DataModel.Configuration.Items;

namespace RENVOLOR.GameLogic.CastleSiege;

/// <summary>
/// Provides Castle Siege service behavior.
/// </summary>
public sealed partial class CastleSiegeService
{
    /// <summary>
    /// Gives the player a new item of the definition in the inventory.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="itemDefinition">The item definition.</param>
    /// <returns><c>true</c> if the player received the item.</returns>
    internal static ValueTask<bool> GrantItemAsync(Player player, ItemDefinition itemDefinition) => TryGrantLordItemAsync(player, itemDefinition);

    /// <summary>
    /// Stores a pending reward item for each character.
    /// </summary>
    /// <param name="gameContext">The game context.</param>
    /// <param name="characterIds">The ids of the characters.</param>
    /// <param name="itemDefinition">The item definition.</param>
    /// <returns>The task.</returns>
    internal static ValueTask AddPendingRewardsAsync(IGameContext gameContext, IReadOnlyCollection<Guid> characterIds, ItemDefinition itemDefinition) =>
        CreateLordRewardsAsync(gameContext, characterIds, itemDefinition);
}
