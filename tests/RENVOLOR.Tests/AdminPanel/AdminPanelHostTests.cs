/*
 * Integration tests of the admin panel as the server program hosts it. WithServerAsync starts a
 * real ServerHost on a new PostgreSQL database, with its admin port placed on a free loopback
 * port, passes an HttpClient for that port and the host to the test, and drops the database
 * afterwards. Other test classes reuse it through its three-parameter overload. Tests that need
 * sign-in or the MCP endpoint set environment variables before the start and clear them in finally
 * blocks, and API keys are stored through the key repository before requests carry them in the key
 * header.
 */
using System.Collections;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.Logging.Abstractions;
using Npgsql;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.GameLogic.PlugIns.MountChain;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Launcher;
using RENVOLOR.Persistence.AdminAuth;
using RENVOLOR.Persistence.EntityFramework.AdminAuth;
using RENVOLOR.Startup;
using RENVOLOR.Tests.EntityFramework;
using RENVOLOR.Web.AdminPanel.Auth;
using RENVOLOR.Web.AdminPanel.Services;

namespace RENVOLOR.Tests.AdminPanel;

/// <summary>The admin panel as the server hosts it on its admin port.</summary>
[Collection(nameof(Server.ServerStartTests))]
public class AdminPanelHostTests
{
    [DatabaseFact]
    public Task TheServerHostsThePanelBehindItsSignIn() => WithServerAsync(async http =>
    {
        // An unknown path must return the panel's not-found page.
        var page = await http.GetStringAsync("/not-found");
        Assert.Contains(RENVOLOR.Web.AdminPanel.Properties.Resources.PageNotFoundDescription, page, StringComparison.Ordinal);

        using var endpoints = JsonDocument.Parse(await http.GetStringAsync(HostSetupEndpoints.EndpointsPath));
        // The endpoints document must report this test's own process id, since the host runs
        // in-process.
        Assert.Equal(Environment.ProcessId, endpoints.RootElement.GetProperty("processId").GetInt32());
    });

    [DatabaseFact]
    public async Task TheMcpEndpointListsAndCallsTheToolsOfAnApiKey()
    {
        // The variable is set before the server starts, and cleared in the finally block so later
        // tests start without MCP.
        Environment.SetEnvironmentVariable("RENVOLOR_MCP_ENABLED", "true");
        try
        {
            await WithServerAsync(async http =>
            {
                var key = ApiKeyGenerator.GenerateKey();
                var keys = new ApiKeyRepository();
                await keys.EnsureStorageAsync();
                // Only the key's hash and visible prefix are stored, and its only role is
                // CashShop.
                await keys.AddAsync(new ApiKey { Id = Guid.NewGuid(), Name = "test", KeyHash = ApiKeyGenerator.Hash(key), KeyPrefix = ApiKeyGenerator.GetVisiblePrefix(key), Roles = AdminRoles.CashShop });

                // A request without a key must be answered with 401.
                Assert.Equal(HttpStatusCode.Unauthorized, (await PostMcpAsync(http, null, "tools/list", "{}")).StatusCode);
                var tools = await (await PostMcpAsync(http, key, "tools/list", "{}")).Content.ReadAsStringAsync();
                Assert.Contains("cashshop_get_balance", tools, StringComparison.Ordinal);
                // A call with a login that does not exist must return the tool's "Account not
                // found" text.
                var call = await (await PostMcpAsync(http, key, "tools/call", """{"name":"cashshop_get_balance","arguments":{"loginName":"nobody"}}""")).Content.ReadAsStringAsync();
                Assert.Contains("Account not found", call, StringComparison.Ordinal);
            });
        }
        finally
        {
            Environment.SetEnvironmentVariable("RENVOLOR_MCP_ENABLED", null);
        }
    }

    [DatabaseFact]
    public Task ACoinGrantIsStoredOnceUnderItsReferenceAndAppliedToTheAccount() => WithServerAsync(async (_, host) =>
    {
        using var context = host.PersistenceContextProvider!.CreateNewPlayerContext(await host.ConfigurationSource!.GetOwnerAsync());
        // Two accounts are needed so that a reference can be tried on a second account.
        foreach (var name in new[] { "test0", "test1" })
        {
            context.CreateNew<RENVOLOR.DataModel.Entities.Account>().LoginName = name;
        }

        await context.SaveChangesAsync();
        var coins = new CashShopCoinService(host.PersistenceContextProvider!, host.ConfigurationSource!);

        // Repeating the same grant gives AlreadyGranted, the same reference with another amount
        // gives ReferenceConflict, and the same reference on another account gives
        // ReferenceUsedByOtherAccount.
        Assert.Equal(CashShopCoinGrantStatus.Created, (await coins.GrantAsync("test0", CashShopCoinType.WCoinC, 50, "refund", "ref-1", "host")).Status);
        Assert.Equal(CashShopCoinGrantStatus.AlreadyGranted, (await coins.GrantAsync("test0", CashShopCoinType.WCoinC, 50, "refund", "ref-1", "host")).Status);
        Assert.Equal(CashShopCoinGrantStatus.ReferenceConflict, (await coins.GrantAsync("test0", CashShopCoinType.WCoinC, 60, "refund", "ref-1", "host")).Status);
        Assert.Equal(CashShopCoinGrantStatus.ReferenceUsedByOtherAccount, (await coins.GrantAsync("test1", CashShopCoinType.WCoinC, 50, "refund", "ref-1", "host")).Status);

        var account = await context.GetAccountByLoginNameAsync("test0");
        var balance = account.WCoinC;
        // Exactly one pending grant must exist after the four calls, and applying it raises the
        // balance by 50.
        Assert.True(account.TryApplyCashShopCoinGrant(Assert.Single(await context.GetPendingCashShopCoinGrantsAsync(account.GetId())), DateTime.UtcNow));
        Assert.Equal(balance + 50, account.WCoinC);
    });

    [DatabaseFact]
    public async Task TheStartInstallsThePlugInsSoAFeaturePageShowsItsSettings()
    {
        Environment.SetEnvironmentVariable("AdminPanel__Auth__BootstrapUser__LoginName", "host");
        Environment.SetEnvironmentVariable("AdminPanel__Auth__BootstrapUser__Password", "Correct-Horse-1");
        try
        {
            await WithServerAsync(async (http, host) =>
            {
                // The Arena plug-in's configuration must already exist and be active right after
                // the start.
                Assert.Contains(host.Configuration!.PlugInConfigurations, c => c.TypeId == typeof(RENVOLOR.GameLogic.PlugIns.Arena.ArenaPlugIn).GUID && c.IsActive);
                (await http.PostAsJsonAsync(AdminAuthenticationDefaults.SignInPath, new { loginName = "host", password = "Correct-Horse-1" })).EnsureSuccessStatusCode();
                var page = await http.GetStringAsync("/arena");
                Assert.Contains("RENVOLOR Arena characters", page, StringComparison.Ordinal);
                // The page must show the plug-in's settings, not the text shown before the
                // plug-ins are installed.
                Assert.DoesNotContain("start the server once", page, StringComparison.Ordinal);
            });
        }
        finally
        {
            Environment.SetEnvironmentVariable("AdminPanel__Auth__BootstrapUser__LoginName", null);
            Environment.SetEnvironmentVariable("AdminPanel__Auth__BootstrapUser__Password", null);
        }
    }

    [DatabaseFact]
    public Task TheWebsiteServerGuideAnswersFromTheRunningGameServersConfiguration() => WithServerAsync(async (http, host) =>
    {
        var inventory = new PlugInConfiguration { TypeId = typeof(InventoryExtensionDeliveryPlugIn).GUID, IsActive = true };
        inventory.SetConfiguration(new InventoryExtensionDeliveryConfiguration { MaximumExtensions = 9 });
        // The plug-ins are configured in the running plug-in manager and are not saved, so the
        // guide must answer from the live configuration.
        host.PlugInManager!.ConfigurePlugIn(inventory.TypeId, inventory);
        var helper = new PlugInConfiguration { TypeId = typeof(RENVOLOR.GameLogic.MuHelper.MuHelperFeaturePlugIn).GUID, IsActive = true };
        helper.SetConfiguration(new RENVOLOR.GameLogic.MuHelper.MuHelperConfiguration { MinLevel = 80, VipMinLevel = 1 });
        host.PlugInManager.ConfigurePlugIn(helper.TypeId, helper);

        using var guide = JsonDocument.Parse(await http.GetStringAsync("/api/website/server-guide"));
        var server = guide.RootElement.GetProperty("servers")[0].GetProperty("guide");
        // The expected additional sets are the inventory constant, not the configured 9.
        Assert.Equal(RENVOLOR.DataModel.InventoryConstants.MaximumNumberOfExtensions, server.GetProperty("inventory").GetProperty("maximumAdditionalSets").GetInt32());
        Assert.Equal(80, server.GetProperty("helper").GetProperty("minLevel").GetInt32());
        Assert.Equal(1, server.GetProperty("helper").GetProperty("characterLevel").GetInt32());
        Assert.True(server.GetProperty("classes").GetArrayLength() > 0);
        Assert.Equal(HttpStatusCode.OK, (await http.GetAsync("/api/website/timetable")).StatusCode);
        Assert.Equal(HttpStatusCode.OK, (await http.GetAsync("/api/website/item-guide")).StatusCode);
        // A player disconnect without credentials must be answered with 401.
        Assert.Equal(HttpStatusCode.Unauthorized, (await http.PostAsync("/api/players/nobody/disconnect", null)).StatusCode);
    });

    [DatabaseFact]
    public Task TheWebsiteMountsShowAnAccountsProgressOnlyToTheWebsitesKey() => WithServerAsync(async (http, host) =>
    {
        var configurationContext = await host.ConfigurationSource!.GetContextAsync();
        var plugIn = (await host.ConfigurationSource.GetOwnerAsync(Guid.Empty)).PlugInConfigurations.Single(c => c.TypeId == typeof(MountChainPlugIn).GUID);
        var file = Path.Combine(Path.GetTempPath(), $"renvolor-mounts-{Guid.NewGuid():N}.json");
        plugIn.IsActive = true;
        // The mount-chain plug-in is activated with a temporary file and saved before the store
        // writes the account's state.
        plugIn.SetConfiguration(new MountChainConfiguration { FileName = file });
        await configurationContext.SaveChangesAsync();
        MountChainStore.Open(file).Update(d => d.Accounts["rider"] = new MountAccountState { Shards = 7 });
        var key = ApiKeyGenerator.GenerateKey();
        var keys = new ApiKeyRepository();
        await keys.EnsureStorageAsync();
        await keys.AddAsync(new ApiKey { Id = Guid.NewGuid(), Name = "website", KeyHash = ApiKeyGenerator.Hash(key), KeyPrefix = ApiKeyGenerator.GetVisiblePrefix(key), Roles = AdminRoles.Operator });

        // Without a key the response must not show the shards; after the Operator key header is
        // added, it must.
        Assert.DoesNotContain("\"shards\":7", await http.GetStringAsync("/api/website/mounts?login=rider"), StringComparison.Ordinal);
        http.DefaultRequestHeaders.Add(ApiKeyAuthenticationDefaults.HeaderName, key);
        Assert.Contains("\"shards\":7", await http.GetStringAsync("/api/website/mounts?login=rider"), StringComparison.Ordinal);
        // The resolved state file and its ".bak" copy are deleted at the end.
        File.Delete(RenvolorStateStore.ResolveStateFilePath(file)!);
        File.Delete(RenvolorStateStore.ResolveStateFilePath(file) + ".bak");
    });

    private static Task<HttpResponseMessage> PostMcpAsync(HttpClient http, string? key, string method, string parameters)
    {
        // The body is a JSON-RPC 2.0 request with id 1; the $$ raw string keeps single braces
        // literal, and the parameters are inserted unchanged, so they must already be JSON.
        var request = new HttpRequestMessage(HttpMethod.Post, "/mcp")
        {
            Content = new StringContent($$"""{"jsonrpc":"2.0","id":1,"method":"{{method}}","params":{{parameters}}}""", Encoding.UTF8, "application/json"),
        };
        // Both JSON and event-stream are accepted for the answer.
        request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("text/event-stream"));
        // With a null key no header is sent, which is how the 401 case is produced.
        if (key is not null)
        {
            request.Headers.Add(ApiKeyAuthenticationDefaults.HeaderName, key);
        }

        return http.SendAsync(request);
    }

    /// <summary>
    /// For tests that only need the HTTP client, the host is discarded.
    /// </summary>
    private static Task WithServerAsync(Func<HttpClient, Task> test) => WithServerAsync((http, _) => test(http));

    /// <summary>Starts a server (of the season, whose database is named after the shared one, as the server program names it).</summary>
    internal static async Task WithServerAsync(Func<HttpClient, ServerHost, Task> test, string? sharedDatabase = null, string season = RenvolorSeasonInstance.SeasonSix)
    {
        // The database server comes from the variable that DatabaseFactAttribute reads.
        var database = new NpgsqlConnectionStringBuilder(Environment.GetEnvironmentVariable(DatabaseFactAttribute.VariableName));
        var options = ServerStartOptions.Parse(ServerStartArguments.For(string.Empty), new Hashtable { [RenvolorSeasonInstance.EnvironmentVariableName] = season }, AppContext.BaseDirectory);
        // Port 0 lets the operating system pick a free loopback port; its number is read and the
        // listener is stopped before the host binds it.
        using var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        // A season's panel listens above the configured port: the free port is the one it listens on.
        var adminPort = ((IPEndPoint)free.LocalEndpoint).Port - new Uri(options.AdminUrl(new HostSettings { AdminPort = 0 })).Port;
        free.Stop();
        var settings = new HostSettings
        {
            DatabaseHost = database.Host!, DatabasePort = database.Port, DatabaseUser = database.Username!, DatabasePassword = database.Password ?? string.Empty,
            DatabaseName = RenvolorSeasonInstance.DatabaseNameFor(season, sharedDatabase ?? "renvolor_panel_" + Guid.NewGuid().ToString("N")[..8]), ConnectServerPort = 0, AdminPort = adminPort,
        };
        try
        {
            await using var host = new ServerHost(options, settings, NullLoggerFactory.Instance, new StringWriter());
            await host.StartAsync(CancellationToken.None);
            // Redirects are not followed, so a test receives the server's own status code.
            using var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { BaseAddress = new Uri(options.AdminUrl(settings)) };
            await test(http, host);
        }
        finally
        {
            // The drop runs from the "postgres" database, and WITH (FORCE) ends connections still
            // open to the test database, so it is removed even after a failed test.
            await using var connection = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(database.ConnectionString) { Database = "postgres" }.ConnectionString);
            await connection.OpenAsync();
            await using var drop = new NpgsqlCommand($"DROP DATABASE IF EXISTS \"{settings.DatabaseName}\" WITH (FORCE)", connection);
            await drop.ExecuteNonQueryAsync();
        }
    }
}
