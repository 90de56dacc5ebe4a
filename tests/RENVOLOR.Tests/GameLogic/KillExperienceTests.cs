/*
 * Tests the experience a kill gives while a forced happy hour is running, once for a normal
 * character and once for a master character at the maximum level. ArrangeAsync starts the happy
 * hour, sets experience rates and formulas, places one level 20 monster with 100 maximum health on
 * map 1, and creates the killer. A single hit of 150 then kills the monster.
 */
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.PeriodicTasks;
using BasicModel = RENVOLOR.Persistence.BasicModel;

namespace RENVOLOR.Tests.GameLogic;

public class KillExperienceTests
{
    [Fact]
    public async Task AKillDuringTheHappyHourGivesMultipliedExperienceAndLevelsUp()
    {
        var (context, monster, killer) = await ArrangeAsync(false);

        // 150 damage exceeds the monster's 100 maximum health, so the hit is expected to kill it
        // and return true.
        Assert.True(await monster.ReceiveHitAsync(killer, new HitInfo(150, 0, null)));

        // (20 + 25) * 20 / 3 = 300 for a level 20 monster, doubled by the happy hour.
        Assert.Equal(600, killer.SelectedCharacter!.Experience);
        // With the "level * 100" formula, the test expects 600 experience to reach level 6.
        Assert.Equal(6, killer.Level);
        context.GameContext.Dispose();
    }

    [Fact]
    public async Task AMasterCharacterAtTheMaximumLevelGainsMasterExperienceAndMasterLevels()
    {
        var (context, monster, killer) = await ArrangeAsync(true);

        Assert.True(await monster.ReceiveHitAsync(killer, new HitInfo(150, 0, null)));

        // At level 400, the configured maximum, normal experience stays 0 and all 600 points go to
        // master experience. Six master levels give six level-up points.
        Assert.Equal(0, killer.SelectedCharacter!.Experience);
        Assert.Equal(600, killer.SelectedCharacter.MasterExperience);
        Assert.Equal(6, killer.Attributes![Stats.MasterLevel]);
        Assert.Equal(6, killer.SelectedCharacter.MasterLevelUpPoints);
        context.GameContext.Dispose();
    }

    private static async Task<(GameLogicTestContext Context, Monster Monster, Player Killer)> ArrangeAsync(bool master)
    {
        var context = new GameLogicTestContext();
        context.PlugInManager.RegisterPlugIn<IPeriodicTaskPlugIn, HappyHourPlugIn>();
        var happyHour = context.PlugInManager.GetActivePlugInsOf<IPeriodicTaskPlugIn>().OfType<HappyHourPlugIn>().Single();
        // Here the 100 percent bonus gives a multiplier of 2, which doubles the kill's 300
        // experience.
        happyHour.Configuration = new HappyHourConfiguration { TaskDuration = TimeSpan.FromHours(1), ItemDropBonusPercent = 100 };
        // ForceStart followed by ExecuteTaskAsync starts the happy hour before the kill happens.
        happyHour.ForceStart();
        await happyHour.ExecuteTaskAsync(context.GameContext);
        var configuration = context.GameContext.Configuration;
        (configuration.ExperienceRate, configuration.MasterExperienceRate) = (1, 1);
        (configuration.ExperienceFormula, configuration.MasterExperienceFormula) = ("level * 100", "level * 100");
        (configuration.MaximumLevel, configuration.MaximumMasterLevel) = (400, 200);
        configuration.Maps.Add(new BasicModel.GameMapDefinition { Number = 1 });
        var definition = new BasicModel.MonsterDefinition { Number = 7 };
        definition.Attributes.Add(new BasicModel.MonsterAttribute { AttributeDefinition = new AttributeDefinition(Stats.Level.Id, "Level", string.Empty), Value = 20 });
        definition.Attributes.Add(new BasicModel.MonsterAttribute { AttributeDefinition = new AttributeDefinition(Stats.MaximumHealth.Id, "Maximum Health", string.Empty), Value = 100 });
        var map = (await context.GameContext.GetMapAsync(1))!;
        // A one-tile spawn area at (10, 10) holding a single monster.
        var area = new MonsterSpawnArea { GameMap = map.Definition, MonsterDefinition = definition, SpawnTrigger = SpawnTrigger.OnceAtEventStart, Quantity = 1, X1 = 10, X2 = 10, Y1 = 10, Y2 = 10 };
        var monster = new Monster(area, definition, map, context.GameContext.DropGenerator, new BasicMonsterIntelligence(), context.PlugInManager, context.GameContext.PathFinderPool);
        monster.Initialize();
        await map.AddAsync(monster);
        var (killer, _) = await context.CreatePlayerAsync("Hunter");
        if (master)
        {
            // Marking the class as a master class and setting level 400 moves the killer onto the
            // master experience path.
            killer.SelectedCharacter!.CharacterClass = new BasicModel.CharacterClass { IsMasterClass = true };
            killer.Attributes![Stats.Level] = 400;
        }

        return (context, monster, killer);
    }
}
