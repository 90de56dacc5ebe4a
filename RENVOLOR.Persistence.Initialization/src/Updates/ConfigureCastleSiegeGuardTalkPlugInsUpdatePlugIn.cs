/*
 * Updates the Season 6 configuration so that one guard monster becomes a passive NPC and two NPC
 * talk plug-ins for Castle Siege are set up. ApplyAsync looks up the monster numbered GuardNumber
 * and, if it exists, strips its combat and movement settings in MakePassive. It then passes each
 * talk plug-in to Configure, which finds or creates that plug-in's stored configuration and
 * overwrites its settings with the plug-in's defaults. The update declares the Castle Siege data
 * update and the Season 6 NPC talk configuration update as its dependencies.
 */
using System.Runtime.InteropServices;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.CastleSiege;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Turns the guard at the bridge of the Castle Siege map into a guardsman which
/// opens the Castle Siege registration window (like the one in Noria), and the
/// one at the Land of Trials entrance into a passive NPC which opens the
/// Land of Trials dialog.
/// </summary>
[PlugIn]
[Display(
    Name = nameof(PlugInResources.ConfigureCastleSiegeGuardTalkPlugInsUpdatePlugIn_Name),
    Description = nameof(PlugInResources.ConfigureCastleSiegeGuardTalkPlugInsUpdatePlugIn_Description),
    ResourceType = typeof(PlugInResources))]
[Guid("0B9D1938-0A3F-41D3-B5F1-1BAA1512BE6F")]
public class ConfigureCastleSiegeGuardTalkPlugInsUpdatePlugIn : UpdatePlugInBase
{
    internal const string PlugInName = "Configure Castle Siege guards";

    internal const string PlugInDescription = "The guardsmen at the bridge of the Castle Siege map open the registration window, and the guard at " +
                                              "the Land of Trials entrance becomes a passive NPC which opens the Land of Trials dialog.";

    /// <summary>
    /// Number of the monster definition that MakePassive turns into a passive NPC.
    /// </summary>
    private const short GuardNumber = 220;

    /// <inheritdoc/>
    public override string Name => PlugInName;

    /// <inheritdoc/>
    public override string Description => PlugInDescription;

    /// <inheritdoc/>
    public override string DataInitializationKey => VersionSeasonSix.DataInitialization.Id;

    /// <inheritdoc/>
    public override bool IsMandatory => true;

    /// <inheritdoc/>
    public override DateTime CreatedAt => new(2026, 10, 21, 18, 0, 0, DateTimeKind.Utc);

    /// <inheritdoc/>
    public override IEnumerable<UpdateDependency> DependsOn => [
        typeof(AddCastleSiegeDataUpdatePlugIn).GUID,
        typeof(ConfigureNpcTalkPlugInsPlugInSeason6).GUID
    ];

    /// <inheritdoc/>
    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        // A configuration without this monster is not an error: the passive step is skipped, and
        // both plug-in configurations are still written.
        var guard = gameConfiguration.Monsters.FirstOrDefault(monster => monster.Number == GuardNumber);
        if (guard is not null)
        {
            MakePassive(guard);
        }

        // Both calls run on every apply, so settings a host edited on either plug-in are replaced
        // by the defaults each time.
        Configure(context, gameConfiguration, new CastleSiegeRegistrationGuardsmanTalkPlugIn());
        Configure(context, gameConfiguration, new CastleSiegeLandOfTrialsGuardTalkPlugIn());
        return ValueTask.CompletedTask;
    }

    private static void MakePassive(MonsterDefinition guard)
    {
        // A passive NPC with no intelligence type and zero ranges and delays does not move, look
        // for targets or attack.
        guard.ObjectKind = NpcObjectKind.PassiveNpc;
        guard.IntelligenceTypeName = null;
        guard.MoveRange = 0;
        guard.AttackRange = 0;
        guard.ViewRange = 0;
        guard.MoveDelay = TimeSpan.Zero;
        guard.AttackDelay = TimeSpan.Zero;
        guard.RespawnDelay = TimeSpan.Zero;
        guard.NumberOfMaximumItemDrops = 0;

        // ToList takes a snapshot first, so removing entries does not change the collection being
        // enumerated.
        foreach (var attribute in guard.Attributes.ToList())
        {
            guard.Attributes.Remove(attribute);
        }
    }

    /// <summary>
    /// Creates (or reuses) an active NPC talk plug-in configuration and sets its default configuration.
    /// </summary>
    private static void Configure(IContext context, GameConfiguration gameConfiguration, NpcTalkPlugInBase plugIn)
    {
        // The GUID comes from the Guid attribute on the plug-in class, and stored configurations
        // are matched to plug-ins by this TypeId.
        var typeId = plugIn.GetType().GUID;
        var configuration = gameConfiguration.PlugInConfigurations.FirstOrDefault(c => c.TypeId == typeId);
        if (configuration is null)
        {
            // The new configuration's own id is set to the same GUID, so it has a fixed id instead
            // of a generated one, and it starts active.
            configuration = context.CreateNew<PlugInConfiguration>();
            GuidHelper.SetGuid(configuration, typeId);
            configuration.TypeId = typeId;
            configuration.IsActive = true;
            gameConfiguration.PlugInConfigurations.Add(configuration);
        }

        // An existing configuration keeps its IsActive flag, so a plug-in a host deactivated stays
        // off, but its settings are still replaced.
        configuration.SetConfiguration(plugIn.CreateDefaultConfig(gameConfiguration),
            new ConfigureNpcTalkPlugInsPlugInBase.IdReferenceHandler());
    }
}
