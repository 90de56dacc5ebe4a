/*
 * Drives the arena and duel features through real client connections to the running server, and
 * checks both the text each client receives and the server-side player and duel-room state. Each
 * test first sets up a DuelConfiguration whose gates are single tiles on map 0 at y 130, so an
 * entered-world message or a player position shows which gate was used: x 120 and 125 for the
 * duelists, 140 for spectators and 150 for the exit. Duel rooms are formed either by the arena's
 * matchmaker, called directly, or by duel requests and responses sent over the wire. Tests then
 * poll the server's players until the room reaches the expected state.
 */
namespace RENVOLOR.Tests.Server;

using Microsoft.Extensions.Logging.Abstractions;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlugIns.Arena;
using RENVOLOR.GameLogic.PlugIns.GameplayRules;
using RENVOLOR.Persistence;
using RENVOLOR.Tests.EntityFramework;

/// <summary>
/// The arena travel request (F5 52: queues and shop) and the duel channel join (AA 07) over the wire, with the stand-in
/// game client against the started server; the duel's minimum level, its stop (AA 03) and the channel quit (AA 09),
/// which leave through the duel configuration's exit, and a ranked duel won through the kill path, and a duel won by a
/// skill cast at the other duelist over the wire (F2 31).
/// </summary>
[Collection(nameof(ServerStartTests))]
public sealed class GameOverTheWireArenaTests(GameOverTheWireTests.Server server) : IClassFixture<GameOverTheWireTests.Server>
{
    /// <summary>
    /// Shares the wire helpers (entering the world, updating characters, receiving) built on the
    /// same server fixture as this class.
    /// </summary>
    private readonly GameOverTheWireTests _wire = new(server);

    /// <summary>
    /// The fixture's host must run exactly one game server, because Single throws on none or
    /// several.
    /// </summary>
    private RENVOLOR.GameServer.GameServer GameServer => (RENVOLOR.GameServer.GameServer)server.Host!.GameServers.Values.Single();

    [DatabaseFact]
    public async Task TwoQueuedDuelistsAreMatchedAndASpectatorJoinsTheirDuelsChannel()
    {
        var configuration = this.GameServer.Context.Configuration;
        // The duel objects are created through a persistence context but assigned straight to the
        // running configuration, and nothing in this block saves the context.
        using (var context = this.GameServer.Context.PersistenceContextProvider.CreateNewContext())
        {
            var duels = context.CreateNew<DuelConfiguration>();
            duels.MaximumSpectatorsPerDuelRoom = 5;
            var lorencia = configuration.Maps.Single(m => m.Number == 0);
            var area = context.CreateNew<DuelArea>();
            (area.Index, area.FirstPlayerGate, area.SecondPlayerGate, area.SpectatorsGate) = (3, Gate(context, lorencia, 120), Gate(context, lorencia, 125), Gate(context, lorencia, 140));
            duels.DuelAreas.Add(area);
            configuration.DuelConfiguration = duels;
        }

        await using var first = await this._wire.EnterWorldAsync("duelist1", "DuelistOne");
        await using var second = await this._wire.EnterWorldAsync("duelist2", "DuelistTwo");
        await using var watcher = await this._wire.EnterWorldAsync("watcher", "Watcher");

        // arena:1:0 queues for a ranked 1v1 and arena:2:0 leaves the queue again (the answer
        // carries left:true). DuelistOne then queues once more, so both duelists are waiting when
        // DuelistTwo's answer reports queued:true.
        await first.SendStepAsync("arena:1:0");
        Assert.Contains("\"message\":\"Looking for a ranked 1v1 opponent...\"", await ReceiveAsync(first, "State 53"));
        await first.SendStepAsync("arena:2:0");
        Assert.Contains("\"left\":true", await ReceiveAsync(first, "State 53"));
        await first.SendStepAsync("arena:1:0");
        await ReceiveAsync(first, "State 53");
        await second.SendStepAsync("arena:1:0");
        Assert.Contains("\"queued\":true", await ReceiveAsync(second, "State 53"));
        // With 2 as the second argument, the request answers that no battle royale is planned, and
        // the queued pair is left as it was.
        await first.SendStepAsync("arena:1:2");
        Assert.Contains("\"message\":\"No battle royale is planned.\"", await ReceiveAsync(first, "State 53"));

        // Before the duel starts, the channel is refused without an answer: the next answer is the state asked after it.
        await watcher.SendStepAsync("duelchannel:3");
        await watcher.SendStepAsync("arena:0:0");
        string description;
        // Reads every message up to the State 53 answer. None of them may be an entered-world
        // message, which is what a granted channel join would produce.
        do
        {
            description = GameClient.GameClient.Describe((await watcher.ReceiveAsync(TimeSpan.FromSeconds(10)))!);
            Assert.DoesNotContain("entered the world", description);
        }
        while (!description.StartsWith("State 53", StringComparison.Ordinal));
        // Only characters whose names start with Duelist are changed, so the watcher keeps its
        // health.
        foreach (var duelist in (await this.GameServer.Context.GetPlayersAsync()).Where(p => p.Name.StartsWith("Duelist", StringComparison.Ordinal)))
        {
            duelist.Attributes![Stats.CurrentHealth] = 1; // as the arena gives them on entering the world
        }

        // Runs one matchmaking pass directly, which pairs the two queued duelists. The assertions
        // below then find their room in DuelStarted.
        await ArenaPlugIn.Get(this.GameServer.Context)!.Duels.MatchAsync(NullLogger.Instance);
        await watcher.SendStepAsync("duelchannel:3");

        // Entering at 140,130 shows that the watcher was moved to the spectators' gate.
        Assert.Equal("Watcher entered the world: map 0 at 140,130", await ReceiveAsync(watcher, "Watcher entered"));
        var players = await this.GameServer.Context.GetPlayersAsync();
        var room = players.Single(p => p.Name == "DuelistOne").DuelRoom!;
        // The room is reached through either duelist. It must be started and hold exactly the
        // watcher, and one spectator fits within the limit of 5.
        Assert.Equal((DuelState.DuelStarted, "Watcher"), (room.State, Assert.Single(room.Spectators).Name));
    }

    [DatabaseFact]
    public async Task ARankedDuelWonThroughTheKillPathRecordsItsResultAndItsDuelistsLeaveThroughTheExit()
    {
        var configuration = this.GameServer.Context.Configuration;
        using (var context = this.GameServer.Context.PersistenceContextProvider.CreateNewContext())
        {
            var duels = context.CreateNew<DuelConfiguration>();
            var lorencia = configuration.Maps.Single(m => m.Number == 0);
            var area = context.CreateNew<DuelArea>();
            (area.FirstPlayerGate, area.SecondPlayerGate, duels.Exit) = (Gate(context, lorencia, 120), Gate(context, lorencia, 125), Gate(context, lorencia, 150));
            duels.DuelAreas.Add(area);
            configuration.DuelConfiguration = duels;
        }

        // The arena keeps its ratings in a file beyond this test's database: new logins start even.
        var run = Guid.NewGuid().ToString("N")[..6];
        await using var first = await this._wire.EnterWorldAsync("rk1" + run, "RankedOne");
        await using var second = await this._wire.EnterWorldAsync("rk2" + run, "RankedTwo");
        // Both duelists queue for a ranked 1v1, and each waits for the queue's answer before the
        // match pass runs.
        foreach (var client in new[] { first, second })
        {
            await client.SendStepAsync("arena:1:0");
            await ReceiveAsync(client, "State 53");
        }

        var arena = ArenaPlugIn.Get(this.GameServer.Context)!.Duels;
        await arena.MatchAsync(NullLogger.Instance);
        var players = await this.GameServer.Context.GetPlayersAsync();
        var (winner, loser) = (players.Single(p => p.Name == "RankedOne"), players.Single(p => p.Name == "RankedTwo"));
        var room = winner.DuelRoom!;
        // A zero respawn delay brings the loser back to life soon after each kill, and the waits
        // below rely on that.
        loser.RespawnDelay = TimeSpan.Zero;

        // The first 100-damage kill gives the requester (RankedOne) a score of 1 while the duel
        // goes on, so a score of 1 does not end a duel under this configuration.
        await loser.ApplyHitAsync(winner, new HitInfo(100, 0, null), this.GameServer.Context.PlugInManager);
        Assert.Equal((DuelState.DuelStarted, 1, 0), (room.State, room.ScoreRequester, room.ScoreRequested));
        await DuelPathTests.WaitAsync(() => loser.IsAlive);
        // The second kill brings RankedOne's score to 2, and that completes the duel.
        await loser.ApplyHitAsync(winner, new HitInfo(100, 0, null), this.GameServer.Context.PlugInManager);
        await DuelPathTests.WaitAsync(() => loser.IsAlive);

        // The arena's store must show one win for the first login and one loss for the second.
        Assert.Equal((1, 1), arena.Store.Read(d => (ArenaRanking.Of(d, "rk1" + run, DateTime.UtcNow).Wins, ArenaRanking.Of(d, "rk2" + run, DateTime.UtcNow).Losses)));
        Assert.Equal((DuelState.Completed, null, null), (room.State, winner.DuelRoom, loser.DuelRoom));
        // Both duelists were sent through the exit gate at 150,130.
        Assert.All(new[] { winner, loser }, p => Assert.Equal((150, 130), ((int)p.Position.X, (int)p.Position.Y)));

        // Both are free for another duel.
        await first.SendStepAsync("duel:RankedTwo");
        await DuelPathTests.WaitAsync(() => winner.DuelRoom is not null);
        await second.SendStepAsync("duelresponse:RankedOne:1");
        await DuelPathTests.WaitAsync(() => winner.DuelRoom is { State: DuelState.DuelStarted });
        Assert.Equal(DuelState.DuelStarted, winner.DuelRoom?.State);
    }

    [DatabaseFact]
    public async Task ADuelNeedsTheMinimumLevelAndItsSpectatorAndDuelistsLeaveThroughTheExit()
    {
        var configuration = this.GameServer.Context.Configuration;
        DuelArea area;
        using (var context = this.GameServer.Context.PersistenceContextProvider.CreateNewContext())
        {
            var lorencia = configuration.Maps.Single(m => m.Number == 0);
            var duels = context.CreateNew<DuelConfiguration>();
            (duels.MinimumCharacterLevel, duels.MaximumSpectatorsPerDuelRoom, duels.Exit) = (10, 1, Gate(context, lorencia, 150));
            area = context.CreateNew<DuelArea>();
            (area.FirstPlayerGate, area.SecondPlayerGate, area.SpectatorsGate)
                = (Gate(context, lorencia, 120), Gate(context, lorencia, 125), Gate(context, lorencia, 140));
            duels.DuelAreas.Add(area);
            configuration.DuelConfiguration = duels;
        }

        await using var fighter = await this._wire.EnterWorldAsync("fighter", "Fighter");
        await using var rival = await this._wire.EnterWorldAsync("rival", "Rival");
        await using var viewer = await this._wire.EnterWorldAsync("viewer", "Viewer");
        var players = (await this.GameServer.Context.GetPlayersAsync()).ToDictionary(p => p.Name);

        // At level 1 the request takes no duel room: the answer to the next request comes first.
        await fighter.SendStepAsync("duel:Rival");
        await fighter.SendStepAsync("arena:0:0");
        await ReceiveAsync(fighter, "State 53");
        Assert.Null(players["Fighter"].DuelRoom);

        // Raises every player, the viewer included, to exactly the minimum level, which must be
        // enough to duel.
        foreach (var player in players.Values)
        {
            player.Attributes![Stats.Level] = 10;
        }

        await fighter.SendStepAsync("duel:Rival");
        await DuelPathTests.WaitAsync(() => players["Fighter"].DuelRoom is not null);
        await rival.SendStepAsync("duelresponse:Fighter:1");
        await DuelPathTests.WaitAsync(() => players["Fighter"].DuelRoom is { State: DuelState.DuelStarted });
        var room = players["Fighter"].DuelRoom!;
        // The area was given no index here, and the viewer joins its channel with 0.
        await viewer.SendStepAsync("duelchannel:0");
        Assert.Equal("Viewer entered the world: map 0 at 140,130", await ReceiveAsync(viewer, "Viewer entered"));
        // Quitting the channel sends the viewer to the configuration's exit at 150,130 and empties
        // the room's spectator list.
        await viewer.SendStepAsync("duelquit:0");
        Assert.Equal("Viewer entered the world: map 0 at 150,130", await ReceiveAsync(viewer, "Viewer entered"));
        Assert.Empty(room.Spectators);

        // A stop sent by one duelist completes the room and moves both duelists to the exit.
        await fighter.SendStepAsync("duelstop");
        Assert.Equal("Fighter entered the world: map 0 at 150,130", await ReceiveAsync(fighter, "Fighter entered"));
        Assert.Equal("Rival entered the world: map 0 at 150,130", await ReceiveAsync(rival, "Rival entered"));
        Assert.Equal((DuelState.Completed, null, null), (room.State, players["Fighter"].DuelRoom, players["Rival"].DuelRoom));

        // The stop freed the only area for the next pair.
        await viewer.SendStepAsync("duel:Rival");
        await DuelPathTests.WaitAsync(() => players["Viewer"].DuelRoom is not null);
        await rival.SendStepAsync("duelresponse:Viewer:1");
        await DuelPathTests.WaitAsync(() => players["Viewer"].DuelRoom is { State: DuelState.DuelStarted });
        // Assert.Same proves that the configured area object was given to the new room.
        Assert.Same(area, players["Viewer"].DuelRoom?.Area);
    }

    [DatabaseFact]
    public async Task ADuelistKilledOverTheWireByTheOthersSkillEndsTheDuelWhereTheMapRulesAllowTheHit()
    {
        var configuration = this.GameServer.Context.Configuration;
        Skill skill;
        using (var context = this.GameServer.Context.PersistenceContextProvider.CreateNewContext())
        {
            var lorencia = configuration.Maps.Single(m => m.Number == 0);
            var duels = context.CreateNew<DuelConfiguration>();
            var area = context.CreateNew<DuelArea>();
            (duels.MaximumScore, duels.Exit, area.FirstPlayerGate, area.SecondPlayerGate) = (1, Gate(context, lorencia, 150), Gate(context, lorencia, 120), Gate(context, lorencia, 125));
            duels.DuelAreas.Add(area);
            configuration.DuelConfiguration = duels;
            skill = context.CreateNew<Skill>();
            (skill.Number, skill.Range, skill.AttackDamage) = (1, 10, 1000);
        }

        await using var striker = await this._wire.EnterWorldAsync("striker", "Striker");
        await using var struck = await this._wire.EnterWorldAsync("struck", "Struck");
        var players = (await this.GameServer.Context.GetPlayersAsync()).ToDictionary(p => p.Name);
        // Adds the skill to the striker's learned skills, so skill:1 refers to this definition.
        await players["Striker"].SkillList!.AddLearnedSkillAsync(skill);

        await striker.SendStepAsync("duel:Struck");
        await DuelPathTests.WaitAsync(() => players["Striker"].DuelRoom is not null);
        await struck.SendStepAsync("duelresponse:Striker:1");
        await DuelPathTests.WaitAsync(() => players["Striker"].DuelRoom is { State: DuelState.DuelStarted });
        var room = players["Striker"].DuelRoom!;

        // Where a map rule forbids hitting players, the cast doesn't hit.
        var mapRules = MapRulesPlugIn.Get(this.GameServer.Context)!;
        // Keeps the current rules so that they can be put back after the forbidding rule, and the
        // second cast then runs under the map's usual rules.
        var rules = mapRules.Configuration;
        mapRules.Configuration = new MapRulesConfiguration { Enabled = true, Rules = [new MapRuleEntry { MapNumber = 0, PvpEnabled = false }] };
        // Sends skill 1 at Struck. The result message still arrives, but it must not report health
        // 0.
        await striker.SendStepAsync("skill:1:0:Struck");
        Assert.DoesNotContain("health 0,", await ReceiveAsync(striker, "Message (4): skill 1"));
        mapRules.Configuration = rules;
        await striker.SendStepAsync("skill:1:0:Struck");

        // With the rules restored the cast lands, and the message reports Struck at health 0 with
        // 0 experience.
        Assert.Equal("Message (4): skill 1 at Struck: health 0, experience 0", await ReceiveAsync(striker, "Message (4): skill 1"));
        // The kill gives the requester the one point needed, which completes the room and clears
        // the striker's DuelRoom.
        Assert.Equal((DuelState.Completed, 1, null), (room.State, room.ScoreRequester, players["Striker"].DuelRoom));
    }

    [DatabaseFact]
    public async Task TheArenaShopAsksForPointsThenSellsTheItem()
    {
        // The one-slot item definition is added to both the stored game configuration and the
        // running one.
        using (var context = this.GameServer.Context.PersistenceContextProvider.CreateNewConfigurationContext())
        {
            var stored = (await context.GetAsync<GameConfiguration>()).Single();
            var jewel = context.CreateNew<ItemDefinition>();
            (jewel.Group, jewel.Number, jewel.Width, jewel.Height) = (14, 13, 1, 1);
            stored.Items.Add(jewel);
            await context.SaveChangesAsync();
            this.GameServer.Context.Configuration.Items.Add(jewel);
        }

        await using var buyer = await this._wire.EnterWorldAsync("shopper", "Shopper");

        // The first shop request comes before the buyer has any points, so the answer only states
        // the price of 50.
        await buyer.SendStepAsync("arena:3:0");
        Assert.Contains("\"message\":\"Jewel of Bless costs 50 arena points.\"", await ReceiveAsync(buyer, "State 53"));
        // Grants the shopper login 60 points through the shared arena state. After the 50-point
        // purchase the shop reports 10 left.
        ArenaShared.Current!.AddPoints("shopper", 60, 0, "2026-12-18");
        await buyer.SendStepAsync("arena:3:0");

        var answer = await ReceiveAsync(buyer, "State 53");
        Assert.Contains("\"message\":\"Bought Jewel of Bless for 50 arena points.\"", answer);
        Assert.Contains("\"shop\":{\"points\":10,", answer);
    }

    /// <summary>
    /// Builds a one-tile gate on the map, with X1 equal to X2 and both Y bounds at 130. The
    /// position checks in the tests depend on this exact tile.
    /// </summary>
    private static ExitGate Gate(IContext context, GameMapDefinition map, byte x)
    {
        var gate = context.CreateNew<ExitGate>();
        (gate.Map, gate.X1, gate.X2, gate.Y1, gate.Y2) = (map, x, x, 130, 130);
        return gate;
    }

    /// <summary>
    /// Forwards to GameOverTheWireTests.ReceiveAsync with the same client, prefix and optional
    /// timeout. Callers pass the start of the description they expect.
    /// </summary>
    private static Task<string> ReceiveAsync(GameClient.GameClient client, string prefix, TimeSpan? timeout = null)
        => GameOverTheWireTests.ReceiveAsync(client, prefix, timeout);
}
