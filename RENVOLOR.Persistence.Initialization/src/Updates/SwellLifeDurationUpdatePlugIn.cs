/*
 * Changes the stored duration of two magic effects in the Season 6 configuration. ApplyAsync calls
 * UpdateDuration for each effect number, and each call finds the effect, removes a maximum of
 * exactly 180 and replaces the old energy operand in its related values. Missing effects and
 * values that differ from the old ones are left as they are, so a second run changes nothing.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.Persistence.Initialization.Skills;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Updates Swell Life duration to match the Season 6 server suite.
/// </summary>
[PlugIn]
[Guid("87843ADB-B3AA-4F61-B6DC-34FEBB8EB265")]
[Display(
    ResourceType = typeof(PlugInResources),
    Name = nameof(PlugInResources.SwellLifeDurationUpdatePlugIn_Name),
    Description = nameof(PlugInResources.SwellLifeDurationUpdatePlugIn_Description))]
public class SwellLifeDurationUpdatePlugIn : UpdatePlugInBase
{
    /// <summary>
    /// The operand multiplies total energy, so these constants are reciprocals: with 900 energy the
    /// term is 900 × 1/180 = 5 before and 900 × 1/10 = 90 after.
    /// </summary>
    private const float OldEnergyDivisor = 1f / 180f;
    private const float NewEnergyDivisor = 1f / 10f;

    /// <inheritdoc/>
    public override string DataInitializationKey => VersionSeasonSix.DataInitialization.Id;

    /// <inheritdoc/>
    public override string Name => "Align Swell Life duration with the Season 6 suite";

    /// <inheritdoc/>
    public override string Description => "Updates Swell Life and Swell Life Proficiency duration from 60 + Energy / 180 s (180 s cap) to 60 + Energy / 10 s without a cap, matching the Season 6 server suite.";

    /// <inheritdoc/>
    public override bool IsMandatory => true;

    /// <inheritdoc/>
    public override DateTime CreatedAt => new(2026, 11, 22, 1, 0, 0, DateTimeKind.Utc);

    /// <inheritdoc/>
    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        UpdateDuration(gameConfiguration, MagicEffectNumber.GreaterFortitude);
        UpdateDuration(gameConfiguration, MagicEffectNumber.GreaterFortitudeProficiency);
        return ValueTask.CompletedTask;
    }

    private static void UpdateDuration(GameConfiguration gameConfiguration, MagicEffectNumber effectNumber)
    {
        // Null here means either that no effect has this number or that the effect has no
        // duration; both end the update for this effect.
        var duration = gameConfiguration.MagicEffects.FirstOrDefault(e => e.Number == (short)effectNumber)?.Duration;
        if (duration is null)
        {
            return;
        }

        if (duration.MaximumValue == 180f)
        {
            duration.MaximumValue = null;
        }

        // The operand is compared within 1e-06 rather than with ==, and only the first matching
        // relationship is changed.
        var energyRelationship = duration.RelatedValues.FirstOrDefault(r =>
            r.InputAttribute == Stats.TotalEnergy &&
            r.InputOperator == InputOperator.Multiply &&
            Math.Abs(r.InputOperand - OldEnergyDivisor) < 1e-06f);
        if (energyRelationship is not null)
        {
            energyRelationship.InputOperand = NewEnergyDivisor;
        }
    }
}
