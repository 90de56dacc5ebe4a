/*
 * Raises the level needed for the warp entry with index WarpIndex in the Season 6 configuration
 * from 190 to 300. The change is made only while the stored value is still exactly 190. Any other
 * value is treated as a host's own choice and left as it is, and running the update again after it
 * has been applied changes nothing.
 */
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// The Crywolf warp needs level 300 ( was 190 ). Idempotent ( a host which changed it is left alone ).
/// </summary>
[PlugIn]
[Display(
    Name = PlugInName,
    Description = PlugInDescription)]
[Guid("D2A9E741-0B53-4F8C-86E1-5C3F7A90B24D")]
public class CrywolfWarpLevelUpdatePlugIn : UpdatePlugInBase
{
    internal const string PlugInName = "Crywolf warp level of the Season 6 server suite";

    internal const string PlugInDescription = "The Crywolf warp needs level 300 (was 190), unless the host changed it.";

    internal const int WarpIndex = 26;

    /// <inheritdoc/>
    public override string Name => PlugInName;

    /// <inheritdoc/>
    public override string Description => PlugInDescription;

    /// <inheritdoc/>
    public override string DataInitializationKey => VersionSeasonSix.DataInitialization.Id;

    /// <inheritdoc/>
    public override bool IsMandatory => true;

    /// <inheritdoc/>
    public override DateTime CreatedAt => new(2026, 11, 21, 16, 20, 0, DateTimeKind.Utc);

    /// <inheritdoc/>
    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        var warp = gameConfiguration.WarpList.FirstOrDefault(w => w.Index == WarpIndex);
        // Example: 190 becomes 300, while 250 or 300 stays the same. If no warp has this index,
        // nothing is changed.
        if (warp is not null && warp.LevelRequirement == 190)
        {
            warp.LevelRequirement = 300;
        }

        return ValueTask.CompletedTask;
    }
}
