/*
 * Changes two factors of the Dark Lord's attack rate against monsters in the Season 6
 * configuration, in classes 16 and 17. The agility factor goes from 2.5 to 3 and the strength
 * factor from 1/6 to 0.25. Replace edits the existing attribute relationship in place rather than
 * adding a new one. It changes a factor only when the stored value still matches the old one, so
 * values a host has set differently are kept.
 */
using System;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// The Dark Lord's attack rate against monsters went from <c>level * 5 + agility * 2.5 + strength / 6</c>
/// to <c>level * 5 + agility * 3 + strength / 4</c>. Replaces it in-place in the Dark Lord's (classes 16/17) data.
/// </summary>
[PlugIn]
[Display(
    Name = PlugInName,
    Description = PlugInDescription)]
[Guid("8A41D6F0-2B7C-4E95-A3D8-5F06C9B21E74")]
public class DarkLordAttackRateUpdatePlugIn : UpdatePlugInBase
{
    internal const string PlugInName = "Dark Lord attack rate: agility * 3, strength / 4";

    internal const string PlugInDescription = "Sets the Dark Lord's attack rate against monsters to level * 5 + agility * 3 + strength / 4 + command / 10.";

    /// <inheritdoc/>
    public override string Name => PlugInName;

    /// <inheritdoc/>
    public override string Description => PlugInDescription;

    /// <inheritdoc/>
    public override string DataInitializationKey => VersionSeasonSix.DataInitialization.Id;

    /// <inheritdoc/>
    public override bool IsMandatory => true;

    /// <inheritdoc/>
    public override DateTime CreatedAt => new(2026, 11, 20, 13, 0, 0, DateTimeKind.Utc);

    /// <inheritdoc/>
    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        foreach (var characterClass in gameConfiguration.CharacterClasses.Where(c => c.Number is 16 or 17))
        {
            // Each factor is checked on its own, so a class where only one of the two still has
            // its old value gets just that one updated.
            Replace(characterClass, Stats.TotalAgility, 2.5f, 3f);
            Replace(characterClass, Stats.TotalStrength, 1f / 6f, 0.25f);
        }

        return ValueTask.CompletedTask;
    }

    private static void Replace(CharacterClass characterClass, AttributeDefinition input, float oldOperand, float newOperand)
    {
        // Only the first relationship from this input to AttackRatePvm is considered; any further
        // ones are left unchanged.
        var relationship = characterClass.AttributeCombinations
            .FirstOrDefault(r => r.TargetAttribute == Stats.AttackRatePvm && r.InputAttribute == input);
        // The tolerance is needed because 1/6 has no exact float value. For example, a stored
        // 0.1667 is about 3e-5 away from 1/6 and gets replaced, while 0.17 is about 0.003 away and
        // is kept.
        if (relationship is not null && Math.Abs(relationship.InputOperand - oldOperand) < 1e-4f)
        {
            relationship.InputOperand = newOperand;
        }
    }
}
