/*
 * Update plug-in that looks up magic effect 132 in the configuration and points each of its PvP
 * power-up definitions that target the PvM defense rate at the PvP defense rate attribute instead.
 * If the effect or the PvP defense rate attribute is missing from the configuration, nothing is
 * changed.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Makes Phoenix Shot's <c>decrease block</c> against a player (effect 132) lower the PvP defense
/// rate instead of the defense rate against monsters.
/// </summary>
[PlugIn]
[Display(Name = PlugInName, Description = PlugInDescription)]
[Guid("C17D4A06-83E2-4B5F-9A61-E2B05F3D8C47")]
public class PhoenixShotPvpBlockUpdatePlugIn : UpdatePlugInBase
{
    /// <summary>
    /// The constants feed both the Display attribute and the Name and Description overrides, so the
    /// two always show the same text.
    /// </summary>
    internal const string PlugInName = "Phoenix Shot: PvP block decrease";
    internal const string PlugInDescription =
        "Phoenix Shot's decrease block against a player lowers the PvP defense rate (it lowered the rate against monsters).";

    /// <inheritdoc/>
    public override string Name => PlugInName;

    /// <inheritdoc/>
    public override string Description => PlugInDescription;

    /// <inheritdoc/>
    public override string DataInitializationKey => VersionSeasonSix.DataInitialization.Id;

    /// <inheritdoc/>
    public override bool IsMandatory => true;

    /// <inheritdoc/>
    public override DateTime CreatedAt => new(2026, 11, 21, 21, 20, 0, DateTimeKind.Utc);

    /// <inheritdoc/>
    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        // The effect is found by its number only; if no effect has number 132, the update
        // completes without touching the configuration.
        var effect = gameConfiguration.MagicEffects.FirstOrDefault(effect => effect.Number == 132);
        if (effect is not null)
        {
            // The new target is the configuration's own attribute object that equals
            // Stats.DefenseRatePvp, not the static Stats instance.
            var defenseRatePvp = gameConfiguration.Attributes.FirstOrDefault(attribute => attribute == Stats.DefenseRatePvp);
            if (defenseRatePvp is not null)
            {
                // Only the PvP definitions are scanned, and only those aimed at the PvM defense
                // rate are retargeted; the effect's other definitions keep their targets.
                foreach (var definition in effect.PowerUpDefinitionsPvp
                             .Where(definition => definition.TargetAttribute == Stats.DefenseRatePvm))
                    definition.TargetAttribute = defenseRatePvp;
            }
        }

        // All work is synchronous, so an already completed task is returned.
        return ValueTask.CompletedTask;
    }
}
