/*
 * Runs the launcher's web routes next to a real server from AdminPanelHostTests. WithLauncherAsync
 * starts a second web app with the website session middleware, the host account endpoints and the
 * GooglePortalService routes, points them at the server's admin URL, and writes the website API
 * key file they use. The database tests register and sign in players, create and reset the admin
 * account with HostAccountCli, and read characters and escrow state through the website API. Two
 * tests do without the portal app: one starts a ServerHost on a new database to see that an old
 * hub grace period ends, the other checks that a refused restore leaves a running server process
 * alone.
 */
using System.Collections;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Npgsql;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.Interfaces;
using RENVOLOR.Launcher;
using RENVOLOR.Persistence.AdminAuth;
using RENVOLOR.Persistence.EntityFramework.AdminAuth;
using RENVOLOR.Startup;
using RENVOLOR.Tests.AdminPanel;
using RENVOLOR.Tests.EntityFramework;
using RENVOLOR.Web.AdminPanel.Auth;

namespace RENVOLOR.Tests.Launcher;

/// <summary>
/// The launcher's host account commands, player portal and control routes, and the website API behind them,
/// joined as the launcher's program joins them to the server's admin panel.
/// </summary>
[Collection(nameof(Server.ServerStartTests))]
public class LauncherPortalTests
{
    [DatabaseFact]
    public Task TheCommandsCreateTheAdminAndResetItsPasswordButNotOfAnUnknownNameOrShort() => WithLauncherAsync(async (_, save, _) =>
    {
        // Twelve to a hundred characters of any kind.
        var password = "correcthorsebatt";
        // The callback reads the variable when it is called, so reassigning password changes what
        // the next command gets.
        string Password() => password;
        var output = new StringWriter();

        // Exit code 0 on success; the new account is named admin, as the output line checked below
        // shows.
        Assert.Equal(0, await HostAccountCli.RunAsync(["--create-admin", "--email", "host@example.com", "--save", save], TextReader.Null, output, Password));
        // Eight characters is too short, so the reset returns 1 and prints the length rule.
        password = "horse123";
        Assert.Equal(1, await HostAccountCli.RunAsync(["--reset-admin-password", "--name", "admin", "--save", save], TextReader.Null, output, Password));
        // Thirteen characters is within the rule.
        password = "batterystaple";
        Assert.Equal(0, await HostAccountCli.RunAsync(["--reset-admin-password", "--name", "admin", "--save", save], TextReader.Null, output, Password));
        // An unknown name returns 1 and reports that there is no such administrator.
        Assert.Equal(1, await HostAccountCli.RunAsync(["--reset-admin-password", "--name", "nobody", "--save", save], TextReader.Null, output, Password));

        var lines = output.ToString();
        Assert.Contains("The admin account 'admin' was created.", lines, StringComparison.Ordinal);
        Assert.Contains("The password was changed.", lines, StringComparison.Ordinal);
        Assert.Contains("The password needs 12 to 100 characters.", lines, StringComparison.Ordinal);
        Assert.Contains("No such Administrator", lines, StringComparison.Ordinal);
    });

    [DatabaseFact]
    public Task ARegisteredPlayerGetsALoginTicketThroughThePortal() => WithLauncherAsync(async (launcher, _, _) =>
    {
        (await launcher.PostAsJsonAsync("/portal/register", new { loginName = "player1", password = "secret123", eMail = "p@example.com" })).EnsureSuccessStatusCode();

        // An empty body with the session header; the answer must name the registered login and
        // carry a non-empty ticket.
        using var request = new HttpRequestMessage(HttpMethod.Post, "/portal/login-ticket") { Content = JsonContent.Create(new { }) };
        request.Headers.Add("X-RENVOLOR-Session", "1");
        using var ticket = JsonDocument.Parse(await (await launcher.SendAsync(request)).Content.ReadAsStringAsync());

        Assert.Equal("player1", ticket.RootElement.GetProperty("loginName").GetString());
        Assert.False(string.IsNullOrEmpty(ticket.RootElement.GetProperty("ticket").GetString()));
    });

    [DatabaseFact]
    public Task AfterFiveWrongPasswordsTheLoginIsLockedButAnotherStillSignsIn() => WithLauncherAsync(async (launcher, _, _) =>
    {
        // Two accounts, so it can be shown that locking one does not affect the other.
        foreach (var name in new[] { "guessed", "neighbour" })
        {
            (await launcher.PostAsJsonAsync("/portal/register", new { loginName = name, password = "secret123" })).EnsureSuccessStatusCode();
        }

        // Five wrong passwords, each answered with 401.
        for (var attempt = 0; attempt < 5; attempt++)
        {
            Assert.Equal(HttpStatusCode.Unauthorized, (await launcher.PostAsJsonAsync("/portal/login", new { loginName = "guessed", password = "wrong" })).StatusCode);
        }

        // After that even the right password is refused with 429 and a LockedOut body.
        using var locked = await launcher.PostAsJsonAsync("/portal/login", new { loginName = "guessed", password = "secret123" });
        Assert.Equal(HttpStatusCode.TooManyRequests, locked.StatusCode);
        Assert.Contains("LockedOut", await locked.Content.ReadAsStringAsync(), StringComparison.Ordinal);
        Assert.Equal(HttpStatusCode.OK, (await launcher.PostAsJsonAsync("/portal/login", new { loginName = "neighbour", password = "secret123" })).StatusCode);
    });

    [DatabaseFact]
    public Task NoVerifiedTicketIsIssuedWithoutASignIn() => WithLauncherAsync(async (launcher, _, host) =>
    {
        // The account is created directly in the database, with no portal sign-in for it.
        using (var context = host.PersistenceContextProvider!.CreateNewPlayerContext(await host.ConfigurationSource!.GetOwnerAsync()))
        {
            context.CreateNew<Account>().LoginName = "victim";
            await context.SaveChangesAsync();
        }

        // Only a login name and no signed-in session: the request fails and its body holds no
        // ticket.
        using var response = await launcher.PostAsJsonAsync("/portal/login-ticket/verified", new { loginName = "victim" });

        Assert.False(response.IsSuccessStatusCode);
        Assert.DoesNotContain("ticket", await response.Content.ReadAsStringAsync(), StringComparison.Ordinal);
    });

    [DatabaseFact]
    public Task TheGiftCodeCharacterListShowsTheStoredLevel() => WithLauncherAsync(async (launcher, save, host) =>
    {
        (await launcher.PostAsJsonAsync("/portal/register", new { loginName = "leveled", password = "secret123" })).EnsureSuccessStatusCode();
        // A character with an empty inventory is added straight to the registered account.
        using (var context = host.PersistenceContextProvider!.CreateNewPlayerContext(await host.ConfigurationSource!.GetOwnerAsync()))
        {
            var account = await context.GetAccountByLoginNameAsync("leveled");
            var character = context.CreateNew<Character>();
            character.Name = "Leveled";
            character.Inventory = context.CreateNew<ItemStorage>();
            account!.Characters.Add(character);
            await context.SaveChangesAsync();
        }

        // The level as the game stores it: a stat attribute row of the character.
        var database = new NpgsqlConnectionStringBuilder(Environment.GetEnvironmentVariable(DatabaseFactAttribute.VariableName)) { Database = host.Settings.DatabaseName };
        await using (var connection = new NpgsqlConnection(database.ConnectionString))
        {
            await connection.OpenAsync();
            // Sets level 250 for the character named Leveled; exactly one row is expected, since
            // one character has that name.
            await using var insert = new NpgsqlCommand("""INSERT INTO data."StatAttribute" ("Id", "DefinitionId", "CharacterId", "AggregateType", "Value") SELECT @id, @definition, "Id", 0, 250 FROM data."Character" WHERE "Name" = 'Leveled'""", connection);
            insert.Parameters.AddWithValue("id", Guid.NewGuid());
            insert.Parameters.AddWithValue("definition", Stats.Level.Id);
            Assert.Equal(1, await insert.ExecuteNonQueryAsync());
        }

        using var panel = new HttpClient { BaseAddress = new Uri(host.Options.AdminUrl(host.Settings)) };
        // The website key written by WithLauncherAsync authenticates the call through the API key
        // header.
        panel.DefaultRequestHeaders.Add(ApiKeyAuthenticationDefaults.HeaderName, File.ReadAllText(Path.Combine(save, "api-key.txt")));
        // The character list is requested with the account's login name and password.
        using var answer = JsonDocument.Parse(await (await panel.PostAsJsonAsync("/api/website/gift-codes/characters", new { loginName = "leveled", password = "secret123" })).Content.ReadAsStringAsync());

        // The level comes back as the stored 250.
        Assert.Equal(250, answer.RootElement.GetProperty("characters")[0].GetProperty("level").GetInt32());
    });

    [DatabaseFact]
    public Task TheWebsiteReadsTheEscrowState() => WithLauncherAsync(async (_, _, host) =>
    {
        using var panel = new HttpClient { BaseAddress = new Uri(host.Options.AdminUrl(host.Settings)) };

        using var state = JsonDocument.Parse(await panel.GetStringAsync("/api/website/escrow"));

        Assert.False(state.RootElement.GetProperty("enabled").GetBoolean());
        // On a fresh database escrow reads as off, with a fee of 5 percent.
        Assert.Equal(5, state.RootElement.GetProperty("feePercent").GetDouble());
    });

    [DatabaseFact]
    public async Task AGraceStartedBeforeARestartStillEnds()
    {
        var save = Directory.CreateTempSubdirectory("renvolor-grace-").FullName;
        // The hub state file records a grace period that began 8 days ago.
        File.WriteAllText(Path.Combine(save, HubFolderLimits.StateFileName), JsonSerializer.Serialize(new DeveloperHubState { GraceStartedUtc = DateTime.UtcNow.AddDays(-8) }));
        HostSettings? settings = null;
        try
        {
            var database = new NpgsqlConnectionStringBuilder(Environment.GetEnvironmentVariable(DatabaseFactAttribute.VariableName));
            settings = new HostSettings
            {
                DatabaseHost = database.Host!, DatabasePort = database.Port, DatabaseUser = database.Username!, DatabasePassword = database.Password ?? string.Empty,
                DatabaseName = "renvolor_grace_" + Guid.NewGuid().ToString("N")[..8], ConnectServerPort = 0, AdminPort = 0,
            };
            // The parsed start options take a settings path in the temp folder, next to the hub
            // state file.
            var options = ServerStartOptions.Parse(ServerStartArguments.For(string.Empty), new Hashtable(), AppContext.BaseDirectory) with { SettingsPath = Path.Combine(save, "renvolor-settings.json") };
            await using (var host = new ServerHost(options, settings, NullLoggerFactory.Instance, new StringWriter()))
            {
                // Starting and disposing the host is all that is needed; the check comes
                // afterwards.
                await host.StartAsync(CancellationToken.None);
            }

            // The grace began 8 days before, so going over the limit is no longer allowed.
            Assert.False(RENVOLOR.GameLogic.DeveloperHub.AllowOverLimit(DateTime.UtcNow));
        }
        finally
        {
            // DeveloperHub.StateFile is static, so it is reset for later tests.
            RENVOLOR.GameLogic.DeveloperHub.StateFile = null;
            Directory.Delete(save, true);
            if (settings is not null)
            {
                await using var connection = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(Environment.GetEnvironmentVariable(DatabaseFactAttribute.VariableName)) { Database = "postgres" }.ConnectionString);
                await connection.OpenAsync();
                // WITH (FORCE) drops the database even with connections still open; the name comes
                // from a GUID built above.
                await using var drop = new NpgsqlCommand($"DROP DATABASE IF EXISTS \"{settings.DatabaseName}\" WITH (FORCE)", connection);
                await drop.ExecuteNonQueryAsync();
            }
        }
    }

    [Fact]
    public async Task ARefusedRestoreLeavesTheServerRunning()
    {
        var folder = Directory.CreateTempSubdirectory("renvolor-restore-").FullName;
        var program = Path.Combine(folder, "server", "RENVOLOR.Startup");
        Directory.CreateDirectory(Path.GetDirectoryName(program)!);
        // The server program only sleeps for 60 seconds, so it keeps running through the test.
        File.WriteAllText(program, "#!/bin/sh\nexec sleep 60\n");
        File.SetUnixFileMode(program, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        var options = new LauncherOptions
        {
            SettingsFilePath = Path.Combine(folder, "save", "renvolor-settings.json"), SavePath = Path.Combine(folder, "save"), ServerPath = Path.Combine(folder, "server"),
            AdminUrl = "http://127.0.0.1:9", ConnectServerPort = 9,
        };
        using var services = new ServiceCollection().AddHttpClient().BuildServiceProvider();
        var launcher = new GameLauncher(options, "postgres", folder, NullLogger<GameLauncher>.Instance, new LaunchProgressReporter(TextWriter.Null, false), services.GetRequiredService<IHttpClientFactory>());
        try
        {
            Assert.True(launcher.StartServer().Ok);

            // A missing backup throws FileNotFoundException and a path with ".." throws
            // ArgumentException; in both cases the server process is still running afterwards.
            await Assert.ThrowsAsync<FileNotFoundException>(() => launcher.RestoreAsync("renvolor-backup-missing.zip", CancellationToken.None));
            await Assert.ThrowsAsync<ArgumentException>(() => launcher.RestoreAsync("../elsewhere.zip", CancellationToken.None));

            Assert.False(launcher.Server.Process.HasExited);
        }
        finally
        {
            // The server is flagged as stopped on purpose, then killed before the launcher is
            // disposed.
            launcher.Server.IntentionalStop = true;
            launcher.Server.Process?.Kill();
            await launcher.DisposeAsync();
            Directory.Delete(folder, true);
        }
    }

    /// <summary>
    /// Starts the server with its admin panel and, beside it, the launcher's portal and host account routes with the
    /// website key the first admin account brings; the test gets a client of the launcher, its save folder and the server.
    /// </summary>
    private static Task WithLauncherAsync(Func<HttpClient, string, ServerHost, Task> test) => AdminPanelHostTests.WithServerAsync(async (_, host) =>
    {
        // A separate temp folder is the launcher's save folder; the setup secret is created in it
        // and published through the environment variable the host setup endpoints read.
        var save = Directory.CreateTempSubdirectory("renvolor-launcher-").FullName;
        var token = HostSetupSecret.Create(save);
        Environment.SetEnvironmentVariable(HostSetupEndpoints.TokenVariableName, token);
        var builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        // Port 0 lets the system pick a free port, which is read back from app.Urls after start.
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        builder.Services.AddHttpClient();
        await using var app = builder.Build();
        try
        {
            var clients = app.Services.GetRequiredService<IHttpClientFactory>();
            var sessions = new WebsiteSessions(TimeProvider.System);
            var options = new LauncherOptions { AdminUrl = host.Options.AdminUrl(host.Settings), HostSetupToken = token };
            var portal = new PortalOptions { ApiBaseUrl = options.AdminUrl, ApiKeyFile = Path.Combine(save, "api-key.txt") };
            // Each request passes through the website session middleware before reaching the
            // routes.
            app.Use((context, next) => sessions.InvokeAsync(context, () => next(context)));
            HostAccountEndpoints.Map(app, options, clients.CreateClient(), portal.ApiKeyFile);
            new GooglePortalService(portal, clients, sessions, TimeProvider.System).Map(app);
            await app.StartAsync();
            var address = new Uri(app.Urls.First());
            // The launcher's settings file records the web port this app got.
            File.WriteAllText(Path.Combine(save, "renvolor-settings.json"), JsonSerializer.Serialize(new { WebPort = address.Port }));

            // The website key comes with the first admin account, as on a first start.
            if (!File.Exists(portal.ApiKeyFile))
            {
                var key = ApiKeyGenerator.GenerateKey();
                var keys = new ApiKeyRepository();
                await keys.EnsureStorageAsync();
                await keys.AddAsync(new ApiKey { Id = Guid.NewGuid(), Name = "website", KeyHash = ApiKeyGenerator.Hash(key), KeyPrefix = ApiKeyGenerator.GetVisiblePrefix(key), Roles = AdminRoles.Operator + "," + AdminRoles.CashShop });
                File.WriteAllText(portal.ApiKeyFile, key);
            }

            using var http = new HttpClient { BaseAddress = address };
            await test(http, save, host);
        }
        finally
        {
            // Cleared even when the test fails, since environment variables are process-wide.
            Environment.SetEnvironmentVariable(HostSetupEndpoints.TokenVariableName, null);
            Directory.Delete(save, true);
        }
    });
}
