/*
 * Checks, without a network, that a player's state changes make the server context publish one
 * event on entering the world and one on leaving it. The persistence, guild server and connection
 * are proxies whose calls the test does not need. The publisher proxy records each call as text,
 * which the test compares at the end.
 */
namespace RENVOLOR.Tests.Server;

using System.Reflection;
using Microsoft.Extensions.Logging.Abstractions;
using RENVOLOR.GameLogic;
using RENVOLOR.GameServer;
using RENVOLOR.Interfaces;
using RENVOLOR.Network;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Tests.GameLogic;
using BasicModel = RENVOLOR.Persistence.BasicModel;

public class WorldEntryEventTests
{
    [Fact]
    public async Task TheServerPublishesWhenACharacterEntersAndLeavesTheWorld()
    {
        var publisher = DispatchProxy.Create<IEventPublisher, RecordingPublisher>();
        using var gameContext = new GameServerContext(3, new BasicModel.GameServerConfiguration(), new BasicModel.GameConfiguration(), DispatchProxy.Create<IPersistenceContextProvider, GameLogicTestContext.UnusedPersistence>(), new PlugInManager(null, NullLoggerFactory.Instance, null), NullLoggerFactory.Instance, DispatchProxy.Create<IGuildServer, GameLogicTestContext.UnusedPersistence>(), publisher);
        var player = new RemotePlayer(gameContext, DispatchProxy.Create<IConnection, GameLogicTestContext.UnusedPersistence>()) { Account = new BasicModel.Account { LoginName = "anna" } };
        await player.SetSelectedCharacterAsync(new BasicModel.Character { Name = "Anna", Inventory = new BasicModel.ItemStorage() });

        // Each transition must be allowed in this order; the last step, from EnteredWorld back to
        // CharacterSelection, counts as leaving.
        foreach (var state in new[] { PlayerState.LoginScreen, PlayerState.Authenticated, PlayerState.CharacterSelection, PlayerState.EnteredWorld, PlayerState.CharacterSelection })
        {
            Assert.True(await player.PlayerState.TryAdvanceToAsync(state));
        }

        Assert.Equal(["PlayerEnteredGameAsync 3 Anna", "PlayerLeftGameAsync 3 Anna"], ((RecordingPublisher)publisher).Calls);
    }

    internal class RecordingPublisher : DispatchProxy
    {
        public List<string> Calls { get; } = [];

        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
        {
            // Records the method name with the first and third arguments, which the expected text
            // shows as server id 3 and the character name; every call returns a completed
            // ValueTask.
            this.Calls.Add($"{targetMethod!.Name} {args![0]} {args[2]}");
            return ValueTask.CompletedTask;
        }
    }
}
