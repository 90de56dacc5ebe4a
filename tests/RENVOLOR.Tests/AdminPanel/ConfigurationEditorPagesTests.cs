/*
 * Each test starts a server through AdminPanelHostTests.WithServerAsync, seeds configuration or
 * player data through the host's persistence, and renders one of the panel's editor pages in a
 * bUnit context built by CreatePanel. It then drives the page's inputs and save button, waits for
 * a success toast, and reads the data back through a new context to see what was stored. Pages
 * whose selects fill their choices asynchronously are driven through page.InvokeAsync, so that
 * finding an element and changing it happen in one turn of the renderer. Several tests also check
 * that additions made on a page but never saved are dropped once the page is left or shows another
 * object.
 */
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.Persistence;
using RENVOLOR.Startup;
using RENVOLOR.Tests.EntityFramework;
using RENVOLOR.Web.AdminPanel.Pages;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Web.Shared;
using RENVOLOR.Web.Shared.Components.Toast;
using RENVOLOR.Web.Shared.Services;

namespace RENVOLOR.Tests.AdminPanel;

/// <summary>The panel's generic editors (edit-config, edit-config-grid, edit-account) on the server's persistence.</summary>
[Collection(nameof(Server.ServerStartTests))]
public class ConfigurationEditorPagesTests
{
    [DatabaseFact]
    public Task EditConfigSavesAChangedMonster() => AdminPanelHostTests.WithServerAsync(async (_, host) =>
    {
        // The owner and context come from the same configuration source that CreatePanel hands to
        // the panel, so the page edits the monster added here.
        var configuration = await host.ConfigurationSource!.GetOwnerAsync();
        var context = await host.ConfigurationSource.GetContextAsync();
        var monster = context.CreateNew<MonsterDefinition>();
        monster.Number = 901;
        monster.Designation = "Goblin";
        configuration.Monsters.Add(monster);
        await context.SaveChangesAsync();

        using var panel = CreatePanel(host);
        // EditConfig is told the entity type by its full name and the object by its id.
        var page = panel.Render<EditConfig>(p => p.Add(e => e.TypeString, typeof(MonsterDefinition).FullName!).Add(e => e.Id, monster.GetId()));
        // Inputs are matched by the start of their id, which holds the type and property name; the
        // rest of the id is not relied on.
        page.WaitForElement("input[id^='MonsterDefinition-Designation-']").Change("Goblin King");
        page.Find("#edit-config-save").Click();
        // Completion is judged by the success toast, not by the page's markup, so the check below
        // runs only after the save finished.
        WaitUntilSaved(panel, page);

        // A new context reads from persistence, not the object the page edited, so the assertion
        // proves the change was stored.
        using var check = host.PersistenceContextProvider!.CreateNewConfigurationContext();
        // Designation is a localized text, and the input's plain value ends up as its
        // neutral-language value.
        Assert.Equal("Goblin King", (await check.GetByIdAsync<MonsterDefinition>(monster.GetId())).Designation.ValueInNeutralLanguage);
    });

    [DatabaseFact]
    public Task EditConfigGridAddsAMiniGame() => AdminPanelHostTests.WithServerAsync(async (_, host) =>
    {
        using var panel = CreatePanel(host);
        var page = panel.Render<EditConfigGrid>(p => p.Add(e => e.TypeString, typeof(MiniGameDefinition).FullName!));
        // The grid's new button opens a create form, and submitting that form is what saves the
        // new mini game.
        page.WaitForElement("#config-grid-new").Click();
        page.WaitForElement("input[id^='MiniGameDefinition-Name-']").Change("Blood Castle 1");
        page.Find("#config-grid-create form").Submit();

        WaitUntilSaved(panel, page);
        // Besides the toast, the grid's table must list the created mini game once the save is
        // done.
        page.WaitForAssertion(() => Assert.Contains("Blood Castle 1", page.Find("table").TextContent, StringComparison.Ordinal));
        using var check = host.PersistenceContextProvider!.CreateNewConfigurationContext();
        Assert.Contains(await check.GetAsync<MiniGameDefinition>(), m => m.Name.ValueInNeutralLanguage == "Blood Castle 1");
    });

    [DatabaseFact]
    public Task EditAccountAddsACharacterToTheAccount() => AdminPanelHostTests.WithServerAsync(async (_, host) =>
    {
        var configuration = await host.ConfigurationSource!.GetOwnerAsync();
        Guid accountId;
        // The account is made in a player context bound to the configuration, with nothing set but
        // its login name.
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
        const string classSelect = "#edit-account-new-character select[id*='-CharacterClass-']";
        // An option with value 0 in the class select shows that the select has received its
        // choices.
        page.WaitForElement(classSelect + " option[value='0']");

        // The form's lookup fields load their choices one after another.
        await Task.Delay(3000);
        // The option with value 0 is chosen; the test later checks only that some class is set,
        // not which one.
        page.Find(classSelect).Change("0");
        page.Find("#edit-account-new-character input[id*='-Name-']").Change("Knight");
        page.Find("#edit-account-new-character form").Submit();

        // The page lists the new character right after the submit, before the data is stored.
        Assert.Contains("Knight", page.Find("#edit-account-characters").TextContent, StringComparison.Ordinal);
        Character? character = null;
        // Polls at most 60 times with 500 ms between tries, about 30 seconds in all, and opens a
        // new player context each time so the stored state is read fresh.
        for (var attempt = 0; attempt < 60 && character is null; attempt++)
        {
            // The page saves after it shows the new character.
            await Task.Delay(500);
            using var check = host.PersistenceContextProvider.CreateNewPlayerContext(configuration);
            character = (await check.GetAccountByLoginNameAsync("hero"))!.Characters.SingleOrDefault();
        }

        // If no character was stored, the failure message joins the texts of all toasts with " |
        // ", so an error the page reported shows in the test output.
        Assert.True(character is not null, string.Join(" | ", panel.Services.GetRequiredService<IToastService>().Toasts.Select(t => t.Message)));
        Assert.Equal("Knight", character.Name);
        Assert.NotNull(character.CharacterClass);
    });

    [DatabaseFact]
    public Task EditAccountShowsTheVaultsItemsAndSavesAnAddedOne() => AdminPanelHostTests.WithServerAsync(async (_, host) =>
    {
        var configuration = await host.ConfigurationSource!.GetOwnerAsync();
        var configurationContext = await host.ConfigurationSource.GetContextAsync();
        foreach (var name in new[] { "Sword", "Shield" })
        {
            // The two definitions are saved into the configuration so that the vault's item
            // selects can offer Sword and Shield.
            var definition = configurationContext.CreateNew<ItemDefinition>();
            definition.Name = name;
            configuration.Items.Add(definition);
        }

        await configurationContext.SaveChangesAsync();
        Guid accountId;
        using (var context = host.PersistenceContextProvider!.CreateNewPlayerContext(configuration))
        {
            var account = context.CreateNew<Account>();
            account.LoginName = "hero";
            // The vault is an item storage created for this account and holds one sword at level
            // 3.
            account.Vault = context.CreateNew<ItemStorage>();
            var sword = context.CreateNew<Item>();
            sword.Definition = configuration.Items.Single(i => i.Name.ValueInNeutralLanguage == "Sword");
            sword.Level = 3;
            account.Vault.Items.Add(sword);
            await context.SaveChangesAsync();
            accountId = account.GetId();
        }

        using var panel = CreatePanel(host);
        var page = panel.Render<EditAccount>(p => p.Add(e => e.AccountId, accountId));
        // Act runs the action on the renderer's dispatcher and blocks until it has completed.
        void Act(Action action) => page.InvokeAsync(action).GetAwaiter().GetResult();
        // Vault looks up the fieldset with the legend "Vault" again on every call, so it always
        // sees the latest render.
        AngleSharp.Dom.IElement Vault() => page.FindAll("fieldset").First(f => f.QuerySelector("legend")!.TextContent == "Vault");

        // The vault is the account's own: its items are edited in place, no select offers other storages.
        page.WaitForAssertion(() => Assert.Equal("3", Vault().QuerySelector("input[id^='Item-Level-']")!.GetAttribute("value")), TimeSpan.FromSeconds(30));
        Assert.Empty(page.FindAll("select[id*='-Vault-']"));
        // The last Add button inside the vault fieldset appends an empty item row.
        Act(() => Vault().QuerySelectorAll("button").Last(b => b.TextContent == "Add").Click());
        const string definitions = "select[id^='Item-Definition-']";
        // The newest row's definition select is the last one on the page; the wait lasts until it
        // offers Shield.
        page.WaitForAssertion(() => Assert.Contains(page.FindAll(definitions).Last().QuerySelectorAll("option"), o => o.TextContent == "Shield"), TimeSpan.FromSeconds(30));
        // The select is found and changed in the same Act, so the element changed is the one just
        // found even if the page renders again in between.
        Act(() =>
        {
            var last = page.FindAll(definitions).Last();
            last.Change(last.QuerySelectorAll("option").First(o => o.TextContent == "Shield").GetAttribute("value"));
        });
        // The new item goes into slot 2, which is what the stored Shield must carry.
        Act(() => page.FindAll("input[id^='Item-ItemSlot-']").Last().Change("2"));
        Act(() => page.Find("#edit-account-save").Click());
        WaitUntilSaved(panel, page);

        using var check = host.PersistenceContextProvider.CreateNewPlayerContext(configuration);
        var items = (await check.GetAccountByLoginNameAsync("hero"))!.Vault!.Items;
        // The sword kept its level of 3 through the save, and the added shield is stored in slot
        // 2.
        Assert.Equal(3, items.Single(i => i.Definition!.Name.ValueInNeutralLanguage == "Sword").Level);
        Assert.Equal(2, items.Single(i => i.Definition!.Name.ValueInNeutralLanguage == "Shield").ItemSlot);
    });

    [DatabaseFact]
    public Task EditConfigGivesAMonsterItsAttributesAndDropGroupsAndRemovesThem() => AdminPanelHostTests.WithServerAsync(async (_, host) =>
    {
        var configuration = await host.ConfigurationSource!.GetOwnerAsync();
        var context = await host.ConfigurationSource.GetContextAsync();
        var monster = context.CreateNew<MonsterDefinition>();
        monster.Number = 277;
        configuration.Monsters.Add(monster);
        var drops = context.CreateNew<DropItemGroup>();
        drops.Description = "Jewels";
        configuration.DropItemGroups.Add(drops);
        await context.SaveChangesAsync();

        using var panel = CreatePanel(host);
        var page = panel.Render<EditConfig>(p => p.Add(e => e.TypeString, typeof(MonsterDefinition).FullName!).Add(e => e.Id, monster.GetId()));
        // List returns the first fieldset whose legend equals the caption exactly.
        AngleSharp.Dom.IElement List(string caption) => page.FindAll("fieldset").First(f => f.QuerySelector("legend")!.TextContent == caption);

        // The selects load their choices while the page renders: each input is found and changed in one turn of the renderer.
        void Act(Action action) => page.InvokeAsync(action).GetAwaiter().GetResult();
        // Choose waits up to 30 seconds until the last select matching the selector offers the
        // caption, then sets that option's value in one renderer turn.
        void Choose(string select, string caption)
        {
            page.WaitForAssertion(() => Assert.Contains(page.FindAll(select).Last().QuerySelectorAll("option"), o => o.TextContent == caption), TimeSpan.FromSeconds(30));
            Act(() =>
            {
                var last = page.FindAll(select).Last();
                last.Change(last.QuerySelectorAll("option").First(o => o.TextContent == caption).GetAttribute("value"));
            });
        }

        // Each pass adds one attribute row and fills the newest row, so the two rows become
        // Maximum Health 1000 and Level 20.
        foreach (var (attribute, value) in new[] { ("Maximum Health", "1000"), ("Level", "20") })
        {
            // The click is retried inside WaitForAssertion until the Attributes fieldset with its
            // single Add button has been rendered.
            page.WaitForAssertion(() => Act(() => List("Attributes").QuerySelectorAll("button").Single(b => b.TextContent == "Add").Click()), TimeSpan.FromSeconds(30));
            Choose("select[id^='MonsterAttribute-AttributeDefinition-']", attribute);
            Act(() => page.FindAll("input[id^='MonsterAttribute-Value-']").Last().Change(value));
        }

        // The ListAddition select puts the existing drop group "Jewels" into the monster's list;
        // no new group is created.
        Choose("select[id^='ListAddition']", "Jewels");
        Act(() => page.Find("#edit-config-save").Click());
        WaitUntilSaved(panel, page);

        using (var check = host.PersistenceContextProvider!.CreateNewConfigurationContext())
        {
            var stored = await check.GetByIdAsync<MonsterDefinition>(monster.GetId());
            // The captions chosen above correspond to the Stats definitions, so each stored
            // attribute is found by its definition along with the value entered.
            Assert.Equal(1000, Assert.Single(stored.Attributes, a => a.AttributeDefinition == Stats.MaximumHealth).Value);
            Assert.Equal(20, Assert.Single(stored.Attributes, a => a.AttributeDefinition == Stats.Level).Value);
            Assert.Equal("Jewels", Assert.Single(stored.DropItemGroups).Description);
        }

        // The first Remove takes one of the two attribute rows; Single on the next click then also
        // proves that exactly one row was left.
        Act(() => List("Attributes").QuerySelectorAll("button").First(b => b.TextContent == "Remove").Click());
        Act(() => List("Attributes").QuerySelectorAll("button").Single(b => b.TextContent == "Remove").Click());
        Act(() => List("DropItemGroups").QuerySelectorAll("button").Single(b => b.TextContent == "Remove").Click());
        Act(() => page.Find("#edit-config-save").Click());
        // The first save's toast is still listed, so this wait counts two success toasts;
        // WaitUntilSaved would not pass here, since it expects a single toast.
        page.WaitForAssertion(() => Assert.Equal(2, panel.Services.GetRequiredService<IToastService>().Toasts.Count(t => t.Level == ToastLevel.Success)), TimeSpan.FromSeconds(30));

        using var reloaded = host.PersistenceContextProvider.CreateNewConfigurationContext();
        // The drop group is only unlinked from the monster, while the removed attributes leave no
        // MonsterAttribute at all in the store.
        Assert.Empty((await reloaded.GetByIdAsync<MonsterDefinition>(monster.GetId())).DropItemGroups);
        Assert.Empty(await reloaded.GetAsync<MonsterAttribute>());
    });

    [DatabaseFact]
    public Task EditConfigGivesANewCraftingOfAnNpcItsRecipe() => AdminPanelHostTests.WithServerAsync(async (_, host) =>
    {
        var configuration = await host.ConfigurationSource!.GetOwnerAsync();
        var context = await host.ConfigurationSource.GetContextAsync();
        var npc = context.CreateNew<MonsterDefinition>();
        npc.Number = 238;
        configuration.Monsters.Add(npc);
        var fruit = context.CreateNew<ItemDefinition>();
        fruit.Name = "Fruit";
        configuration.Items.Add(fruit);
        await context.SaveChangesAsync();

        using var panel = CreatePanel(host);
        var page = panel.Render<EditConfig>(p => p.Add(e => e.TypeString, typeof(MonsterDefinition).FullName!).Add(e => e.Id, npc.GetId()));
        void Act(Action action) => page.InvokeAsync(action).GetAwaiter().GetResult();
        // Add clicks the last Add button of the last fieldset with that legend, which reaches the
        // most recently rendered list of that caption.
        void Add(string caption) => Act(() => page.FindAll("fieldset").Last(f => f.QuerySelector("legend")!.TextContent == caption).QuerySelectorAll("button").Last(b => b.TextContent == "Add").Click());

        // The new crafting comes with its settings, so its recipe is entered in place.
        page.WaitForAssertion(() => Add("ItemCraftings"), TimeSpan.FromSeconds(30));
        // The success percentage is entered into the settings that came with the new crafting.
        Act(() => page.Find("input[id^='SimpleCraftingSettings-SuccessPercent-']").Change("60"));
        // The required item row keeps its defaults; the check only counts it.
        Add("RequiredItems");
        Add("ResultItems");
        const string result = "select[id^='ItemCraftingResultItem-ItemDefinition-']";
        // The result item's select is the only one with this id prefix, so Find can be used
        // without Last.
        page.WaitForAssertion(() => Assert.Contains(page.Find(result).QuerySelectorAll("option"), o => o.TextContent == "Fruit"), TimeSpan.FromSeconds(30));
        Act(() => page.Find(result).Change(page.Find(result).QuerySelectorAll("option").First(o => o.TextContent == "Fruit").GetAttribute("value")));
        Act(() => page.Find("#edit-config-save").Click());
        WaitUntilSaved(panel, page);

        using var check = host.PersistenceContextProvider!.CreateNewConfigurationContext();
        // Single proves that exactly one crafting was stored, and the check reads its settings
        // without a null test.
        var settings = Assert.Single((await check.GetByIdAsync<MonsterDefinition>(npc.GetId())).ItemCraftings).SimpleCraftingSettings!;
        Assert.Equal(60, settings.SuccessPercent);
        Assert.Single(settings.RequiredItems);
        Assert.Equal("Fruit", Assert.Single(settings.ResultItems).ItemDefinition!.Name.ValueInNeutralLanguage);
    });

    [DatabaseFact]
    public Task EditConfigGivesAMerchantAStoreWithItsItems() => AdminPanelHostTests.WithServerAsync(async (_, host) =>
    {
        var configuration = await host.ConfigurationSource!.GetOwnerAsync();
        var context = await host.ConfigurationSource.GetContextAsync();
        var npc = context.CreateNew<MonsterDefinition>();
        npc.Number = 250;
        configuration.Monsters.Add(npc);
        var fruit = context.CreateNew<ItemDefinition>();
        fruit.Name = "Fruit";
        configuration.Items.Add(fruit);
        await context.SaveChangesAsync();

        using var panel = CreatePanel(host);
        var page = panel.Render<EditConfig>(p => p.Add(e => e.TypeString, typeof(MonsterDefinition).FullName!).Add(e => e.Id, npc.GetId()));
        void Act(Action action) => page.InvokeAsync(action).GetAwaiter().GetResult();

        // The store is no select of every item storage: the NPC gets its own, whose items are entered in place.
        page.WaitForAssertion(() => Assert.Empty(page.FindAll("select[id^='MonsterDefinition-MerchantStore-']")), TimeSpan.FromSeconds(30));
        // The add-store button gives the NPC a store, and the last Add inside it appends an item
        // row to that store.
        Act(() => page.Find("#edit-config-add-store").Click());
        Act(() => page.Find("#edit-config-merchant-store").QuerySelectorAll("button").Last(b => b.TextContent == "Add").Click());
        const string definition = "select[id^='Item-Definition-']";
        page.WaitForAssertion(() => Assert.Contains(page.Find(definition).QuerySelectorAll("option"), o => o.TextContent == "Fruit"), TimeSpan.FromSeconds(30));
        Act(() => page.Find(definition).Change(page.Find(definition).QuerySelectorAll("option").First(o => o.TextContent == "Fruit").GetAttribute("value")));
        Act(() => page.Find("input[id^='Item-ItemSlot-']").Change("3"));

        // Another session's page of the NPC, left before this one saves, leaves this page's store alone.
        using (var other = CreatePanel(host))
        {
            // The second panel shows the same NPC until its save button appears; disposing its
            // components then leaves that page without a save.
            other.Render<EditConfig>(p => p.Add(e => e.TypeString, typeof(MonsterDefinition).FullName!).Add(e => e.Id, npc.GetId())).WaitForElement("#edit-config-save", TimeSpan.FromSeconds(30));
            await other.DisposeComponentsAsync();
        }

        Act(() => page.Find("#edit-config-save").Click());
        WaitUntilSaved(panel, page);

        using var check = host.PersistenceContextProvider!.CreateNewConfigurationContext();
        // The stored store holds exactly the item entered here, Fruit in slot 3, so the other page
        // being left did not drop this page's unsaved store.
        var item = Assert.Single((await check.GetByIdAsync<MonsterDefinition>(npc.GetId())).MerchantStore!.Items);
        Assert.Equal(("Fruit", 3), (item.Definition!.Name.ValueInNeutralLanguage, item.ItemSlot));
    });

    [DatabaseFact]
    public Task AnAddLeftUnsavedIsGoneAndAfterAnAccountPageASaveOnAnotherPageSucceeds() => AdminPanelHostTests.WithServerAsync(async (_, host) =>
    {
        var configuration = await host.ConfigurationSource!.GetOwnerAsync();
        var context = await host.ConfigurationSource.GetContextAsync();
        var npc = context.CreateNew<MonsterDefinition>();
        npc.Number = 238;
        configuration.Monsters.Add(npc);
        var monster = context.CreateNew<MonsterDefinition>();
        monster.Number = 901;
        configuration.Monsters.Add(monster);
        await context.SaveChangesAsync();
        Guid accountId;
        using (var playerContext = host.PersistenceContextProvider!.CreateNewPlayerContext(configuration))
        {
            var account = playerContext.CreateNew<Account>();
            account.LoginName = "hero";
            await playerContext.SaveChangesAsync();
            accountId = account.GetId();
        }

        using var panel = CreatePanel(host);
        var page = panel.Render<EditConfig>(p => p.Add(e => e.TypeString, typeof(MonsterDefinition).FullName!).Add(e => e.Id, npc.GetId()));
        // The click is retried until the ItemCraftings fieldset exists, and it runs in one
        // renderer turn.
        page.WaitForAssertion(() => page.InvokeAsync(() => page.FindAll("fieldset").Last(f => f.QuerySelector("legend")!.TextContent == "ItemCraftings").QuerySelectorAll("button").Last(b => b.TextContent == "Add").Click()).GetAwaiter().GetResult(), TimeSpan.FromSeconds(30));
        // The addition shows at once on the test's own npc object, so that object is what the page
        // edits.
        Assert.Single(npc.ItemCraftings);
        await page.InvokeAsync(() => page.Find("#edit-config-add-store").Click());
        // The config page is disposed without a save, which leaves both the crafting and the store
        // unsaved.
        await panel.DisposeComponentsAsync();
        // An account page is rendered in the same panel until its save button appears, before
        // another config page is opened there.
        panel.Render<EditAccount>(p => p.Add(e => e.AccountId, accountId)).WaitForElement("#edit-account-save", TimeSpan.FromSeconds(30));
        page = panel.Render<EditConfig>(p => p.Add(e => e.TypeString, typeof(MonsterDefinition).FullName!).Add(e => e.Id, monster.GetId()));
        page.WaitForElement("input[id^='MonsterDefinition-Designation-']", TimeSpan.FromSeconds(30)).Change("Goblin");
        page.Find("#edit-config-save").Click();
        // The other monster's save must end in exactly one success toast.
        WaitUntilSaved(panel, page);

        // Both the in-memory npc and the stored one are free of the abandoned crafting, and no
        // store was stored either, so the later save did not carry these additions along.
        Assert.Empty(npc.ItemCraftings);
        using var check = host.PersistenceContextProvider.CreateNewConfigurationContext();
        var stored = await check.GetByIdAsync<MonsterDefinition>(npc.GetId());
        Assert.Empty(stored.ItemCraftings);
        Assert.Null(stored.MerchantStore);
    });

    [DatabaseFact]
    public Task AStoreLeftUnsavedIsGoneWhenThePageShowsAnotherObject() => AdminPanelHostTests.WithServerAsync(async (_, host) =>
    {
        var configuration = await host.ConfigurationSource!.GetOwnerAsync();
        var context = await host.ConfigurationSource.GetContextAsync();
        var npc = context.CreateNew<MonsterDefinition>();
        npc.Number = 250;
        configuration.Monsters.Add(npc);
        await context.SaveChangesAsync();

        using var panel = CreatePanel(host);
        var page = panel.Render<EditConfig>(p => p.Add(e => e.TypeString, typeof(MonsterDefinition).FullName!).Add(e => e.Id, npc.GetId()));
        // The store is added to the NPC but not saved.
        page.WaitForElement("#edit-config-add-store", TimeSpan.FromSeconds(30)).Click();
        // Rendering again with new parameters points the same page at the game configuration
        // itself, and that object is what gets saved next.
        page.Render(p => p.Add(e => e.TypeString, typeof(GameConfiguration).FullName!).Add(e => e.Id, configuration.GetId()));
        page.WaitForElement("#edit-config-save", TimeSpan.FromSeconds(30)).Click();
        WaitUntilSaved(panel, page);

        using var check = host.PersistenceContextProvider!.CreateNewConfigurationContext();
        // The NPC is still stored without a store, so the save of the other object did not persist
        // the abandoned one.
        Assert.Null((await check.GetByIdAsync<MonsterDefinition>(npc.GetId())).MerchantStore);
    });

    /// <summary>
    /// Retries for up to 30 seconds and passes only once exactly one toast exists and it is a
    /// success. An error toast keeps the wait failing until the time runs out, and a test that
    /// saves twice must count success toasts on its own.
    /// </summary>
    internal static void WaitUntilSaved<T>(BunitContext panel, IRenderedComponent<T> page)
        where T : Microsoft.AspNetCore.Components.IComponent
        => page.WaitForAssertion(() => Assert.Equal(ToastLevel.Success, Assert.Single(panel.Services.GetRequiredService<IToastService>().Toasts).Level), TimeSpan.FromSeconds(30));

    /// <summary>
    /// Each panel gets its own service container with toasts, the host's configuration source and
    /// persistence provider as singletons, and a scoped ConfigurationDataService for every
    /// IDataService type. The caller disposes it.
    /// </summary>
    internal static BunitContext CreatePanel(ServerHost host)
    {
        var panel = new BunitContext();
        panel.Services.AddToasts();
        panel.Services.AddSingleton<IDataSource<GameConfiguration>>(host.ConfigurationSource!);
        panel.Services.AddSingleton<IPersistenceContextProvider>(host.PersistenceContextProvider!);
        panel.Services.AddScoped(typeof(IDataService<>), typeof(ConfigurationDataService<>));
        return panel;
    }
}
