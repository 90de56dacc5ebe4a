using Bunit;
using Microsoft.Extensions.DependencyInjection;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;
using RENVOLOR.Startup;
using RENVOLOR.Tests.EntityFramework;
using RENVOLOR.Web.AdminPanel.Pages;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Web.Shared;
using RENVOLOR.Web.Shared.Services;

namespace RENVOLOR.Tests.AdminPanel;

/// <summary>The panel's generic editors (edit-config, edit-config-grid, edit-account) on the server's persistence.</summary>
[Collection(nameof(Server.ServerStartTests))]
public class ConfigurationEditorPagesTests
{
    [DatabaseFact]
    public Task EditConfigSavesAChangedMonster() => AdminPanelHostTests.WithServerAsync(async (_, host) =>
    {
        var configuration = await host.ConfigurationSource!.GetOwnerAsync();
        var context = await host.ConfigurationSource.GetContextAsync();
        var monster = context.CreateNew<MonsterDefinition>();
        monster.Number = 901;
        monster.Designation = "Goblin";
        configuration.Monsters.Add(monster);
        await context.SaveChangesAsync();

        using var panel = CreatePanel(host);
        var page = panel.Render<EditConfig>(p => p.Add(e => e.TypeString, typeof(MonsterDefinition).FullName!).Add(e => e.Id, monster.GetId()));
        page.WaitForElement("input[id^='MonsterDefinition-Designation-']").Change("Goblin King");
        page.Find("#edit-config-save").Click();
        page.WaitForAssertion(() => Assert.False(page.Find("#edit-config-save").HasAttribute("disabled")));

        using var check = host.PersistenceContextProvider!.CreateNewConfigurationContext();
        Assert.Equal("Goblin King", (await check.GetByIdAsync<MonsterDefinition>(monster.GetId())).Designation.ValueInNeutralLanguage);
    });

    [DatabaseFact]
    public Task EditConfigGridAddsAMiniGame() => AdminPanelHostTests.WithServerAsync(async (_, host) =>
    {
        using var panel = CreatePanel(host);
        var page = panel.Render<EditConfigGrid>(p => p.Add(e => e.TypeString, typeof(MiniGameDefinition).FullName!));
        page.WaitForElement("#config-grid-new").Click();
        page.WaitForElement("input[id^='MiniGameDefinition-Name-']").Change("Blood Castle 1");
        page.Find("#config-grid-create form").Submit();

        page.WaitForAssertion(() => Assert.Contains("Blood Castle 1", page.Find("table").TextContent, StringComparison.Ordinal));
        using var check = host.PersistenceContextProvider!.CreateNewConfigurationContext();
        Assert.Contains(await check.GetAsync<MiniGameDefinition>(), m => m.Name.ValueInNeutralLanguage == "Blood Castle 1");
    });

    [DatabaseFact]
    public Task EditAccountAddsACharacterToTheAccount() => AdminPanelHostTests.WithServerAsync(async (_, host) =>
    {
        var configuration = await host.ConfigurationSource!.GetOwnerAsync();
        Guid accountId;
        using (var context = host.PersistenceContextProvider!.CreateNewPlayerContext(configuration))
        {
            var account = context.CreateNew<Account>();
            account.LoginName = "hero";
            await context.SaveChangesAsync();
            accountId = account.GetId();
        }

        using var panel = CreatePanel(host);
        var page = panel.Render<EditAccount>(p => p.Add(e => e.AccountId, accountId));
        page.WaitForElement("#edit-account-add-character").Click();
        page.WaitForElement("#edit-account-new-character input[id*='-Name-']").Change("Knight");
        page.WaitForElement("#edit-account-new-character select[id*='-CharacterClass-'] option[value='0']");
        page.Find("#edit-account-new-character select[id*='-CharacterClass-']").Change("0");
        page.Find("#edit-account-new-character form").Submit();

        page.WaitForAssertion(() => Assert.Contains("Knight", page.Find("#edit-account-characters").TextContent, StringComparison.Ordinal));
        page.WaitForAssertion(() => Assert.False(page.Find("#edit-account-save").HasAttribute("disabled")));
        using var check = host.PersistenceContextProvider.CreateNewPlayerContext(configuration);
        var character = Assert.Single((await check.GetAccountByLoginNameAsync("hero"))!.Characters);
        Assert.Equal("Knight", character.Name);
        Assert.NotNull(character.CharacterClass);
    });

    private static BunitContext CreatePanel(ServerHost host)
    {
        var panel = new BunitContext();
        panel.Services.AddToasts();
        panel.Services.AddSingleton<IDataSource<GameConfiguration>>(host.ConfigurationSource!);
        panel.Services.AddSingleton<IPersistenceContextProvider>(host.PersistenceContextProvider!);
        panel.Services.AddScoped(typeof(IDataService<>), typeof(ConfigurationDataService<>));
        return panel;
    }
}
