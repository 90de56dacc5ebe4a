using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic;

/// <summary>
/// Refund master skills whose skill has a <see cref="RENVOLOR.DataModel.Configuration.Skill.MasterDefinition"/> but
/// which the character's class is not qualified for. For each offending skill, the entry is removed and the
/// character is credited <c>entry.Level</c> master points (the skill rank) so it can be
/// re-allocated to the character's current path.
/// </summary>
public static class UnlearnableMasterSkills
{
    /// <summary>
    /// Refunds the master points of all master-tree skills the character does not qualify for.
    /// </summary>
    /// <param name="character">The character in the persistence context.</param>
    /// <param name="context">Persistence context to delete orphan skill entries.</param>
    /// <returns>
    /// The list of refunded skill numbers and the total refunded points. Empty when nothing changed.
    /// </returns>
    public static async ValueTask<(IReadOnlyList<short> Refunded, int Total)> RefundAsync(Character character, IContext context)
    {
        var characterClass = character.CharacterClass;
        // Without a class, qualification cannot be checked, so nothing is refunded.
        if (characterClass is null)
        {
            return (Array.Empty<short>(), 0);
        }

        // Materialized first because the loop below removes entries from LearnedSkills, which
        // would break a live enumeration.
        var toRemove = character
            .LearnedSkills
            .Where(entry =>
            {
                var skill = entry.Skill;
                // Entries without a skill and skills without a master definition are never
                // refunded. This also keeps entry.Skill non-null for the returned numbers.
                return skill is not null && skill.MasterDefinition is not null
                    && !skill.QualifiedCharacters.Contains(characterClass);
            })
            .ToList();
        if (toRemove.Count == 0)
        {
            return (Array.Empty<short>(), 0);
        }

        // Negative levels count as zero, e.g. levels 3, -1 and 5 refund 8 points.
        var total = toRemove.Sum(entry => Math.Max(0, entry.Level));

        foreach (var entry in toRemove)
        {
            character.LearnedSkills.Remove(entry);
            await context.DeleteAsync(entry).ConfigureAwait(false);
        }

        // Clamp to int.MaxValue to avoid an overflow. Realistic totals are in the hundreds.
        character.MasterLevelUpPoints = (int)Math.Min((long)character.MasterLevelUpPoints + total, int.MaxValue);

        return (toRemove.Select(entry => entry.Skill.Number).ToList(), total);
    }
}
