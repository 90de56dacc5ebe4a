using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Raises the Raklion gates' level requirements (240 -&gt; 270) and those of the gates inside the
/// Swamp of Peace (250 -&gt; 400).
/// </summary>
[PlugIn]
[Display(Name = PlugInName, Description = PlugInDescription)]
[Guid("A84E1C37-6F02-4B9D-8E5A-3C71D0F2B6E8")]
public class RaklionSwampGateLevelsUpdatePlugIn : UpdatePlugInBase
{
    internal const string PlugInName = "Raklion and Swamp of Peace gate levels of the Season 6/9 server suites";
    internal const string PlugInDescription =
        "Raklion gates need level 270 (was 240), the gates inside the Swamp of Peace level 400 (was 250), unless the host changed them.";

    /// <summary>
    /// Each entry is (gate number, level expected now, new level). The gate numbers are distinct,
    /// so at most one entry matches a gate.
    /// </summary>
    internal static IReadOnlyList<(short Number, short RequiredLevel, short NewRequiredLevel)> Changes { get; } =
    [
        (274, 250, 400),
        (276, 250, 400),
        (277, 250, 400),
        (279, 250, 400),
        (280, 250, 400),
        (282, 250, 400),
        (283, 250, 400),
        (285, 250, 400),
        (286, 240, 270),
        (288, 240, 270),
        (290, 240, 270),
        (292, 240, 270),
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
    public override DateTime CreatedAt => new(2026, 11, 21, 14, 00, 00, DateTimeKind.Utc);

    /// <inheritdoc/>
    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        // Gates of every map are checked, so a gate number that appears on several maps is changed
        // on each.
        var gates = gameConfiguration.Maps.SelectMany(map => map.EnterGates);
        foreach (var gate in gates)
        {
            // A gate 286 at 240 becomes 270, while one at 250 stays. No new level equals an
            // expected one, so a second run changes nothing.
            foreach (var change in Changes)
            {
                // Only the original value is changed: a gate whose level was already touched by the
                // host keeps it.
                if (gate.Number == change.Number && gate.LevelRequirement == change.RequiredLevel)
                    gate.LevelRequirement = change.NewRequiredLevel;
            }
        }

        return ValueTask.CompletedTask;
    }
}
