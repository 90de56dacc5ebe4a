using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Adds the rank 6-9 strengtheners, proficiencies, masteries and passives of the master trees to an
/// existing database.
/// </summary>
/// <remarks>
/// The rank 6-9 active skills and their strengtheners are added by
/// <see cref="RankSixToNineActiveSkillsUpdatePlugIn"/>.
/// </remarks>
[PlugIn]
[Display(Name = PlugInName, Description = PlugInDescription)]
[Guid("048E5879-7F32-40C2-A563-72E9689311EB")]
public class RankSixToNineClassNodesUpdatePlugIn : UpdatePlugInBase
{
    internal const string PlugInName = "Master tree: rank 6-9 class nodes";
    internal const string PlugInDescription =
        "Adds the rank 6-9 strengtheners, proficiencies, masteries and passives of the Season 6/9 server suites' master trees.";

    /// <inheritdoc/>
    public override string Name => PlugInName;

    /// <inheritdoc/>
    public override string Description => PlugInDescription;

    /// <inheritdoc/>
    public override string DataInitializationKey => VersionSeasonSix.DataInitialization.Id;

    /// <inheritdoc/>
    public override bool IsMandatory => true;

    /// <inheritdoc/>
    public override DateTime CreatedAt => new(2026, 12, 04, 13, 00, 00, DateTimeKind.Utc);

    /// <inheritdoc/>
    public override IEnumerable<UpdateDependency> DependsOn =>
        [(UpdateDependency)typeof(MasterPassives314To324UpdatePlugIn).GUID];

    /// <inheritdoc/>
    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        // Depends on the 314-324 master passives update. On a new database, if that update stays
        // pending, this one and the rank 6-9 active skills update stay pending too.
        new VersionSeasonSix.SkillsInitializer(context, gameConfiguration).AddRankSixToNineClassNodes();

        return ValueTask.CompletedTask;
    }
}
