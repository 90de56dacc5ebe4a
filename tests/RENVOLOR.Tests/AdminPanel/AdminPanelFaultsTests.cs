/*
 * Tests of the admin panel: each either starts a whole server through
 * AdminPanelHostTests.WithServerAsync and drives its pages with bUnit or its services directly, or
 * works on an in-memory user store. Page tests click and submit by element ids, wait for toasts or
 * for saves, and then read the database through a fresh context, so the assertions see stored rows
 * and not the panel's objects. AddIdentity is the shared set-up for ASP.NET Core Identity over an
 * admin user repository. Totp computes the current authenticator code for the two-factor test, and
 * Viewer is the caller without write rights.
 */
using System.Buffers.Binary;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Security.Cryptography;
using Bunit;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.ItemDefinitions;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.AdminAuth;
using RENVOLOR.Persistence.EntityFramework.AdminAuth;
using RENVOLOR.Tests.EntityFramework;
using RENVOLOR.Web.AdminPanel;
using RENVOLOR.Web.AdminPanel.Auth;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Pages;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Web.Shared;
using RENVOLOR.Web.Shared.Components.Toast;
using RENVOLOR.Web.Shared.Services;

namespace RENVOLOR.Tests.AdminPanel;

/// <summary>The admin panel's faults found when tried as a new user: creations, the cash shop, item names, two-factor set-up, the log viewer and log downloads.</summary>
[Collection(nameof(Server.ServerStartTests))]
public class AdminPanelFaultsTests
{
    [DatabaseFact]
    public Task AViewersAccountCreateIsRefusedWithItsMessage() => AdminPanelHostTests.WithServerAsync(async (_, host) =>
    {
        // The Viewer caller is registered as the operation context, so AccountWriteOperations
        // resolved from this scope act for a caller that has only the Viewer role.
        await using var services = new ServiceCollection()
            .AddLogging()
            .AddSingleton<IServerProvider>(host)
            .AddSingleton<ILoginServer>(host.LoginServer)
            .AddSingleton<IPersistenceContextProvider>(host.PersistenceContextProvider!)
            .AddSingleton<IDataSource<GameConfiguration>>(host.ConfigurationSource!)
            .AddSingleton<IAdminOperationContext, Viewer>()
            .AddAdminUserRepository()
            .AddAdminReadOperations()
            .AddToasts()
            .BuildServiceProvider();
        using var scope = services.CreateScope();
        var modal = new ModalService();
        var toasts = scope.ServiceProvider.GetRequiredService<IToastService>();
        var accounts = new AccountService(host.PersistenceContextProvider!, host.ConfigurationSource!, scope.ServiceProvider.GetRequiredService<AccountWriteOperations>(), modal, toasts);

        // The dialog runs as a task; Close(true) answers the modal as confirmed, and awaiting the
        // task afterwards lets the service attempt the write and report its refusal as a toast.
        var create = accounts.CreateNewInModalDialogAsync();
        modal.Close(true);
        await create;

        // Exactly one error toast must exist, and it must carry the refusal's message.
        Assert.Equal("The operation is not allowed for this caller.", Assert.Single(toasts.Toasts, t => t.Level == ToastLevel.Error).Message);
    });

    [DatabaseFact]
    public Task ATeamMemberIsRefusedWithItsReasonOrCreatedWithItsRoleRow() => AdminPanelHostTests.WithServerAsync(async (_, host) =>
    {
        var users = new AdminUserRepository();
        // The repository's storage is ensured before the identity store uses it.
        await users.EnsureStorageAsync();
        await using var services = AddIdentity(new ServiceCollection(), users).BuildServiceProvider();
        var modal = new ModalService();
        var toasts = new ToastService();
        var team = new AdminUserManagementService(users, services.GetRequiredService<UserManager<AdminUser>>(), null!, modal, toasts);

        // Starts the create dialog, renders the modal's content in a separate bUnit context, types
        // the login name and the password into its first two inputs, confirms the modal and
        // returns the service's answer.
        async Task<bool> CreateAsync(string password)
        {
            var create = team.CreateNewInModalDialogAsync();
            using var content = new BunitContext();
            var inputs = content.Render(modal.Content!).FindAll("input");
            inputs[0].Input("member");
            inputs[1].Input(password);
            modal.Close(true);
            return await create;
        }

        // 101 characters is one past the upper bound named in the message; the call returns false
        // and leaves exactly one toast.
        Assert.False(await CreateAsync(new string('x', 101)));
        Assert.Equal("The password needs 12 to 100 characters.", Assert.Single(toasts.Toasts).Message);
        Assert.True(await CreateAsync("Strong-Pass-1234"));

        // The member must be stored and must also have a role row for the Viewer role, found
        // through the role list.
        var member = Assert.Single(await users.GetAllAsync(), u => u.LoginName == "member");
        var viewer = (await new AdminRbacService().GetRolesAsync()).Single(r => r.Role.Name == AdminRoles.Viewer).Role;
        Assert.Contains(await new AdminRbacService().GetUserRolesAsync(), r => r.UserId == member.Id && r.RoleId == viewer.Id);
    });

    [DatabaseFact]
    public Task ANewCharacterNeedsANameClassAndMapAndGetsAnInventoryOfItsOwn() => AdminPanelHostTests.WithServerAsync(async (_, host) =>
    {
        var configuration = await host.ConfigurationSource!.GetOwnerAsync();
        Guid accountId;
        // An account "hero" with a character "Old" that has its own inventory is saved before the
        // panel opens; the id is read after the save.
        using (var context = host.PersistenceContextProvider!.CreateNewPlayerContext(configuration))
        {
            var account = context.CreateNew<Account>();
            account.LoginName = "hero";
            var old = context.CreateNew<Character>();
            old.Name = "Old";
            old.Inventory = context.CreateNew<ItemStorage>();
            account.Characters.Add(old);
            await context.SaveChangesAsync();
            accountId = account.GetId();
        }

        using var panel = ConfigurationEditorPagesTests.CreatePanel(host);
        var page = panel.Render<EditAccount>(p => p.Add(e => e.AccountId, accountId));
        page.WaitForElement("#edit-account-add-character").Click();
        const string form = "#edit-account-new-character ";
        // Waiting for the class option makes sure the class list has loaded before the empty form
        // is submitted.
        page.WaitForElement(form + "select[id*='-CharacterClass-'] option[value='0']");
        page.Find(form + "form").Submit();
        // The empty submit must give one toast that names every missing field.
        page.WaitForAssertion(() => Assert.Equal("A character needs a name, class, map.", Assert.Single(panel.Services.GetRequiredService<IToastService>().Toasts).Message), TimeSpan.FromSeconds(30));

        page.Find(form + "select[id*='-CharacterClass-']").Change("0");
        page.Find(form + "input[id*='-Name-']").Change("Knight");
        page.Find(form + "form").Submit();
        // The first error toast stays in the list, so success is read from the last toast.
        page.WaitForAssertion(() => Assert.Equal(ToastLevel.Success, panel.Services.GetRequiredService<IToastService>().Toasts.Last().Level), TimeSpan.FromSeconds(30));

        using var check = host.PersistenceContextProvider.CreateNewPlayerContext(configuration);
        var characters = (await check.GetAccountByLoginNameAsync("hero"))!.Characters;
        Assert.Equal(["Knight", "Old"], characters.Select(c => c.Name).Order());
        // Different inventory ids show that the new character got its own storage and does not
        // share the one of "Old".
        Assert.NotEqual(characters.Single(c => c.Name == "Old").Inventory!.GetId(), characters.Single(c => c.Name == "Knight").Inventory!.GetId());
    });

    [DatabaseFact]
    public Task TheAccountsSaveLeavesOutTheCharacterOfTheOpenNewCharacterForm() => AdminPanelHostTests.WithServerAsync(async (_, host) =>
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

        using var panel = ConfigurationEditorPagesTests.CreatePanel(host);
        var page = panel.Render<EditAccount>(p => p.Add(e => e.AccountId, accountId));
        // The new-character form is opened and filled in, but the account form is what gets
        // submitted.
        page.WaitForElement("#edit-account-add-character").Click();
        page.WaitForElement("#edit-account-new-character input[id*='-Name-']").Change("Knight");
        page.Find("#edit-account-form").Submit();
        ConfigurationEditorPagesTests.WaitUntilSaved(panel, page);

        using var check = host.PersistenceContextProvider.CreateNewPlayerContext(configuration);
        // Each WithServerAsync run uses its own new database and the account was stored without
        // characters, so any stored character would come from the open form.
        Assert.Empty(await check.GetAsync<Character>());
    });

    [DatabaseFact]
    public Task AGridCreateLeftOpenIsNotWrittenByTheNextSave() => AdminPanelHostTests.WithServerAsync(async (_, host) =>
    {
        // The monster count is taken first, from a context separate from the panel's.
        using var before = host.PersistenceContextProvider!.CreateNewConfigurationContext();
        var monsters = (await before.GetAsync<MonsterDefinition>()).Count();
        using (var panel = ConfigurationEditorPagesTests.CreatePanel(host))
        {
            var grid = panel.Render<EditConfigGrid>(p => p.Add(e => e.TypeString, typeof(MonsterDefinition).FullName!));
            // The create form is opened and the components are disposed without submitting it.
            grid.WaitForElement("#config-grid-new").Click();
            grid.WaitForElement("#config-grid-create");
            await panel.DisposeComponentsAsync();
        }

        // Saving the shared configuration context afterwards must leave the monster count as it
        // was.
        var context = await host.ConfigurationSource!.GetContextAsync();
        await context.SaveChangesAsync();

        using var check = host.PersistenceContextProvider.CreateNewConfigurationContext();
        Assert.Equal(monsters, (await check.GetAsync<MonsterDefinition>()).Count());
    });

    [DatabaseFact]
    public Task AGridCreatePressedTwiceAndSavedOnceWritesOneObject() => AdminPanelHostTests.WithServerAsync(async (_, host) =>
    {
        using var panel = ConfigurationEditorPagesTests.CreatePanel(host);
        var page = panel.Render<EditConfigGrid>(p => p.Add(e => e.TypeString, typeof(CastleSiegeConfiguration).FullName!));
        page.WaitForElement("#config-grid-new").Click();

        // Another page saves the shared context while the first form is open; the form is then left.
        await (await host.ConfigurationSource!.GetContextAsync()).SaveChangesAsync();
        // The open form is cancelled with its secondary button, then a new one is opened and
        // submitted, so the earlier form must add nothing.
        page.WaitForElement("#config-grid-create button.btn-secondary").Click();
        page.WaitForElement("#config-grid-new").Click();
        page.WaitForElement("#config-grid-create form").Submit();
        ConfigurationEditorPagesTests.WaitUntilSaved(panel, page);

        using var check = host.PersistenceContextProvider!.CreateNewConfigurationContext();
        // Exactly one castle-siege configuration must be stored after both forms.
        Assert.Single(await check.GetAsync<CastleSiegeConfiguration>());
    });

    [DatabaseFact]
    public Task AGenericGridRemovesARowForGood() => AdminPanelHostTests.WithServerAsync(async (_, host) =>
    {
        var configuration = await host.ConfigurationSource!.GetOwnerAsync();
        var context = await host.ConfigurationSource.GetContextAsync();
        // A slot type is added to the live configuration and saved before the grid renders, so the
        // grid lists it.
        var slotType = context.CreateNew<ItemSlotType>();
        slotType.Description = "Ring slots";
        configuration.ItemSlotTypes.Add(slotType);
        await context.SaveChangesAsync();

        using var panel = ConfigurationEditorPagesTests.CreatePanel(host);
        var page = panel.Render<EditConfigGrid>(p => p.Add(e => e.TypeString, typeof(ItemSlotType).FullName!));
        page.WaitForElement(".config-grid-remove").Click();
        ConfigurationEditorPagesTests.WaitUntilSaved(panel, page);

        // The removal is checked by id both in the live configuration's list and in a fresh
        // context.
        Assert.DoesNotContain(slotType, configuration.ItemSlotTypes);
        using var check = host.PersistenceContextProvider!.CreateNewConfigurationContext();
        Assert.DoesNotContain(await check.GetAsync<ItemSlotType>(), s => s.GetId() == slotType.GetId());
    });

    [DatabaseFact]
    public Task TheCashShopCatalogAddsAndRemovesAProduct() => AdminPanelHostTests.WithServerAsync(async (_, host) =>
    {
        using var panel = ConfigurationEditorPagesTests.CreatePanel(host);
        var page = panel.Render<CashShopCatalog>();
        page.WaitForElement("#config-grid-new").Click();
        page.WaitForElement("input[id^='CashShopProduct-Price-']").Change("150");
        page.Find("#config-grid-create form").Submit();
        // The wait ends when exactly one row with a remove button is shown, that is, when the
        // product has been created.
        page.WaitForAssertion(() => Assert.Single(page.FindAll(".config-grid-remove")), TimeSpan.FromSeconds(30));

        // Opens a new configuration context on each call, so every read comes from the database.
        async Task<IEnumerable<CashShopProduct>> StoredAsync()
        {
            using var check = host.PersistenceContextProvider!.CreateNewConfigurationContext();
            return await check.GetAsync<CashShopProduct>();
        }

        Assert.Equal(150, Assert.Single(await StoredAsync()).Price);
        // Removing the row must also delete the stored product, so the second read is empty.
        page.Find(".config-grid-remove").Click();
        page.WaitForAssertion(() => Assert.Empty(page.FindAll(".config-grid-remove")), TimeSpan.FromSeconds(30));
        Assert.Empty(await StoredAsync());
    });

    [DatabaseFact]
    public Task AnItemMadeOnTheItemDefinitionsPageShowsByItsNameInTheCashShopCatalog() => AdminPanelHostTests.WithServerAsync(async (_, host) =>
    {
        var configuration = await host.ConfigurationSource!.GetOwnerAsync();
        var context = await host.ConfigurationSource.GetContextAsync();
        var item = context.CreateNew<ItemDefinition>();
        configuration.Items.Add(item);
        // The metadata sets group 0, number 1 and an English name, and the catalog's choice is
        // expected to show that English name.
        ItemDefinitionStateStore.ApplyToDefinition(item, new ItemClientMetadata { Group = 0, Number = 1, NameEn = "Test Blade", NameVi = "Kiếm Thử" }, configuration, context);
        await context.SaveChangesAsync();

        using var panel = ConfigurationEditorPagesTests.CreatePanel(host);
        var page = panel.Render<CashShopCatalog>();
        page.WaitForElement("#config-grid-new").Click();
        const string choice = "select[id^='CashShopProduct-ItemDefinition-']";
        // The option with value 0 is expected to be the new item, shown by its name.
        Assert.Equal("Test Blade", page.WaitForElement(choice + " option[value='0']").TextContent);
        page.Find(choice).Change("0");
        page.Find("#config-grid-create form").Submit();
        // After the product is created, the catalog's table must show the item's name.
        page.WaitForAssertion(() => Assert.Contains("Test Blade", page.Find("table").TextContent, StringComparison.Ordinal), TimeSpan.FromSeconds(30));
    });

    [DatabaseFact]
    public async Task ALogFileDownloadsFromThePanelsLogsFolder()
    {
        // The bootstrap user from these variables is the account the request below signs in with.
        Environment.SetEnvironmentVariable("AdminPanel__Auth__BootstrapUser__LoginName", "host");
        Environment.SetEnvironmentVariable("AdminPanel__Auth__BootstrapUser__Password", "Correct-Horse-1");
        // The log file goes into a "logs" folder beside the default host settings file, under a
        // unique name made from 32 hex digits.
        var file = Path.Combine(Path.GetDirectoryName(HostSettingsStore.ResolveDefaultPath(AppContext.BaseDirectory))!, "logs", $"test-{Guid.NewGuid():N}.log");
        Directory.CreateDirectory(Path.GetDirectoryName(file)!);
        await File.WriteAllTextAsync(file, "a line");
        try
        {
            await AdminPanelHostTests.WithServerAsync(async (http, _) =>
            {
                (await http.PostAsJsonAsync(AdminAuthenticationDefaults.SignInPath, new { loginName = "host", password = "Correct-Horse-1" })).EnsureSuccessStatusCode();
                // GetStringAsync throws on any status that is not a success, so a matching body
                // shows the signed-in client could reach the file.
                Assert.Equal("a line", await http.GetStringAsync("/logs/" + Path.GetFileName(file)));
            });
        }
        finally
        {
            // The finally block removes the file and clears both variables even when the server or
            // a request fails.
            File.Delete(file);
            Environment.SetEnvironmentVariable("AdminPanel__Auth__BootstrapUser__LoginName", null);
            Environment.SetEnvironmentVariable("AdminPanel__Auth__BootstrapUser__Password", null);
        }
    }

    [Fact]
    public async Task TheSecurityPageTurnsTwoFactorSignInOnWithACheckedCodeAndOff()
    {
        // In-memory users and a fake authorization state whose name-identifier claim is the user's
        // id let the page find its current user without a server.
        var users = new MemoryAdminUsers();
        var user = new AdminUser { Id = Guid.NewGuid(), LoginName = "host", NormalizedLoginName = "HOST", SecurityStamp = "stamp" };
        await users.AddAsync(user);
        using var panel = new BunitContext();
        AddIdentity(panel.Services, users).AddScoped<CurrentAdminUserService>();
        panel.AddAuthorization().SetAuthorized("host").SetClaims(new Claim(ClaimTypes.NameIdentifier, user.Id.ToString()));
        var page = panel.Render<AccountSecurity>();

        // A wrong code must bring up the error element before the real code is entered.
        page.WaitForElement("#account-security-setup").Click();
        var key = page.Find("#account-security-key").TextContent;
        page.Find("#account-security-code").Change("wrong");
        page.Find("#account-security-enable").Click();
        page.WaitForElement("#account-security-error");
        // The code is computed from the key the page shows, at the moment of entry.
        page.Find("#account-security-code").Change(Totp(key));
        page.Find("#account-security-enable").Click();

        page.WaitForElement("#account-security-on");
        Assert.True(user.IsTwoFactorEnabled);
        var userManager = panel.Services.GetRequiredService<UserManager<AdminUser>>();
        // The enabled key must be the one the page displayed.
        Assert.Equal(key, await userManager.GetAuthenticatorKeyAsync(user));
        page.Find("#account-security-disable").Click();
        page.WaitForElement("#account-security-off");
        Assert.False(user.IsTwoFactorEnabled);
    }

    [Fact]
    public void TheLogViewersModuleIsAStaticAssetWithTheFunctionsThePageCalls()
    {
        // The module path is read by reflection from a private static field, so the test loads
        // exactly the file the page imports.
        var path = (string)typeof(LogFiles).GetField("JsModulePath", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)!.GetValue(null)!;

        // The server's static web assets, as its web host serves them.
        var server = WebApplication.CreateBuilder(new WebApplicationOptions { ApplicationName = "RENVOLOR.Startup", EnvironmentName = "Development" });
        // Leading dots are trimmed so a relative path such as "./js/a.js" becomes "/js/a.js" for
        // the web-root file provider.
        using var module = new StreamReader(server.Environment.WebRootFileProvider.GetFileInfo(path.TrimStart('.')).CreateReadStream());
        var text = module.ReadToEnd();

        // Both functions must be exported by the module the page calls.
        Assert.Contains("export function scrollToBottom(", text, StringComparison.Ordinal);
        Assert.Contains("export function isScrolledToBottom(", text, StringComparison.Ordinal);
    }

    private static IServiceCollection AddIdentity(IServiceCollection services, IAdminUserRepository users)
    {
        // Data protection is registered because the default token providers depend on it; the
        // repository is registered as a singleton for AdminUserStore.
        services.AddLogging().AddSingleton(users).AddDataProtection();
        services.AddIdentityCore<AdminUser>().AddUserStore<AdminUserStore>().AddDefaultTokenProviders();
        return services;
    }

    /// <summary>The current code of an authenticator with the (Base32) key, as RFC 6238 gives it.</summary>
    private static string Totp(string key)
    {
        // Each key character becomes its index in the Base32 alphabet, written as five bits; the
        // key is uppercased first so lower-case keys work.
        var bits = string.Concat(key.ToUpperInvariant().Select(c => Convert.ToString("ABCDEFGHIJKLMNOPQRSTUVWXYZ234567".IndexOf(c), 2).PadLeft(5, '0')));
        // The bits are cut into whole bytes and a remainder under eight bits is dropped; a
        // 32-character key gives 160 bits, that is 20 bytes.
        var secret = Enumerable.Range(0, bits.Length / 8).Select(i => Convert.ToByte(bits.Substring(i * 8, 8), 2)).ToArray();
        var step = new byte[8];
        // The counter is the number of whole 30-second steps since the Unix epoch, in eight
        // big-endian bytes; 1,000,000,020 seconds gives step 33,333,334.
        BinaryPrimitives.WriteInt64BigEndian(step, DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 30);
        var hash = HMACSHA1.HashData(secret, step);
        // The low four bits of the last byte give an offset from 0 to 15; four bytes from there
        // are read big-endian, the sign bit is cleared, and the rest modulo one million is padded
        // to six digits, so 42 gives "000042". The largest offset reads bytes 15 to 18 of the
        // 20-byte hash.
        return ((BinaryPrimitives.ReadInt32BigEndian(hash.AsSpan(hash[^1] & 0xf)) & 0x7fffffff) % 1000000).ToString("D6");
    }

    private sealed class Viewer : IAdminOperationContext
    {
        /// <summary>
        /// The only role is Viewer, which the account-create test expects to be refused.
        /// </summary>
        public ValueTask<AdminActor> GetActorAsync(CancellationToken cancellationToken) => ValueTask.FromResult(new AdminActor("1", "viewer", "panel", [AdminRoles.Viewer]));
    }
}
