using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic;

/// <summary>
/// Extensions for the <see cref="Character"/>.
/// </summary>
public static class CharacterExtensions
{
    /// <summary>
    /// Gets the level a character needs to move to a place of the given level requirement,
    /// lowered by the warp requirement reduction of its class, e.g. 150 with 20 % gives 120.
    /// </summary>
    /// <param name="character">The character.</param>
    /// <param name="levelRequirement">The level requirement of the place.</param>
    /// <returns>The level requirement for the character.</returns>
    public static int GetEffectiveMoveLevelRequirement(this Character character, int levelRequirement)
    {
        var reductionPercent = Math.Clamp(character.CharacterClass?.LevelWarpRequirementReductionPercent ?? 0, 0, 100);
        return levelRequirement - (levelRequirement * reductionPercent / 100);
    }
}
