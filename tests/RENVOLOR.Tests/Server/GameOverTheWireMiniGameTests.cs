/*
 * Runs two Blood Castle tests against a MiniGameContext. The first builds an unsaved definition on
 * the player's map and checks the entry rules in order: too low a level, then a fee the player
 * cannot pay, then success with the fee taken. The second stores a definition with spawn wave 9, a
 * change event after one kill, a coin reward for rank 1 and ranking statistics, together with the
 * monster that wave spawns and a damage skill. It then plays through entry, start, the kill, the
 * end, the reward, the return to map 0 and the leaderboard row.
 */
namespace RENVOLOR.Tests.Server;

using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.MiniGames;
using RENVOLOR.Persistence;
using RENVOLOR.Tests.EntityFramework;
using static RENVOLOR.Tests.Server.GameOverTheWireTests;
using BasicModel = RENVOLOR.Persistence.BasicModel;

/// <summary>
/// A mini game's definition played over the wire, as <see cref="GameOverTheWireTests"/> starts the server.
/// </summary>
[Collection(nameof(ServerStartTests))]
public sealed class GameOverTheWireMiniGameTests(GameOverTheWireTests.Server server) : IClassFixture<GameOverTheWireTests.Server>
{
    private readonly GameOverTheWireTests _wire = new(server);

    [DatabaseFact]
    public async Task EntryIsRefusedUnderTheLevelAndWithoutTheFeeThenTheFeeIsTaken()
    {
        var context = this._wire.GameServer.Context;
        await using var client = await this._wire.EnterWorldAsync("bcentry", "Entrant");
        var player = await this._wire.PlayerAsync("Entrant");
        // Game level 5 is the last number in the "minigame:0:5" steps. The minimum character level
        // is 10 and the fee is 50,000,000.
        var definition = new BasicModel.MiniGameDefinition { Type = MiniGameType.BloodCastle, GameLevel = 5, MinimumCharacterLevel = 10, EntranceFee = 50_000_000 };
        var game = new MiniGameContext(definition, context, player.CurrentMap!);
        await game.OpenEntranceAsync();

        await client.SendStepAsync("minigame:0:5");
        Assert.Equal("Blood Castle enter result: CharacterLevelTooLow", await ReceiveAsync(client, "Blood Castle"));
        // Setting the level to exactly the minimum of 10 passes the level check, so the next
        // refusal is about the fee.
        player.Attributes![Stats.Level] = 10;
        await client.SendStepAsync("minigame:0:5");
        Assert.Equal("Blood Castle enter result: Failed", await ReceiveAsync(client, "Blood Castle"));
        Assert.Equal("Message (1): Not enough money to enter.", await ReceiveAsync(client, "Message (1)"));
        // After the 50,000,000 is added and then paid as the fee, the reported money equals this
        // value again.
        var money = player.Money;
        player.TryAddMoney(50_000_000);
        await client.SendStepAsync("minigame:0:5");
        Assert.Equal($"Message (4): money: {money}", await ReceiveAsync(client, "Message (4): money"));
        Assert.Equal("Blood Castle enter result: Success", await ReceiveAsync(client, "Blood Castle"));
        // Ends the game before the test returns.
        await game.EndAsync(null, []);
    }

    [DatabaseFact]
    public async Task TheWaveComesItsKillReachesTheEventAndTheFinisherIsRewardedAndRanked()
    {
        var context = this._wire.GameServer.Context;
        await using var client = await this._wire.EnterWorldAsync("bcplay", "Defender");
        var player = await this._wire.PlayerAsync("Defender");
        var noria = context.Configuration.Maps.Single(m => m.Number == 3);
        MiniGameDefinition definition;
        using (var configuration = context.PersistenceContextProvider.CreateNewContext())
        {
            // The definition is stored because the leaderboard is queried by its id at the end. A
            // duration of 5 minutes appears as "300 s left".
            definition = configuration.CreateNew<MiniGameDefinition>();
            (definition.Name, definition.Type, definition.GameLevel, definition.GameDuration, definition.SaveRankingStatistics) = ("Castle", MiniGameType.BloodCastle, 6, TimeSpan.FromMinutes(5), true);
            // Wave 9 is tied to the spawn area's WaveNumber 9 below.
            var wave = configuration.CreateNew<MiniGameSpawnWave>();
            (wave.WaveNumber, wave.Message) = (9, "The guards come");
            definition.SpawnWaves.Add(wave);
            // One kill fires this event, which matches the "0/1 killed" state line.
            var changeEvent = configuration.CreateNew<MiniGameChangeEvent>();
            (changeEvent.NumberOfKills, changeEvent.Message) = (1, "The gate opens");
            definition.ChangeEvents.Add(changeEvent);
            // Rank 1 on success earns 100 coins, checked against WCoinC at the end.
            var reward = configuration.CreateNew<MiniGameReward>();
            (reward.Rank, reward.RewardType, reward.RewardAmount, reward.RequiredSuccess) = (1, MiniGameRewardType.Coin, 100, MiniGameSuccessFlags.Success);
            definition.Rewards.Add(reward);
            var skill = configuration.CreateNew<Skill>();
            (skill.Number, skill.Range, skill.AttackDamage) = (1, 10, 60);
            var monster = configuration.CreateNew<MonsterDefinition>();
            (monster.Number, monster.Designation, monster.ObjectKind, monster.IsActive) = (82, "Castle guard", NpcObjectKind.Monster, true);
            var health = configuration.CreateNew<MonsterAttribute>();
            (health.AttributeDefinition, health.Value) = (Stats.MaximumHealth, 100f);
            monster.Attributes.Add(health);
            var area = configuration.CreateNew<MonsterSpawnArea>();
            (area.MonsterDefinition, area.GameMap, area.Quantity, area.SpawnTrigger, area.WaveNumber) = (monster, noria, 1, SpawnTrigger.Event, 9);
            (area.X1, area.X2, area.Y1, area.Y2) = (121, 121, 120, 120);
            noria.MonsterSpawns.Add(area);
            await configuration.SaveChangesAsync();
            await player.SkillList!.AddLearnedSkillAsync(skill);
            definition.Entrance = new BasicModel.ExitGate { Map = noria, X1 = 120, X2 = 120, Y1 = 120, Y2 = 120 };
        }

        var game = new MiniGameContext(definition, context, (await context.GetMapAsync(3))!);
        await game.OpenEntranceAsync();
        // Game level 6 in the step matches the definition's GameLevel.
        await client.SendStepAsync("minigame:0:6");
        Assert.Equal("Blood Castle enter result: Success", await ReceiveAsync(client, "Blood Castle"));
        Assert.Equal("Defender entered the world: map 3 at 120,120", await ReceiveAsync(client, "Defender entered"));
        // This is the coin balance before the game, the base for the 100-coin reward.
        var coins = player.Account!.WCoinC;
        await game.StartAsync();
        Assert.Equal("Mini game state BloodCastleStarted: 300 s left, 0/1 killed", await ReceiveAsync(client, "Mini game state"));
        Assert.Equal("Message (0): The guards come", await ReceiveAsync(client, "Message (0)"));

        // Casts skill 1 at monster 82 until a "Message (0)" line arrives, up to five casts. Each
        // cast reads the next line starting with "Message (", which also catches the skill
        // results.
        var line = string.Empty;
        for (var cast = 0; cast < 5 && !line.StartsWith("Message (0)"); cast++)
        {
            await client.SendStepAsync("skill:1:82");
            line = await ReceiveAsync(client, "Message (");
        }

        Assert.Equal("Message (0): The gate opens", line);
        // The single kill ends the game, and its last state line shows 0 s left and 0/0 killed.
        Assert.Equal("Mini game state BloodCastleEnded: 0 s left, 0/0 killed", await ReceiveAsync(client, "Mini game state BloodCastleEnded"));
        Assert.Equal("Message (1): Castle: place 1 with 1 kill(s), success", await ReceiveAsync(client, "Message (1): Castle"));
        Assert.Equal("Message (1): Reward: 100 coin(s)", await ReceiveAsync(client, "Message (1): Reward"));
        // After the game the player is sent back to map 0.
        Assert.StartsWith("Defender entered the world: map 0", await ReceiveAsync(client, "Defender entered"));
        Assert.Equal(coins + 100, player.Account.WCoinC);
        // A fresh player context reads the stored ranking. Its one row gives the Defender a total
        // score of 1, the single kill.
        using var playerContext = context.PersistenceContextProvider.CreateNewPlayerContext(context.Configuration);
        var row = Assert.Single(await playerContext.GetMiniGameLeaderboardAsync([definition.GetId()], null, 10));
        Assert.Equal(("Defender", 1L), (row.CharacterName, row.TotalScore));
    }
}
