using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence.Initialization.Skills;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Gives the Rage Fighter's master skills that add poison, lightning and ice resistance the same
/// 1.2-9.0 <c>AddResistance</c> formula as the equivalent skills of the other classes, instead of one
/// hundredth of that (0.012-0.09).
/// </summary>
[PlugIn]
[Display(Name = PlugInName, Description = PlugInDescription)]
[Guid("5E0B7C21-9A43-4F18-B6D2-3C8E1A7F4D90")]
public class RageFighterResistanceMasterSkillsUpdatePlugIn : UpdatePlugInBase
{
    internal const string PlugInName = "Rage Fighter resistance master skills";
    internal const string PlugInDescription =
        "The Rage Fighter's poison, lightning and ice resistance master skills add 1.2 to 9.0 resistance " +
        "(was a hundredth of it), like the other classes.";

    internal static readonly SkillNumber[] Skills =
    [
        SkillNumber.IncreasePoisonResistance,
        SkillNumber.IncreaseLightningResistance,
        SkillNumber.IncreaseIceResistance
    ];

    /// <inheritdoc/>
    public override string Name => PlugInName;

    /// <inheritdoc/>
    public override string Description => PlugInDescription;

    /// <inheritdoc/>
    public override string DataInitializationKey => VersionSeasonSix.DataInitialization.Id;

    /// <inheritdoc/>
    public override bool IsMandatory => true;

    /// <inheritdoc/>
    public override DateTime CreatedAt => new(2026, 11, 21, 21, 00, 00, DateTimeKind.Utc);

    /// <inheritdoc/>
    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        // The new formula is the old string without the trailing "* 0.01", so every level's value
        // is 100 times the old one: 0.012 becomes 1.2. A changed formula no longer matches, so a
        // second run does nothing.
        foreach (var number in Skills)
        {
            // A skill missing from the configuration, or one without a master definition, is
            // skipped.
            var masterDefinition = gameConfiguration.Skills.FirstOrDefault(skill => skill.Number == (short)number)
                ?.MasterDefinition;
            if (masterDefinition is null)
                continue;

            // Only the exact value the data initialization set is changed: a host with their own
            // formula keeps it.
            if (masterDefinition.ValueFormula == "(1 + (((((((level - 30) ^ 3) + 25000) / 499) / 50) * 100) / 12)) * 0.01")
                masterDefinition.ValueFormula = "(1 + (((((((level - 30) ^ 3) + 25000) / 499) / 50) * 100) / 12))";
        }

        return ValueTask.CompletedTask;
    }
}
