namespace RENVOLOR.Tests.Server;

using Bunit;
using Microsoft.Extensions.DependencyInjection;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.Persistence;
using RENVOLOR.Tests.AdminPanel;
using RENVOLOR.Tests.EntityFramework;
using RENVOLOR.Web.AdminPanel.Pages;
using RENVOLOR.Web.Shared.Components.Toast;

/// <summary>
/// What the duel path needs on a server as it starts: the duel configuration, which the panel's Duels grid creates, and
/// duelists who enter the world alive.
/// </summary>
[Collection(nameof(ServerStartTests))]
public sealed class DuelPathTests(GameOverTheWireTests.Server server) : IClassFixture<GameOverTheWireTests.Server>
{
    private readonly GameOverTheWireTests _wire = new(server);

    [DatabaseFact]
    public async Task TheDuelsGridCreatesTheDuelConfigurationOfTheGameConfiguration()
    {
        using var panel = ConfigurationEditorPagesTests.CreatePanel(server.Host!);
        var page = panel.Render<EditConfigGrid>(p => p.Add(e => e.TypeString, typeof(DuelConfiguration).FullName!));
        page.WaitForElement("#config-grid-new").Click();
        page.WaitForElement("input[id^='DuelConfiguration-MaximumSpectatorsPerDuelRoom-']").Change("5");
        page.Find("#config-grid-create form").Submit();

        ConfigurationEditorPagesTests.WaitUntilSaved(panel, page);
        Assert.Equal(5, this._wire.GameServer.Context.Configuration.DuelConfiguration?.MaximumSpectatorsPerDuelRoom);
        using var check = server.Host!.PersistenceContextProvider!.CreateNewConfigurationContext();
        Assert.Equal(5, (await check.GetAsync<GameConfiguration>()).Single().DuelConfiguration?.MaximumSpectatorsPerDuelRoom);

        // The one it references is there: a second one is refused, not stored beside it.
        page.WaitForElement("#config-grid-new").Click();
        page.WaitForElement("#config-grid-create form").Submit();
        page.WaitForAssertion(() => Assert.Equal(ToastLevel.Error, panel.Services.GetRequiredService<IToastService>().Toasts.Last().Level));
        using var again = server.Host.PersistenceContextProvider.CreateNewConfigurationContext();
        Assert.Single(await again.GetAsync<DuelConfiguration>());
    }

    [DatabaseFact]
    public async Task ANewCharacterEntersTheWorldAliveWithTheHealthOfItsVitality()
    {
        await using var client = await this._wire.EnterWorldAsync("healthy", "Healthy");

        var player = (await this._wire.GameServer.Context.GetPlayersAsync()).Single(p => p.Name == "Healthy");
        Assert.Equal((true, 15f, 15f), (player.IsAlive, player.Attributes![Stats.CurrentHealth], player.Attributes[Stats.MaximumHealth]));
    }
}
