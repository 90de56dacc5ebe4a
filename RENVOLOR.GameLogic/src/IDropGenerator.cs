using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic;

/// <summary>
/// Generates what a killed monster drops.
/// </summary>
public interface IDropGenerator
{
    /// <summary>
    /// Generates the drops of a monster which was killed by a player.
    /// </summary>
    /// <param name="monster">The definition of the killed monster.</param>
    /// <param name="gainedExperience">The experience the killer gained.</param>
    /// <param name="player">The killer.</param>
    /// <returns>The dropped items and the dropped money, if any.</returns>
    (IReadOnlyList<Item> Items, uint? Money) GenerateItemDrops(MonsterDefinition monster, int gainedExperience, Player player);
}
