/*
 * Drives a shared running server from the GameOverTheWireTests.Server fixture, both through the
 * admin panel rendered with bUnit and through wire clients that enter the world and send step
 * commands. The tests share the server's game configuration, so the duel-area test swaps
 * DuelConfiguration and restores it in finally. WaitAsync polls every 50 ms, up to 100 times
 * (about 5 seconds), and returns without failing on timeout, so callers must assert afterwards.
 */
namespace RENVOLOR.Tests.Server;

using Bunit;
using Microsoft.Extensions.DependencyInjection;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.Persistence;
using RENVOLOR.Tests.AdminPanel;
using RENVOLOR.Tests.EntityFramework;
using RENVOLOR.Web.AdminPanel.Pages;
using RENVOLOR.Web.Shared.Components.Toast;

/// <summary>
/// What the duel path needs on a server as it starts: the duel configuration, which the panel's Duels grid creates, and
/// duelists who enter the world alive; a duel area whose duelist left is free for the next duel.
/// </summary>
[Collection(nameof(ServerStartTests))]
public sealed class DuelPathTests(GameOverTheWireTests.Server server) : IClassFixture<GameOverTheWireTests.Server>
{
    /// <summary>
    /// Wraps the same fixture server to reuse EnterWorldAsync and GameServer.
    /// </summary>
    private readonly GameOverTheWireTests _wire = new(server);

    [DatabaseFact]
    public async Task TheDuelsGridCreatesTheDuelConfigurationOfTheGameConfiguration()
    {
        using var panel = ConfigurationEditorPagesTests.CreatePanel(server.Host!);
        // TypeString selects DuelConfiguration by its full name, so the grid edits that type.
        var page = panel.Render<EditConfigGrid>(p => p.Add(e => e.TypeString, typeof(DuelConfiguration).FullName!));
        page.WaitForElement("#config-grid-new").Click();
        // The input is matched by id prefix because its id carries a suffix after the property
        // name.
        page.WaitForElement("input[id^='DuelConfiguration-MaximumSpectatorsPerDuelRoom-']").Change("5");
        page.Find("#config-grid-create form").Submit();

        // After saving, both the running server's configuration in memory and a fresh persistence
        // context must show the value.
        ConfigurationEditorPagesTests.WaitUntilSaved(panel, page);
        Assert.Equal(5, this._wire.GameServer.Context.Configuration.DuelConfiguration?.MaximumSpectatorsPerDuelRoom);
        using var check = server.Host!.PersistenceContextProvider!.CreateNewConfigurationContext();
        Assert.Equal(5, (await check.GetAsync<GameConfiguration>()).Single().DuelConfiguration?.MaximumSpectatorsPerDuelRoom);

        // The one it references is there: a second one is refused, not stored beside it.
        page.WaitForElement("#config-grid-new").Click();
        page.WaitForElement("#config-grid-create form").Submit();
        // Only the most recent toast is checked, and it must be an error.
        page.WaitForAssertion(() => Assert.Equal(ToastLevel.Error, panel.Services.GetRequiredService<IToastService>().Toasts.Last().Level));
        using var again = server.Host.PersistenceContextProvider.CreateNewConfigurationContext();
        // A new context sees exactly one DuelConfiguration, so the refused create stored nothing.
        Assert.Single(await again.GetAsync<DuelConfiguration>());
    }

    [DatabaseFact]
    public async Task ANewCharacterEntersTheWorldAliveWithTheHealthOfItsVitality()
    {
        await using var client = await this._wire.EnterWorldAsync("healthy", "Healthy");

        var player = (await this._wire.GameServer.Context.GetPlayersAsync()).Single(p => p.Name == "Healthy");
        // Comparing a tuple checks alive state, current health and maximum health in one
        // assertion, with all three values in the message.
        Assert.Equal((true, 15f, 15f), (player.IsAlive, player.Attributes![Stats.CurrentHealth], player.Attributes[Stats.MaximumHealth]));
    }

    [DatabaseFact]
    public async Task WhenADuelistLeavesTheGameItsDuelAreaTakesTheNextDuel()
    {
        // One duel area, for this test only: the grid test creates the configuration's own one.
        var configuration = this._wire.GameServer.Context.Configuration;
        // Saved here and restored in finally, so other tests keep the configuration the grid
        // created.
        var saved = configuration.DuelConfiguration;
        // With exactly one DuelArea, the second duel can only start if the leaver's duel freed
        // that area.
        using (var context = this._wire.GameServer.Context.PersistenceContextProvider.CreateNewContext())
        {
            configuration.DuelConfiguration = context.CreateNew<DuelConfiguration>();
            configuration.DuelConfiguration.DuelAreas.Add(context.CreateNew<DuelArea>());
        }

        try
        {
            await using var stayer = await this._wire.EnterWorldAsync("stayer", "Stayer");
            var duelist = (await this._wire.GameServer.Context.GetPlayersAsync()).Single(p => p.Name == "Stayer");
            // Disposing leaver at the end of this block disconnects it while it is in the duel.
            await using (var leaver = await this._wire.EnterWorldAsync("leaver", "Leaver"))
            {
                Assert.NotNull(await StartDuelAsync(leaver, "Leaver"));
            }

            // Stayer's DuelRoom clears once the leaver's departure ends the duel.
            await WaitAsync(() => duelist.DuelRoom is null);
            await using var next = await this._wire.EnterWorldAsync("nexter", "Nexter");
            var room = await StartDuelAsync(next, "Nexter");

            // The started room's Requested player is Nexter, which shows the single area took the
            // next duel.
            Assert.Equal((DuelState.DuelStarted, "Nexter"), (room?.State, room?.Requested.Name));

            // Stayer requests the duel and the named client accepts with "duelresponse:Stayer:1";
            // the result is Stayer's DuelRoom, which can be null if a wait ran out.
            async Task<DuelRoom?> StartDuelAsync(GameClient.GameClient requested, string name)
            {
                await stayer.SendStepAsync("duel:" + name);
                await WaitAsync(() => duelist.DuelRoom is not null);
                await requested.SendStepAsync("duelresponse:Stayer:1");
                await WaitAsync(() => duelist.DuelRoom is { State: DuelState.DuelStarted });
                return duelist.DuelRoom;
            }
        }
        finally
        {
            configuration.DuelConfiguration = saved;
        }
    }

    internal static async Task WaitAsync(Func<bool> condition)
    {
        // The condition is checked before each delay, so a condition that is already true returns
        // at once.
        for (var wait = 0; wait < 100 && !condition(); wait++)
        {
            await Task.Delay(50);
        }
    }
}
