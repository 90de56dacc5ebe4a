namespace RENVOLOR.Tests.Server;

using System.Diagnostics;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns.Arena;
using RENVOLOR.Interfaces;
using RENVOLOR.Tests.EntityFramework;
using static RENVOLOR.Tests.Server.GameOverTheWireTests;

/// <summary>
/// The Arena's refusals over the wire: the pick-up (F2 32), the vault move (F2 60) and a chat command work on the main
/// server and are refused on the Arena server. The season is read once per process, so the Arena's half runs in a
/// test process of the Arena season, after the main server's half has ended its server (whose port it takes).
/// </summary>
[Collection(nameof(ServerStartTests))]
public sealed class GameOverTheWireArenaRulesTests
{
    [DatabaseFact]
    public async Task APickUpAChatCommandAndAVaultMoveWorkOnTheMainServerAndAreRefusedOnTheArenaServer()
    {
        var server = new GameOverTheWireTests.Server();
        await server.InitializeAsync();
        try
        {
            await PickUpChatAndMoveAsync(new GameOverTheWireTests(server));
        }
        finally
        {
            await server.DisposeAsync();
        }

        if (!ArenaRules.Active)
        {
            await AssertRefusedInTheArenaAsync();
        }
    }

    private static async Task PickUpChatAndMoveAsync(GameOverTheWireTests wire)
    {
        await using var client = await wire.EnterWorldAsync("arenist", "Arenist");
        var player = (await wire.GameServer.Context.GetPlayersAsync()).Single(p => p.Name == "Arenist");
        await GameOverTheWireTests.WaitForStarterKitAsync(client);
        var money = player.Money;
        await player.CurrentMap!.AddAsync(new DroppedMoney(300, player.Position, player.CurrentMap));

        await client.SendStepAsync("pickup");
        await client.SendStepAsync("chat:/srvinfo");
        await client.SendStepAsync("move:inventory:12:vault:0");

        if (!ArenaRules.Active)
        {
            Assert.Equal($"Message (4): money: {money + 300}", await ReceiveAsync(client, "Message (4): money"));
            Assert.DoesNotContain("in the Arena", await ReceiveAsync(client, "Message (1)"));
            Assert.Equal("Message (4): vault: empty", await ReceiveAsync(client, "Message (4): vault"));
            return;
        }

        foreach (var what in new[] { "pick up items", "use chat commands", "use the vault" })
        {
            Assert.Equal($"Message (1): You can't {what} in the Arena: everyone plays the same arena characters.", await ReceiveAsync(client, "Message (1)"));
        }

        Assert.Single(player.CurrentMap.Objects.OfType<DroppedMoney>());
    }

    private static async Task AssertRefusedInTheArenaAsync()
    {
        const string test = nameof(APickUpAChatCommandAndAVaultMoveWorkOnTheMainServerAndAreRefusedOnTheArenaServer);
        var start = new ProcessStartInfo("dotnet", ["test", typeof(GameOverTheWireArenaRulesTests).Assembly.Location, "--filter", $"FullyQualifiedName={typeof(GameOverTheWireArenaRulesTests).FullName}.{test}"])
        {
            RedirectStandardOutput = true,
            Environment = { [RenvolorSeasonInstance.EnvironmentVariableName] = RenvolorSeasonInstance.Arena },
        };
        using var arena = Process.Start(start)!;
        var output = await arena.StandardOutput.ReadToEndAsync();
        await arena.WaitForExitAsync();
        Assert.True(arena.ExitCode == 0 && output.Contains("Passed!", StringComparison.Ordinal), output);
    }
}
