/*
 * Mandatory update plug-in that adds the rank 6-9 active skills by delegating to the season six
 * skills initializer. It declares a dependency on the class-nodes update by that type's GUID.
 * Because of this dependency, when this update runs on a new database and the class-nodes update
 * is left pending there, DeterminePending marks this update pending as well.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Adds the rank 6-9 active skills of the master trees and their strengtheners to an existing database.
/// </summary>
[PlugIn]
[Display(Name = PlugInName, Description = PlugInDescription)]
[Guid("A260692D-334A-45CC-A730-2AF0682B0608")]
public class RankSixToNineActiveSkillsUpdatePlugIn : UpdatePlugInBase
{
    internal const string PlugInName = "Master tree: rank 6-9 active skills";
    internal const string PlugInDescription =
        "Adds the rank 6-9 active skills of the Season 6/9 server suites' master trees and their strengtheners.";

    /// <inheritdoc/>
    public override string Name => PlugInName;

    /// <inheritdoc/>
    public override string Description => PlugInDescription;

    /// <inheritdoc/>
    public override string DataInitializationKey => VersionSeasonSix.DataInitialization.Id;

    /// <inheritdoc/>
    public override bool IsMandatory => true;

    /// <inheritdoc/>
    public override DateTime CreatedAt => new(2026, 12, 04, 22, 00, 00, DateTimeKind.Utc);

    /// <inheritdoc/>
    public override IEnumerable<UpdateDependency> DependsOn =>
        [(UpdateDependency)typeof(RankSixToNineClassNodesUpdatePlugIn).GUID];

    /// <inheritdoc/>
    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        // A fresh initializer is built on the same context and configuration, so the skills it
        // creates belong to this context; this plug-in adds nothing beyond that call.
        new VersionSeasonSix.SkillsInitializer(context, gameConfiguration).AddRankSixToNineActiveSkills();

        return ValueTask.CompletedTask;
    }
}
