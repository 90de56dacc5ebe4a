/*
 * Checks that a monster killed by a player dies, records its killer, leaves the map and drops an
 * item from its drop group. The test builds the map, the item, the monster definition with level
 * and health attributes and a single drop group by hand. It then places one monster on the map and
 * hits it once with more damage than its health.
 */
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.NPC;
using BasicModel = RENVOLOR.Persistence.BasicModel;

namespace RENVOLOR.Tests.GameLogic;

public class MonsterDropTests
{
    [Fact]
    public async Task KilledMonsterDropsItsGroupItemOnTheMap()
    {
        var context = new GameLogicTestContext();
        var configuration = context.GameContext.Configuration;
        configuration.Maps.Add(new BasicModel.GameMapDefinition { Number = 1 });
        var sword = new BasicModel.ItemDefinition { IsActive = true, Width = 1, Height = 1 };
        configuration.Items.Add(sword);
        // At most one drop is allowed, so the map is expected to hold a single dropped item
        // afterwards.
        var definition = new BasicModel.MonsterDefinition { Number = 7, NumberOfMaximumItemDrops = 1 };

        // A loaded configuration holds its own instances of the attribute definitions, with the ids of Stats.
        var level = new AttributeDefinition(Stats.Level.Id, "Level", string.Empty);
        // Maximum health 100 is what the hit of 150 below has to exceed.
        var health = new AttributeDefinition(Stats.MaximumHealth.Id, "Maximum Health", string.Empty);
        definition.Attributes.Add(new BasicModel.MonsterAttribute { AttributeDefinition = level, Value = 20 });
        definition.Attributes.Add(new BasicModel.MonsterAttribute { AttributeDefinition = health, Value = 100 });
        // A chance of 1 with a minimum level of 10 lets the group apply to this level-20 monster
        // on every kill.
        var group = new BasicModel.DropItemGroup { Chance = 1, MinimumMonsterLevel = 10 };
        group.PossibleItems.Add(sword);
        definition.DropItemGroups.Add(group);

        var map = (await context.GameContext.GetMapAsync(1))!;
        // The spawn area is a single cell at 10,10, with one monster spawned once.
        var area = new MonsterSpawnArea { GameMap = map.Definition, MonsterDefinition = definition, SpawnTrigger = SpawnTrigger.OnceAtEventStart, Quantity = 1, X1 = 10, X2 = 10, Y1 = 10, Y2 = 10 };
        var monster = new Monster(area, definition, map, context.GameContext.DropGenerator, new BasicMonsterIntelligence(), context.PlugInManager, context.GameContext.PathFinderPool);
        // The monster is initialized before it is added to the map.
        monster.Initialize();
        await map.AddAsync(monster);
        var (killer, _) = await context.CreatePlayerAsync("Killer");

        // One hit of 150 is above the 100 health, so this single hit is expected to kill and
        // return true.
        Assert.True(await monster.ReceiveHitAsync(killer, new HitInfo(150, 0, null)));

        Assert.False(monster.IsAlive);
        Assert.Equal("Killer", monster.LastDeath?.KillerName);
        Assert.DoesNotContain(monster, map.Objects);
        // The one dropped object must carry the sword definition from the group.
        Assert.Same(sword, Assert.Single(map.Objects.OfType<DroppedItem>()).Item.Definition);
    }
}
