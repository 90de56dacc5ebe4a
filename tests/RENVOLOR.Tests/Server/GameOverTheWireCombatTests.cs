/*
 * Tests drive a game client over the wire against the server fixture that GameOverTheWireTests
 * starts. The first test adds a monster, its spawn and a skill to the configuration, moves the
 * character next to the spawn, and checks that casts land only once the skill is learned. The
 * second drops two money piles beside a player and checks that a pick-up takes only the nearer
 * one. Both rely on the server answering one client's packets in order, so the answer to a later
 * request shows that the earlier ones were already handled.
 */
namespace RENVOLOR.Tests.Server;

using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.Tests.EntityFramework;
using static RENVOLOR.Tests.Server.GameOverTheWireTests;

/// <summary>
/// The game over the wire, as <see cref="GameOverTheWireTests"/> starts it: a learned skill cast at a monster, and the
/// pick-up of what lies on the ground.
/// </summary>
[Collection(nameof(ServerStartTests))]
public sealed class GameOverTheWireCombatTests(GameOverTheWireTests.Server server) : IClassFixture<GameOverTheWireTests.Server>
{
    /// <summary>
    /// Wraps the shared server fixture, whose helpers do the login, the character creation and the
    /// offline character changes.
    /// </summary>
    private readonly GameOverTheWireTests _wire = new(server);

    [DatabaseFact]
    public async Task ALearnedSkillKillsTheMonsterWhichGivesItsExperienceAndAnUnlearnedOneDoesNothing()
    {
        var context = this._wire.GameServer.Context;
        var noria = context.Configuration.Maps.Single(m => m.Number == 3);
        Skill skill;
        using (var configuration = context.PersistenceContextProvider.CreateNewContext())
        {
            var spider = configuration.CreateNew<MonsterDefinition>();
            (spider.Number, spider.Designation, spider.ObjectKind, spider.IsActive, spider.RespawnDelay) = (7, "Spider", NpcObjectKind.Monster, true, TimeSpan.FromMinutes(1));
            // With 100 health against the skill's 60 damage, the first hit leaves 40 and the
            // second leaves 0, which are the two answers checked below.
            foreach (var (attribute, value) in new[] { (Stats.MaximumHealth, 100f), (Stats.Level, 20f) })
            {
                var monsterAttribute = configuration.CreateNew<MonsterAttribute>();
                (monsterAttribute.AttributeDefinition, monsterAttribute.Value) = (attribute, value);
                spider.Attributes.Add(monsterAttribute);
            }

            var area = configuration.CreateNew<MonsterSpawnArea>();
            (area.MonsterDefinition, area.GameMap, area.Quantity, area.X1, area.X2, area.Y1, area.Y2) = (spider, noria, 1, 101, 101, 100, 100);
            noria.MonsterSpawns.Add(area);
            skill = configuration.CreateNew<Skill>();
            (skill.Number, skill.Range, skill.AttackDamage) = (1, 10, 60);
        }

        // The first entry only creates the account and character; the position is changed while it
        // is offline, and the second entry with create: false logs in at the new place.
        await (await this._wire.EnterWorldAsync("hunter", "Hunter")).DisposeAsync();
        await this._wire.UpdateCharacterAsync("Hunter", character => (character.CurrentMap, character.PositionX, character.PositionY) = (noria, 100, 100));
        await using var client = await this._wire.EnterWorldAsync("hunter", "Hunter", create: false);
        var player = (await context.GetPlayersAsync()).Single(p => p.Name == "Hunter");

        // Neither a skill which the character hasn't learned (the packets are handled in order, the missions' answer follows
        // it) nor a monster which isn't on the map gets a cast, or an answer.
        await client.SendStepAsync("skill:1:7");
        await client.SendStepAsync("missions");
        await ReceiveAsync(client, "State 09");
        // Learned on the server's player object directly, so no client packet is involved.
        await player.SkillList!.AddLearnedSkillAsync(skill);
        try
        {
            await client.SendStepAsync("skill:1:8");
            var answers = new List<string>();
            // The cap of 5 ends the loop if the health never reaches 0; with the numbers above it
            // stops after exactly two answers.
            while (answers.Count < 5 && !answers.Any(a => a.Contains("health 0,")))
            {
                await client.SendStepAsync("skill:1:7");
                answers.Add(await ReceiveAsync(client, "Message (4): skill 1 at Spider"));
            }

            Assert.Equal(2, answers.Count);
            Assert.Matches(@"^Message \(4\): skill 1 at Spider \(\d+\): health 40, experience 0$", answers[0]);
            Assert.Matches(@"^Message \(4\): skill 1 at Spider \(\d+\): health 0, experience [1-9]\d*$", answers[1]);
        }
        finally
        {
            // The server and its players outlive this test, so the skill is removed even when an
            // assertion fails.
            await player.SkillList.RemoveLearnedSkillAsync(1);
        }
    }

    [DatabaseFact]
    public async Task PickingUpTakesTheMoneyLyingNearestIntoTheInventory()
    {
        await using var client = await this._wire.EnterWorldAsync("picker", "Picker");
        var player = (await this._wire.GameServer.Context.GetPlayersAsync()).Single(p => p.Name == "Picker");
        // The money is read only after the starter kit has arrived.
        await GameOverTheWireTests.WaitForStarterKitAsync(client);
        var (map, money) = (player.CurrentMap!, player.Money);
        // Coordinates are bytes, so the sum is cast back; the 500 pile lies five tiles away and
        // the 300 pile one tile away.
        await map.AddAsync(new DroppedMoney(500, new Pathfinding.Point((byte)(player.Position.X + 5), player.Position.Y), map));
        await map.AddAsync(new DroppedMoney(300, new Pathfinding.Point((byte)(player.Position.X + 1), player.Position.Y), map));

        await client.SendStepAsync("pickup");

        // Only the nearer 300 pile is taken, so the balance grows by 300 and the 500 pile stays on
        // the map.
        Assert.Equal($"Message (4): money: {money + 300}", await ReceiveAsync(client, "Message (4): money"));
        Assert.Single(map.Objects.OfType<DroppedMoney>());
    }
}
