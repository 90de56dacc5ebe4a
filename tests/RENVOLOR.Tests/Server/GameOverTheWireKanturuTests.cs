/*
 * Plays a Kanturu mini game from start to finish with two connected clients. The test adds two
 * monsters on map 3 that spawn only through events, one for wave 1 and one for wave 2, plus a
 * damage skill. It then builds a KanturuContext with a transition phase followed by a nightmare
 * phase, and lets both clients enter through the mini game step. Killing the wave's Guard moves
 * the players to the transition's entry point and brings the nightmare phase. Killing the
 * Nightmare wins it. KillAsync is the shared helper that keeps casting until a monster's reported
 * health reaches 0.
 */
namespace RENVOLOR.Tests.Server;

using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.MiniGames.Kanturu;
using RENVOLOR.Tests.EntityFramework;
using static RENVOLOR.Tests.Server.GameOverTheWireTests;
using BasicModel = RENVOLOR.Persistence.BasicModel;

/// <summary>
/// A Kanturu game over the wire, as <see cref="GameOverTheWireTests"/> starts the server.
/// </summary>
[Collection(nameof(ServerStartTests))]
public sealed class GameOverTheWireKanturuTests(GameOverTheWireTests.Server server) : IClassFixture<GameOverTheWireTests.Server>
{
    /// <summary>
    /// Wraps the fixture's started server; the test calls its EnterWorldAsync and GameServer.
    /// </summary>
    private readonly GameOverTheWireTests _wire = new(server);

    [DatabaseFact]
    public async Task PlayersKillTheWaveAreMovedByTheTransitionSeeTheNightmarePhaseAndWinItByKillingTheNightmare()
    {
        var context = this._wire.GameServer.Context;
        var noria = context.Configuration.Maps.Single(m => m.Number == 3);
        Skill skill;
        using (var configuration = context.PersistenceContextProvider.CreateNewContext())
        {
            // Each tuple is monster number, designation, wave and X. The Guard spawns in wave 1 at
            // 101,100 and the Nightmare in wave 2 at 104,100. Each is only one tile from where the
            // players stand at that point: 100,100 at entry and 103,100 after the transition.
            foreach (var (number, name, wave, x) in new (short, string, byte, byte)[] { (80, "Guard", 1, 101), (81, "Nightmare", 2, 104) })
            {
                var monster = configuration.CreateNew<MonsterDefinition>();
                (monster.Number, monster.Designation, monster.ObjectKind, monster.IsActive) = (number, name, NpcObjectKind.Monster, true);
                var health = configuration.CreateNew<MonsterAttribute>();
                (health.AttributeDefinition, health.Value) = (Stats.MaximumHealth, 100f);
                monster.Attributes.Add(health);
                var area = configuration.CreateNew<MonsterSpawnArea>();
                (area.MonsterDefinition, area.GameMap, area.Quantity, area.SpawnTrigger, area.WaveNumber) = (monster, noria, 1, SpawnTrigger.Event, wave);
                (area.X1, area.X2, area.Y1, area.Y2) = (x, x, 100, 100);
                noria.MonsterSpawns.Add(area);
            }

            // Skill 1 reaches 10 tiles. It is learned by the Refiner before the game starts, and
            // KillAsync casts it.
            skill = configuration.CreateNew<Skill>();
            (skill.Number, skill.Range, skill.AttackDamage) = (1, 10, 60);
        }

        // The entrance is the single tile 100,100 on map 3, which the entered lines confirm. Only
        // wave 1 carries a message, so only "The guards come" is asserted after the start.
        var definition = new BasicModel.MiniGameDefinition { Type = MiniGameType.Kanturu, Entrance = new BasicModel.ExitGate { Map = noria, X1 = 100, X2 = 100, Y1 = 100, Y2 = 100 } };
        definition.SpawnWaves.Add(new BasicModel.MiniGameSpawnWave { WaveNumber = 1, Message = "The guards come" });
        // Phase order matters: the transition comes first (Maya, detail 4, entry 103,100), then
        // the nightmare (detail 1, then battle detail 2). The asserted "state 2" and "state 3" are
        // how these states appear on the wire.
        var game = new KanturuContext(definition, context, (await context.GetMapAsync(3))!,
        [
            new() { Kind = KanturuPhaseKind.Transition, State = KanturuState.Maya, DetailState = 4, Transition = new() { EntryPointX = 103, EntryPointY = 100 } },
            new() { Kind = KanturuPhaseKind.Nightmare, State = KanturuState.Nightmare, DetailState = 1, StartMessageKey = "KanturuNightmareAppeared", Nightmare = new() { BattleDetailState = 2 } },
        ]);
        // The entrance has to be open before the clients send their enter steps.
        await game.OpenEntranceAsync();
        await using var hunter = await this._wire.EnterWorldAsync("kanturu1", "Refiner");
        await using var other = await this._wire.EnterWorldAsync("kanturu2", "Watcher");
        foreach (var (client, name) in new[] { (hunter, "Refiner"), (other, "Watcher") })
        {
            await client.SendStepAsync("minigame:7:0");
            Assert.Equal($"{name} entered the world: map 3 at 100,100", await ReceiveAsync(client, name + " entered"));
        }

        // This is the server-side player. It is needed to learn the skill and to check its
        // position after the transition.
        var player = (await context.GetPlayersAsync()).Single(p => p.Name == "Refiner");
        await player.SkillList!.AddLearnedSkillAsync(skill);
        await game.StartAsync();
        Assert.Equal("Message (0): The guards come", await ReceiveAsync(hunter, "Message (0)"));
        await KillAsync(hunter, "Guard", 80);
        // Everything after the Guard's death is read from the other client. This shows that the
        // state changes, the move and the phase messages reach every player in the game, not only
        // the killer.
        Assert.Equal("Kanturu state 2, detail 4", await ReceiveAsync(other, "Kanturu state"));
        Assert.Equal("Watcher entered the world: map 3 at 103,100", await ReceiveAsync(other, "Watcher entered"));
        Assert.Equal("Message (1): Kanturu phase 1 (Transition): won", await ReceiveAsync(other, "Message (1): Kanturu phase"));
        Assert.Equal("Kanturu state 3, detail 1", await ReceiveAsync(other, "Kanturu state"));
        Assert.Equal("Kanturu state 3, detail 2", await ReceiveAsync(other, "Kanturu state"));
        Assert.Equal("Message (0): Kanturu nightmare appeared.", await ReceiveAsync(other, "Message (0)"));
        // The hunter was moved as well, which puts the Nightmare at 104,100 one tile away.
        Assert.Equal((103, 100), (player.Position.X, player.Position.Y));

        await KillAsync(hunter, "Nightmare", 81);
        Assert.Equal("Message (1): Kanturu phase 2 (Nightmare): won", await ReceiveAsync(other, "Message (1): Kanturu phase"));
        Assert.Equal("Message (0): Kanturu victory.", await ReceiveAsync(other, "Message (0)"));
        // The killer also receives the nightmare phase's won message.
        Assert.Equal("Message (1): Kanturu phase 2 (Nightmare): won", await ReceiveAsync(hunter, "Message (1): Kanturu phase"));
    }

    /// <summary>
    /// Casts skill 1 at the monster's definition number up to five times. Each cast is answered by
    /// a line that starts with "Message (4): skill 1 at" and the monster's name. The loop returns
    /// as soon as that line reports "health 0,", and the test fails after the fifth cast without
    /// it.
    /// </summary>
    private static async Task KillAsync(GameClient.GameClient client, string monster, short number)
    {
        for (var cast = 0; cast < 5; cast++)
        {
            await client.SendStepAsync($"skill:1:{number}");
            if ((await ReceiveAsync(client, $"Message (4): skill 1 at {monster}")).Contains("health 0,"))
            {
                return;
            }
        }

        Assert.Fail($"{monster} wasn't killed.");
    }
}
