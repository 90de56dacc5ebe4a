using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence.Initialization.Skills;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Lets the Dark Wizard cast Teleport and Soul Barrier, as in the Season 6 and Season 9 server suites,
/// instead of only the Soul Master and Grand Master. Idempotent ( a skill which already qualifies
/// the Dark Wizard is left as it is ).
/// </summary>
[PlugIn]
[Display(
    Name = PlugInName,
    Description = PlugInDescription)]
[Guid("7D3F2A61-C845-4E09-B1A7-5F8E2C94D013")]
public class DarkWizardTeleportSoulBarrierUpdatePlugIn : UpdatePlugInBase
{
    /// <summary>
    /// The skills to qualify the <see cref="CharacterClassNumber.DarkWizard"/> for.
    /// </summary>
    internal static IReadOnlyList<SkillNumber> Skills { get; } = [
        SkillNumber.Teleport,
        SkillNumber.SoulBarrier
    ];

    internal const string PlugInName = "Teleport and Soul Barrier for the Dark Wizard";

    internal const string PlugInDescription = "The Dark Wizard can use Teleport and Soul Barrier, as in the Season 6/9 server suites, " +
                                              "not only the Soul Master and Grand Master.";

    /// <inheritdoc/>
    public override string Name => PlugInName;

    /// <inheritdoc/>
    public override string Description => PlugInDescription;

    /// <inheritdoc/>
    public override string DataInitializationKey => VersionSeasonSix.DataInitialization.Id;

    /// <inheritdoc/>
    public override bool IsMandatory => true;

    /// <inheritdoc/>
    public override DateTime CreatedAt => new(2026, 11, 21, 13, 0, 0, DateTimeKind.Utc);

    /// <inheritdoc/>
    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        // Class numbers are bytes, so the enum value is cast to match.
        var darkWizard = gameConfiguration.CharacterClasses.FirstOrDefault(c => c.Number == (byte)CharacterClassNumber.DarkWizard);
        // Without a Dark Wizard class there is nothing to qualify, so nothing is changed.
        if (darkWizard is null)
        {
            return ValueTask.CompletedTask;
        }

        foreach (var number in Skills)
        {
            // A skill missing from this configuration is skipped, and the other one is still
            // handled.
            var skill = gameConfiguration.Skills.FirstOrDefault(s => s.Number == (short)number);
            // The Contains check keeps the Dark Wizard from being added twice when the update runs
            // again or the host already qualified it.
            if (skill is not null && !skill.QualifiedCharacters.Contains(darkWizard))
            {
                skill.QualifiedCharacters.Add(darkWizard);
            }
        }

        return ValueTask.CompletedTask;
    }
}
