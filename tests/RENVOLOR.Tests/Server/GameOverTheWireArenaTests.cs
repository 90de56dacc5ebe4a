namespace RENVOLOR.Tests.Server;

using Microsoft.Extensions.Logging.Abstractions;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlugIns.Arena;
using RENVOLOR.Persistence;
using RENVOLOR.Tests.EntityFramework;

/// <summary>
/// The arena travel request (F5 52: queues and shop) and the duel channel join (AA 07) over the wire, with the stand-in
/// game client against the started server.
/// </summary>
[Collection(nameof(ServerStartTests))]
public sealed class GameOverTheWireArenaTests(GameOverTheWireTests.Server server) : IClassFixture<GameOverTheWireTests.Server>
{
    private readonly GameOverTheWireTests _wire = new(server);

    private RENVOLOR.GameServer.GameServer GameServer => (RENVOLOR.GameServer.GameServer)server.Host!.GameServers.Values.Single();

    [DatabaseFact]
    public async Task TwoQueuedDuelistsAreMatchedAndASpectatorJoinsTheirDuelsChannel()
    {
        var configuration = this.GameServer.Context.Configuration;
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

        await first.SendStepAsync("arena:1:0");
        Assert.Contains("\"message\":\"Looking for a ranked 1v1 opponent...\"", await ReceiveAsync(first, "State 53"));
        await first.SendStepAsync("arena:2:0");
        Assert.Contains("\"left\":true", await ReceiveAsync(first, "State 53"));
        await first.SendStepAsync("arena:1:0");
        await ReceiveAsync(first, "State 53");
        await second.SendStepAsync("arena:1:0");
        Assert.Contains("\"queued\":true", await ReceiveAsync(second, "State 53"));
        await first.SendStepAsync("arena:1:2");
        Assert.Contains("\"message\":\"No battle royale is planned.\"", await ReceiveAsync(first, "State 53"));

        // Before the duel starts, the channel is refused without an answer: the next answer is the state asked after it.
        await watcher.SendStepAsync("duelchannel:3");
        await watcher.SendStepAsync("arena:0:0");
        string description;
        do
        {
            description = GameClient.GameClient.Describe((await watcher.ReceiveAsync(TimeSpan.FromSeconds(10)))!);
            Assert.DoesNotContain("entered the world", description);
        }
        while (!description.StartsWith("State 53", StringComparison.Ordinal));
        foreach (var duelist in (await this.GameServer.Context.GetPlayersAsync()).Where(p => p.Name.StartsWith("Duelist", StringComparison.Ordinal)))
        {
            duelist.Attributes![Stats.CurrentHealth] = 1; // as the arena gives them on entering the world
        }

        await ArenaPlugIn.Get(this.GameServer.Context)!.Duels.MatchAsync(NullLogger.Instance);
        await watcher.SendStepAsync("duelchannel:3");

        Assert.Equal("Watcher entered the world: map 0 at 140,130", await ReceiveAsync(watcher, "Watcher entered"));
        var players = await this.GameServer.Context.GetPlayersAsync();
        var room = players.Single(p => p.Name == "DuelistOne").DuelRoom!;
        Assert.Equal((DuelState.DuelStarted, "Watcher"), (room.State, Assert.Single(room.Spectators).Name));
    }

    [DatabaseFact]
    public async Task TheArenaShopAsksForPointsThenSellsTheItem()
    {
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

        await buyer.SendStepAsync("arena:3:0");
        Assert.Contains("\"message\":\"Jewel of Bless costs 50 arena points.\"", await ReceiveAsync(buyer, "State 53"));
        ArenaShared.Current!.AddPoints("shopper", 60, 0, "2026-12-18");
        await buyer.SendStepAsync("arena:3:0");

        var answer = await ReceiveAsync(buyer, "State 53");
        Assert.Contains("\"message\":\"Bought Jewel of Bless for 50 arena points.\"", answer);
        Assert.Contains("\"shop\":{\"points\":10,", answer);
    }

    private static ExitGate Gate(IContext context, GameMapDefinition map, byte x)
    {
        var gate = context.CreateNew<ExitGate>();
        (gate.Map, gate.X1, gate.X2, gate.Y1, gate.Y2) = (map, x, x, 130, 130);
        return gate;
    }

    private static Task<string> ReceiveAsync(GameClient.GameClient client, string prefix, TimeSpan? timeout = null)
        => GameOverTheWireTests.ReceiveAsync(client, prefix, timeout);
}
