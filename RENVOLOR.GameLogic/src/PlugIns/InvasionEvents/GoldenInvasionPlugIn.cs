/*
 * Golden invasion event that reuses the shared simple invasion flow, supplying only its own
 * default configuration, the map event type, the announced monster id and the maps the event is
 * shown on.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.InvasionEvents;

/// <summary>Golden Invasion event — golden monsters swarm the world.</summary>
[PlugIn]
[Display(ResourceType = typeof(PlugInResources), Name = nameof(PlugInResources.GoldenInvasionPlugIn_Name), Description = nameof(PlugInResources.GoldenInvasionPlugIn_Description))]
[Guid("06D18A9E-2919-4C17-9DBC-6E4F7756495C")]
public sealed class GoldenInvasionPlugIn : SimpleInvasionPlugIn
{
    /// <summary>
    /// The defaults are passed to the base as a factory rather than as a ready object.
    /// </summary>
    public GoldenInvasionPlugIn() : base(() => InvasionConfigurationDefaults.Golden) { }

    protected override MapEventType? EventType => MapEventType.GoldenDragonInvasion;
    protected override ushort? AnnouncedMonsterId => 79;

    /// <summary>The maps the event is shown on.</summary>
    protected override IReadOnlyList<ushort> EventDisplayMapIds => [0x00, 0x03, 0x02];
}
