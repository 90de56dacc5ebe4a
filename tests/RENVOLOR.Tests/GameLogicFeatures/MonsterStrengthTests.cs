/*
 * Tests how the monster attribute scaler raises monster health and damage. A season-wide
 * percentage applies on one map and a per-map percentage on another, and a changed configuration
 * reaches monsters already spawned on every game server that shares the plug-in manager. The
 * scaler is registered both as an object-added-to-map plug-in and as a periodic task. This lets
 * the test check the values right after spawning and again after ExecuteTaskAsync has run for each
 * game context. Configure wraps a settings object in a persistent plug-in configuration and
 * applies it through the plug-in manager.
 */
using System.Reflection;
using Microsoft.Extensions.Logging.Abstractions;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Tests.GameLogic;
using BasicModel = RENVOLOR.Persistence.BasicModel;

namespace RENVOLOR.Tests.GameLogicFeatures;

public class MonsterStrengthTests
{
    [Fact]
    public async Task MonstersGetStrongerByTheSeasonPercentageOrTheirMapsAndAtOnceWhenItChanges()
    {
        var context = new GameLogicTestContext();
        // One definition is shared by the spawns of both maps, with base values of 100 maximum
        // health and 10 maximum physical base damage.
        var definition = new BasicModel.MonsterDefinition { Number = 3, IsActive = true, ObjectKind = NpcObjectKind.Monster };
        definition.Attributes.Add(new BasicModel.MonsterAttribute { AttributeDefinition = new AttributeDefinition(Stats.MaximumHealth.Id, "Maximum Health", string.Empty), Value = 100 });
        definition.Attributes.Add(new BasicModel.MonsterAttribute { AttributeDefinition = new AttributeDefinition(Stats.MaximumPhysBaseDmg.Id, "Maximum Phys Base Dmg", string.Empty), Value = 10 });
        foreach (short number in new short[] { 1, 2 })
        {
            var mapDefinition = new BasicModel.GameMapDefinition { Number = number };
            // A spawn area of the single point 10,10 with quantity 1 puts exactly one monster on
            // each map, which the Single calls below depend on.
            mapDefinition.MonsterSpawns.Add(new BasicModel.MonsterSpawnArea { GameMap = mapDefinition, MonsterDefinition = definition, SpawnTrigger = SpawnTrigger.Automatic, Quantity = 1, X1 = 10, X2 = 10, Y1 = 10, Y2 = 10 });
            context.GameContext.Configuration.Maps.Add(mapDefinition);
        }

        context.PlugInManager.RegisterPlugIn<IObjectAddedToMapPlugIn, MonsterAttributeScaler>();
        context.PlugInManager.RegisterPlugIn<IPeriodicTaskPlugIn, MonsterAttributeScaler>();
        // Season values are 50 percent for health and 20 percent for damage, and map 2 has its own
        // 100 percent entry.
        Configure(context, new MonsterAttributeScalerConfiguration { HealthPercent = 50, DamagePercent = 20, Maps = { new() { MapNumber = 2, Percent = 100 } } });

        var seasonMonster = (await context.GameContext.GetMapAsync(1))!.GetAttackableNpcs().OfType<Monster>().Single();
        var mapMonster = (await context.GameContext.GetMapAsync(2))!.GetAttackableNpcs().OfType<Monster>().Single();

        // Map 1 uses the season values: 100 × 1.5 = 150 health and 10 × 1.2 = 12 damage.
        Assert.Equal((150, 12), (seasonMonster.Health, (int)seasonMonster.Attributes[Stats.MaximumPhysBaseDmg]));
        // Map 2's 100 percent applies to both values: 100 × 2 = 200 health and 10 × 2 = 20 damage.
        Assert.Equal((200, 20), (mapMonster.Health, (int)mapMonster.Attributes[Stats.MaximumPhysBaseDmg]));

        // A second game server of the host shares the plug-in manager; its monsters follow the change as well.
        var otherServer = new GameContext(context.GameContext.Configuration, DispatchProxy.Create<IPersistenceContextProvider, GameLogicTestContext.UnusedPersistence>(), context.PlugInManager, NullLoggerFactory.Instance);
        // This monster spawns on the second server while the first configuration is still in
        // force.
        var otherMonster = (await otherServer.GetMapAsync(1))!.GetAttackableNpcs().OfType<Monster>().Single();

        // The new settings hold only AllStatsPercent 10 and no map entries, so monsters on both
        // maps now scale by 10 percent.
        Configure(context, new MonsterAttributeScalerConfiguration { AllStatsPercent = 10 });
        foreach (var gameContext in new[] { context.GameContext, otherServer })
        {
            // The periodic task runs once for each game context, updating the monsters of that
            // context.
            await context.PlugInManager.GetActivePlugInsOf<MonsterAttributeScaler>().Single().ExecuteTaskAsync(gameContext);
        }

        // Scaling starts again from the definition values rather than from the previous result:
        // 100 × 1.1 = 110 and 10 × 1.1 = 11.
        Assert.Equal((110, 11), (seasonMonster.Health, (int)seasonMonster.Attributes[Stats.MaximumPhysBaseDmg]));
        // The map 2 monster falls from 200 to 110, and the monster on the second server follows
        // the change as well.
        Assert.Equal((110, 110), (mapMonster.Health, otherMonster.Health));
        context.GameContext.Dispose();
        otherServer.Dispose();
    }

    /// <summary>
    /// SetConfiguration serializes the settings into the persistent configuration, and
    /// ConfigurePlugIn applies it under the scaler's type GUID.
    /// </summary>
    private static void Configure(GameLogicTestContext context, MonsterAttributeScalerConfiguration settings)
    {
        var configuration = new BasicModel.PlugInConfiguration { TypeId = typeof(MonsterAttributeScaler).GUID, IsActive = true };
        configuration.SetConfiguration(settings);
        context.PlugInManager.ConfigurePlugIn(configuration.TypeId, configuration);
    }
}
