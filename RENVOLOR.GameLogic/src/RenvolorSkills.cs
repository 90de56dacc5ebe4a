using System.Collections.Generic;
using System.Linq;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic
{
    /// <summary>
    /// The block of skill numbers reserved for the RENVOLOR class skills.
    /// Pure static helpers.
    /// </summary>
    public static class RenvolorSkills
    {
        public const short FirstSkillNumber = 700;
        /// <summary>
        /// Both bounds are inclusive, so 700 through 727 covers 28 skill numbers.
        /// </summary>
        public const short LastSkillNumber = 727;

        public static bool IsRenvolorSkill(int skillNumber)
        {
            return skillNumber >= FirstSkillNumber && skillNumber <= LastSkillNumber;
        }

        /// <summary>The letter (A–D, cycling every 4 numbers) a RENVOLOR skill number stands for.</summary>
        public static char GetLetter(int skillNumber)
        {
            // For example, 705 gives 5 % 4 = 1, so 'B', and 727 gives 27 % 4 = 3, so 'D'.
            return (char)('A' + (skillNumber - FirstSkillNumber) % 4);
        }

        /// <summary>The RENVOLOR skills a character class qualifies for, ordered by number.</summary>
        public static IReadOnlyList<Skill> GetSkillsOf(GameConfiguration configuration, CharacterClass characterClass)
        {
            // Materialized into a new list, which is empty when the class qualifies for none.
            return configuration.Skills.Where(s => IsRenvolorSkill(s.Number) && s.QualifiedCharacters.Contains(characterClass)).OrderBy(s => s.Number).ToList();
        }

        /// <summary>Whether <paramref name="character"/> already has <paramref name="skillNumber"/> in its learned-skill list.</summary>
        public static bool HasLearned(Character character, int skillNumber)
        {
            // Entries with a null Skill never match.
            return character.LearnedSkills.Any(entry => entry.Skill?.Number == skillNumber);
        }
    }
}
