/*
 * Exercises the admin panel in three ways. Some tests run against a full server started by
 * AdminPanelHostTests.WithServerAsync, either over HTTP after signing in or through bUnit
 * components. Others call panel services and stores directly with in-memory inputs.
 * WithSignedInServerAsync sets bootstrap credentials in environment variables before the server
 * starts, signs in, runs the test and clears the variables again. TeamStore answers the role and
 * API-key interfaces and records role assignments. Operator supplies a fixed operator actor to the
 * ban operations. Sharing the ServerStartTests collection makes xUnit run these tests one after
 * another with that class instead of in parallel.
 */
using System.ComponentModel.DataAnnotations;
using System.Net.Http.Json;
using System.Reflection;
using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Discord;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.Moderation;
using RENVOLOR.GameLogic.PlugIns.ResetOptions;
using RENVOLOR.GameLogic.PlayerActions;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.AdminAuth;
using RENVOLOR.Persistence.EntityFramework.AdminAuth;
using RENVOLOR.Persistence.Initialization.Updates;
using RENVOLOR.Startup;
using RENVOLOR.PlugIns;
using RENVOLOR.Tests.EntityFramework;
using RENVOLOR.Web.AdminPanel.Auth;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Pages;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Web.Shared;

namespace RENVOLOR.Tests.AdminPanel;

/// <summary>The admin panel's page faults: the pages, settings, logs, resources, updates, shared context, enums and bans.</summary>
[Collection(nameof(Server.ServerStartTests))]
public class PanelPageFaultsTests
{
    [DatabaseFact]
    public Task TheWorldsPageRendersForASignedInUser() => WithSignedInServerAsync(async http =>
    {
        // The client has already posted the sign-in, so this request is made as the bootstrap
        // user.
        var page = await http.GetAsync("/worlds");

        page.EnsureSuccessStatusCode();
        Assert.Contains("Configured Worlds", await page.Content.ReadAsStringAsync(), StringComparison.Ordinal);
    });

    [DatabaseFact]
    public Task TheBugReportsPageShowsItsReportsAndTabs() => WithSignedInServerAsync(async http =>
    {
        var page = await http.GetStringAsync("/bug-reports");

        // The panel HTML-encodes the apostrophe, so the encoded form is what appears in the page
        // source.
        Assert.Contains("Players&#x27; reports", page, StringComparison.Ordinal);
        Assert.Contains("Automatic reports", page, StringComparison.Ordinal);
    });

    [Fact]
    public async Task TheServersSettingsFileGivesItsLoggingLevels()
    {
        // Reads the appsettings.json that sits in the test output directory.
        var settings = await new LoggingConfigurationService(Path.Combine(AppContext.BaseDirectory, "appsettings.json")).LoadAsync();

        Assert.Equal("Information", settings.DefaultLevel);
        Assert.Equal("Warning", Assert.Single(settings.Overrides, o => o.Source == "Microsoft").Level);
    }

    [Fact]
    public void ThePanelReadsTheLogsBesideTheHostSettingsFile()
    {
        // Uses a fresh, unique folder under the temp path. The test only derives paths from it and
        // never creates it.
        var save = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "save");
        Environment.SetEnvironmentVariable(HostSettingsStore.EnvironmentVariableName, Path.Combine(save, "renvolor-settings.json"));
        try
        {
            // The log folder is expected to be the logs folder beside the settings file, for
            // example .../save/renvolor-settings.json gives .../save/logs.
            Assert.Equal(Path.Combine(save, "logs"), new AdminLogAccess().DirectoryPath);
        }
        finally
        {
            // Clears the variable even if the assert fails, so later tests see the default
            // settings location.
            Environment.SetEnvironmentVariable(HostSettingsStore.EnvironmentVariableName, null);
        }
    }

    [Fact]
    public void TheWebsiteBrandLabelsComeFromTheirResource()
    {
        // GetName resolves the label through the attribute's resource lookup, so the expected text
        // is whatever that lookup yields.
        var display = typeof(GameNameConfiguration).GetProperty(nameof(GameNameConfiguration.ShortDescription))!.GetCustomAttributes(typeof(DisplayAttribute), true).OfType<DisplayAttribute>().Single();

        Assert.Equal("Short Description", display.GetName());
    }

    [DatabaseFact]
    public Task TheUpdatesComponentAppliesTheSelectedDataUpdate() => AdminPanelHostTests.WithServerAsync(async (_, host) =>
    {
        var updates = new DataUpdateService(host.PersistenceContextProvider!, host.PlugInManager!, NullLogger<DataUpdateService>.Instance);
        using (var context = host.PersistenceContextProvider!.CreateNewConfigurationContext())
        {
            // Deleting the stored record for this update plug-in's GUID makes that update count as
            // not yet applied, so the component lists it.
            await context.DeleteAsync((await context.GetAsync<ConfigurationUpdate>()).Single(u => u.Key == typeof(DevilSquarePlayerLimitUpdatePlugIn).GUID));
            await context.SaveChangesAsync();
        }

        using var bunit = new BunitContext();
        bunit.Services.AddToasts();
        bunit.Services.AddSingleton(updates);
        bunit.Services.AddSingleton<IDataSource<GameConfiguration>>(host.ConfigurationSource!);
        var component = bunit.Render<Updates>();
        // The update list loads asynchronously, so the test waits for the checkbox before ticking
        // it; the button then applies the ticked update.
        component.WaitForElement("input[type=checkbox]").Change(true);
        component.Find("button").Click();

        // Once the update has been applied it disappears from the list. The ten seconds allow the
        // update to run in the background.
        component.WaitForAssertion(() => Assert.Empty(component.FindAll("input[type=checkbox]")), TimeSpan.FromSeconds(10));
        // The service confirms that nothing is left to apply, not just the rendered list.
        Assert.Empty(await updates.DetermineAvailableUpdatesAsync());
    });

    [DatabaseFact]
    public Task ASessionKeepsItsConfigurationContextWhenAnotherPageSaves() => AdminPanelHostTests.WithServerAsync(async (_, host) =>
    {
        var source = host.ConfigurationSource!;
        await source.GetOwnerAsync();
        // The context is obtained before the invalidation below, just as a page that is already
        // open would hold it.
        var context = await source.GetContextAsync();

        // Another page saved, and the inputs of one form load from the context side by side.
        await source.InvalidateAsync();
        // Both loads start without awaiting, so they run on the same context at the same time.
        var maps = context.GetAsync<GameMapDefinition>().AsTask();
        var classes = context.GetAsync<CharacterClass>().AsTask();

        Assert.NotEmpty(await maps);
        Assert.NotEmpty(await classes);
        // Saving still succeeds, which shows the context survived the invalidation.
        Assert.True(await context.SaveChangesAsync());
    });

    [Fact]
    public void TheResetsListTheAccountsCoinsOncePerBalance()
    {
        var coins = ResetApplier.CoinsOf(new Account { WCoinC = 5, WCoinP = 6, GoblinPoints = 7 });

        // Each of the three balances appears once, in the order WCoinC, WCoinP, GoblinPoints.
        Assert.Equal([5, 6, 7], coins.Values);
    }

    [DatabaseFact]
    public Task BanningAnOnlineAccountOnTheBansPageDisconnectsItsPlayerAndBansTheAccount() => AdminPanelHostTests.WithServerAsync(async (_, host) =>
    {
        var configuration = await host.ConfigurationSource!.GetOwnerAsync();
        using (var context = host.PersistenceContextProvider!.CreateNewPlayerContext(configuration))
        {
            context.CreateNew<Account>().LoginName = "online1";
            await context.SaveChangesAsync();
        }

        // Logs in as a real game client: it takes a ticket, asks the connect server for the only
        // game server and its address, then logs in there with the ticket.
        var (ticket, _) = await WebLoginTicketStore.Shared.IssueAsync("online1", SharedLoginTicketStore.Current);
        await using var connectServer = await GameClient.GameClient.ConnectAsync("127.0.0.1", host.ConnectServer!.Port);
        var server = Assert.Single(await connectServer.RequestServerListAsync(TimeSpan.FromSeconds(5)));
        var (address, port) = await connectServer.RequestConnectionInfoAsync(server.Id, TimeSpan.FromSeconds(5));
        await using var client = await GameClient.GameClient.ConnectAsync(address, port);
        await client.LoginWithTicketAsync("online1", ticket);
        // Polls with no time limit until the login server lists the account, so the ban below
        // finds it online.
        while (!(await host.LoginServer.GetSnapshotAsync()).ContainsKey("online1"))
        {
            await Task.Delay(10);
        }

        // The host is registered as IServerProvider here, unlike the later ban test, so the ban
        // operation can reach the game server where the account is online.
        await using var services = new ServiceCollection()
            .AddLogging()
            .AddSingleton<IServerProvider>(host)
            .AddSingleton<ILoginServer>(host.LoginServer)
            .AddSingleton<IPersistenceContextProvider>(host.PersistenceContextProvider!)
            .AddSingleton<IDataSource<GameConfiguration>>(host.ConfigurationSource!)
            .AddSingleton<IAdminOperationContext, Operator>()
            .AddAdminUserRepository()
            .AddAdminReadOperations()
            .BuildServiceProvider();
        using var scope = services.CreateScope();
        await scope.ServiceProvider.GetRequiredService<BanAdminOperations>().IssueAsync(BanTargetKind.AccountBan, "online1", "Cheating", null, null, "Cheating seen", default);

        // Reads incoming packets until ReceiveAsync returns null, so the state check below runs
        // only after the client's stream has ended.
        while (await client.ReceiveAsync(TimeSpan.FromSeconds(10)) is not null)
        {
        }

        using var check = host.PersistenceContextProvider!.CreateNewPlayerContext(configuration);
        Assert.Equal(AccountState.Banned, (await check.GetAccountByLoginNameAsync("online1"))!.State);
    });

    [DatabaseFact]
    public Task ALiftedBanLetsARestoreGiveASoftDeletedAccountBackUnbannedAndLeavesACharacterBlockedByItsOtherBan() => AdminPanelHostTests.WithServerAsync(async (_, host) =>
    {
        var configuration = await host.ConfigurationSource!.GetOwnerAsync();
        using (var context = host.PersistenceContextProvider!.CreateNewPlayerContext(configuration))
        {
            var account = context.CreateNew<Account>();
            account.LoginName = "deleted1";
            var character = context.CreateNew<Character>();
            character.Name = "Twice";
            character.Inventory = context.CreateNew<ItemStorage>();
            account.Characters.Add(character);
            await context.SaveChangesAsync();
        }

        // No IServerProvider is registered, because this account never logs in.
        await using var services = new ServiceCollection()
            .AddLogging()
            .AddSingleton<ILoginServer>(host.LoginServer)
            .AddSingleton<IPersistenceContextProvider>(host.PersistenceContextProvider!)
            .AddSingleton<IDataSource<GameConfiguration>>(host.ConfigurationSource!)
            .AddSingleton<IAdminOperationContext, Operator>()
            .AddAdminUserRepository()
            .AddAdminReadOperations()
            .BuildServiceProvider();
        using var scope = services.CreateScope();
        var bans = scope.ServiceProvider.GetRequiredService<BanAdminOperations>();
        var ban = await bans.IssueAsync(BanTargetKind.AccountBan, "deleted1", "Cheating", null, null, "Cheating seen", default);
        // Records the account as soft-deleted while banned, so the lift below has a stored
        // previous state to update.
        AccountDeletionStore.Upsert(new AccountDeletionStore.DeletedAccountRecord { LoginName = "deleted1", PreviousState = AccountState.Banned, DeletedAtUtc = DateTime.UtcNow, PurgeAfterUtc = DateTime.UtcNow.AddDays(30) });

        Assert.False((await bans.LiftAsync(ban.Id, "Appeal granted", default)).Active);
        // Lifting the ban rewrites the stored previous state to Normal, so restoring the account
        // would bring it back unbanned.
        Assert.Equal(AccountState.Normal, AccountDeletionStore.FindByLogin("deleted1")!.PreviousState);
        // The deletion store is reached statically, so the record is removed here to keep it from
        // leaking into other tests.
        AccountDeletionStore.Remove("deleted1");

        // Of two bans of one character, lifting the first leaves it blocked by the second.
        var first = await bans.IssueAsync(BanTargetKind.CharacterBan, "Twice", "Cheating", null, null, "Cheating seen", default);
        await bans.IssueAsync(BanTargetKind.CharacterBan, "Twice", "Botting", null, null, "Botting seen", default);
        await bans.LiftAsync(first.Id, "Appeal granted", default);
        using var check = host.PersistenceContextProvider!.CreateNewPlayerContext(configuration);
        // The second, still active ban keeps the character blocked after the first ban is lifted.
        Assert.Equal(CharacterStatus.Blocked, (await check.GetAccountByLoginNameAsync("deleted1"))!.Characters.Single().CharacterStatus);
    });

    [DatabaseFact]
    public Task AnAccountPageLeftWhileItLoadsLeavesTheNextPageWorking() => AdminPanelHostTests.WithServerAsync(async (_, host) =>
    {
        Guid accountId;
        using (var context = host.PersistenceContextProvider!.CreateNewPlayerContext(await host.ConfigurationSource!.GetOwnerAsync()))
        {
            var account = context.CreateNew<Account>();
            account.LoginName = "hero";
            await context.SaveChangesAsync();
            // The id is read after saving, while the context that created the account is still
            // open.
            accountId = account.GetId();
        }

        using var panel = ConfigurationEditorPagesTests.CreatePanel(host);
        panel.Render<EditAccount>(p => p.Add(e => e.AccountId, accountId));
        // Disposes the first page while its load may still be running, which is the situation this
        // test reproduces.
        await panel.DisposeComponentsAsync();

        panel.Render<EditAccount>(p => p.Add(e => e.AccountId, accountId)).WaitForElement("#edit-account-save", TimeSpan.FromSeconds(30));
        // A completed UnhandledException task would mean the renderer caught an error from either
        // render.
        Assert.False(panel.Renderer.UnhandledException.IsCompleted);
    });

    [DatabaseFact]
    public Task TheGuildListShowsAGuildsAllianceWhoseLinkOpensItsGuild() => WithSignedInServerAsync(async (http, host) =>
    {
        using (var context = host.PersistenceContextProvider!.CreateNewGuildContext())
        {
            var lions = context.CreateNew<RENVOLOR.DataModel.Entities.Guild>();
            (lions.Name, lions.Logo, lions.Notice) = ("Lions", new byte[32], string.Empty);
            var member = context.CreateNew<RENVOLOR.DataModel.Entities.Guild>();
            (member.Name, member.Logo, member.Notice, member.AllianceGuild) = ("Bears", new byte[32], string.Empty, lions);
            await context.SaveChangesAsync();
        }

        var bears = Assert.Single(await new GuildService(host.PersistenceContextProvider).GetAsync(0, 10), g => g.Name == "Bears");
        Assert.Equal("Lions", bears.AllianceName);
        // The alliance id from the list must open the Lions guild page.
        Assert.Contains("<h1>Guild: Lions</h1>", await http.GetStringAsync($"/guild/{bears.AllianceGuildId}"), StringComparison.Ordinal);
    });

    [Fact]
    public void TheServerAnnouncementsAreOffWithoutAConfiguration()
    {
        // Creates the manager with no configuration at all, so the announcements plug-in has
        // nothing to run with.
        var manager = new PlugInManager(null, NullLoggerFactory.Instance, null);
        manager.RegisterPlugIn<IPeriodicTaskPlugIn, ServerAnnouncementsPlugIn>();

        Assert.False(manager.IsPlugInActive(typeof(ServerAnnouncementsPlugIn)));
    }

    [Fact]
    public async Task TheDiscordSettingsFileKeepsAnEditedValueWhichOnlyASourceBelowItAlsoGives()
    {
        var directory = Directory.CreateTempSubdirectory().FullName;
        try
        {
            var file = Path.Combine(directory, "Settings.json");
            // The file gives Token the value old, while the in-memory source added before it gives
            // default. Later sources take precedence in a ConfigurationBuilder, so the file's
            // value wins.
            await File.WriteAllTextAsync(file, """{ "Discord": { "Bot": { "Token": "old" } } }""");
            var configuration = new ConfigurationBuilder()
                .AddInMemoryCollection(new Dictionary<string, string?> { ["Discord:Bot:Token"] = "default" })
                .AddJsonFile(file)
                .Build();
            var service = new DiscordConfigurationService(file, configuration);
            var settings = await service.LoadForEditingAsync();
            settings.Bot.Token = "new";

            await service.SaveAsync(settings);

            // After saving new, the only other source of the key is the in-memory one below the
            // file, so the key is not reported as defined elsewhere.
            Assert.False(service.IsDefinedElsewhere("Bot:Token"));
            Assert.Equal("new", (await service.LoadAsync()).Bot.Token);
        }
        finally
        {
            Directory.Delete(directory, true);
        }
    }

    [Fact]
    public void AMemberWithOnlyListedRolesKeepsThemWhenGivenAnotherAndAdministratorIsNotPassedAsReauthenticated()
    {
        var roles = new[] { AdminRoles.Administrator, AdminRoles.Viewer, AdminRoles.Operator }.Select(n => new AdminRbacRole { Id = Guid.NewGuid(), Name = n, IsBuiltIn = true }).ToList();
        var users = new MemoryAdminUsers();
        // The member starts with exactly the Administrator and Viewer roles, both of which are in
        // the listed roles.
        _ = users.AddAsync(new AdminUser { Id = Guid.NewGuid(), LoginName = "member", Roles = AdminRoles.Administrator + "," + AdminRoles.Viewer });
        var team = DispatchProxy.Create<IAdminRbacService, TeamStore>();
        ((TeamStore)(object)team).Roles = roles;
        using var panel = new BunitContext();
        // The null arguments are dependencies this page does not reach; the API-key service reads
        // from a TeamStore proxy that returns no keys.
        panel.Services.AddSingleton(team)
            .AddSingleton(new AdminUserManagementService(users, null!, null!, null!, null!))
            .AddSingleton(new ApiKeyManagementService(DispatchProxy.Create<IApiKeyRepository, TeamStore>(), null!));
        // The signed-in user is host with the Administrator role, not the member being edited.
        panel.AddAuthorization().SetAuthorized("host").SetRoles(AdminRoles.Administrator);
        var page = panel.Render<TeamPermissions>();

        // Clicks the Operator button to add that role to the member.
        page.FindAll("button").Single(b => b.TextContent == AdminRoles.Operator).Click();

        page.WaitForAssertion(() => Assert.Single(((TeamStore)(object)team).Assignments));
        var (roleIds, adminChangeAuthorized) = ((TeamStore)(object)team).Assignments[0];
        // The assignment sent holds all three role ids, so the member keeps Administrator and
        // Viewer and gains Operator.
        Assert.Equal(roles.Select(r => r.Id).Order(), roleIds.Order());
        // The Administrator role the member already had is sent with the admin-change flag false,
        // meaning it is not passed as reauthenticated.
        Assert.False(adminChangeAuthorized);
    }

    /// <summary>
    /// Overload for tests that need only the HTTP client.
    /// </summary>
    private static async Task WithSignedInServerAsync(Func<HttpClient, Task> test) => await WithSignedInServerAsync((http, _) => test(http));

    private static async Task WithSignedInServerAsync(Func<HttpClient, ServerHost, Task> test)
    {
        // The double underscores map to configuration sections, so these set
        // AdminPanel:Auth:BootstrapUser. They must be set before the server starts for the
        // bootstrap user to exist.
        Environment.SetEnvironmentVariable("AdminPanel__Auth__BootstrapUser__LoginName", "host");
        Environment.SetEnvironmentVariable("AdminPanel__Auth__BootstrapUser__Password", "Correct-Horse-1");
        try
        {
            await AdminPanelHostTests.WithServerAsync(async (http, host) =>
            {
                (await http.PostAsJsonAsync(AdminAuthenticationDefaults.SignInPath, new { loginName = "host", password = "Correct-Horse-1" })).EnsureSuccessStatusCode();
                await test(http, host);
            });
        }
        finally
        {
            // Cleared in finally so later servers start without a bootstrap user.
            Environment.SetEnvironmentVariable("AdminPanel__Auth__BootstrapUser__LoginName", null);
            Environment.SetEnvironmentVariable("AdminPanel__Auth__BootstrapUser__Password", null);
        }
    }

    /// <summary>The roles and keys of the team page, which keep the role assignments sent to them.</summary>
    public class TeamStore : DispatchProxy
    {
        public List<AdminRbacRole> Roles { get; set; } = [];

        public List<(IReadOnlyList<Guid> RoleIds, bool AdminChangeAuthorized)> Assignments { get; } = [];

        /// <summary>
        /// Calls are routed by member name, so one proxy can serve both IAdminRbacService and
        /// IApiKeyRepository. Roles come back with no permissions, users have no roles yet, and
        /// there are no API keys. For an assignment, arguments 1 and 6 hold the role ids and the
        /// admin-change flag. Any other call throws.
        /// </summary>
        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args) => targetMethod?.Name switch
        {
            nameof(IAdminRbacService.GetRolesAsync) => ValueTask.FromResult<IReadOnlyList<AdminRbacRoleSummary>>(this.Roles.Select(r => new AdminRbacRoleSummary(r, new Dictionary<string, AdminPermissionLevel>(), 0)).ToList()),
            nameof(IAdminRbacService.GetUserRolesAsync) => ValueTask.FromResult<IReadOnlyList<AdminUserRole>>([]),
            nameof(IApiKeyRepository.GetAllAsync) => ValueTask.FromResult<IList<ApiKey>>([]),
            nameof(IAdminRbacService.AssignUserRolesAsync) => this.Assign((IReadOnlyList<Guid>)args![1]!, (bool)args[6]!),
            _ => throw new NotSupportedException(targetMethod?.Name),
        };

        /// <summary>
        /// Records the assignment and reports success, so the page does not show an error.
        /// </summary>
        private ValueTask<RbacMutationResult> Assign(IReadOnlyList<Guid> roleIds, bool adminChangeAuthorized)
        {
            this.Assignments.Add((roleIds, adminChangeAuthorized));
            return ValueTask.FromResult(new RbacMutationResult(RbacMutationStatus.Success));
        }
    }

    private sealed class Operator : IAdminOperationContext
    {
        /// <summary>
        /// Every call returns the same actor holding only the Operator role.
        /// </summary>
        public ValueTask<AdminActor> GetActorAsync(CancellationToken cancellationToken) => ValueTask.FromResult(new AdminActor("1", "host", "panel", [AdminRoles.Operator]));
    }
}
