/*
 * Drives a GameLauncher against a shell script written as its server program, and checks what the
 * launcher reports through its Stage and startup snapshot. WithFakeServerAsync holds three
 * loopback ports, for database, connect server and game, and hosts both admin ports in a small web
 * app whose shutdown route kills the main or arena process. The tests steer the script only
 * through the marker files "bound" and "restart" in the temp folder, and poll with WaitUntilAsync.
 * Two database tests instead start the admin panel host from AdminPanelHostTests: one sends a plan
 * request to a developer hub started in process, the other signs in on a second panel over the
 * same database. The shared xUnit collection keeps these tests from running in parallel with the
 * other server start tests.
 */
using System.Net;
using System.Net.Http.Json;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using RENVOLOR.GameLogic;
using RENVOLOR.Integrity;
using RENVOLOR.Interfaces;
using RENVOLOR.Tests.AdminPanel;
using RENVOLOR.Tests.EntityFramework;
using RENVOLOR.Web.AdminPanel.Auth;
using Hub = RENVOLOR.GameLogic.DeveloperHub;

namespace RENVOLOR.Tests.Launcher;

/// <summary>
/// The launcher keeping the server up and telling whether it is: a restore starts the servers again, Ready waits for
/// the game ports and a server that went down is not ready; the server's hub requests and the season panels' sign-in.
/// </summary>
[Collection(nameof(Server.ServerStartTests))]
public class LauncherHostFaultsTests
{
    [Fact]
    public Task ARestoreStartsTheServerAndTheSeasonServersThatRanAgain() => WithFakeServerAsync(true, async (launcher, folder) =>
    {
        // With this marker present, the script reports its game port and the server reaches
        // Running.
        File.WriteAllText(Path.Combine(folder, "bound"), string.Empty);
        await launcher.RunAsync(CancellationToken.None);
        var arena = launcher.Secondaries.Single(p => p.Season == RenvolorSeasonInstance.Arena);
        // Process ids from before the restore, so the checks below can show both processes were
        // replaced.
        var before = (launcher.Server.Process.Id, arena.Process.Id);
        // The backup is made from the launcher's own save folder and restored by its file name.
        var backup = ControlOperations.CreateBackupZip(launcher.SaveDirectory);

        await launcher.RestoreAsync(backup.FileName, CancellationToken.None);

        Assert.False(launcher.Server.Process.HasExited);
        Assert.NotEqual(before.Item1, launcher.Server.Process.Id);
        Assert.False(arena.Process.HasExited);
        Assert.NotEqual(before.Item2, arena.Process.Id);
        // Season Nine had no process before, so the restore starts none for it.
        Assert.Null(launcher.Secondaries.Single(p => p.Season == RenvolorSeasonInstance.SeasonNine).Process);
        await WaitUntilAsync(() => launcher.Stage == StartupStage.Running);
    });

    [Fact]
    public Task ASeasonsSyncStartsTheArenaServerAfterTheServerItRestartedAndStopsItWhenTurnedOff() => WithFakeServerAsync(false, async (launcher, folder) =>
    {
        File.WriteAllText(Path.Combine(folder, "bound"), string.Empty);
        await launcher.RunAsync(CancellationToken.None);
        var arena = launcher.Secondaries.Single(p => p.Season == RenvolorSeasonInstance.Arena);
        var settings = Path.Combine(launcher.SaveDirectory, "renvolor-settings.json");
        var before = launcher.Server.Process.Id;

        // Turning the arena on and syncing restarts the main server, giving it a new process id,
        // and starts the arena server after it.
        HostSettingsStore.Save(settings, new HostSettings { ArenaEnabled = true });
        await launcher.SyncSeasonsAsync();
        Assert.NotEqual(before, launcher.Server.Process.Id);
        Assert.False(arena.Process.HasExited);

        // Turning the arena off stops only the arena server; the main server keeps running.
        HostSettingsStore.Save(settings, new HostSettings { ArenaEnabled = false });
        await launcher.SyncSeasonsAsync();
        Assert.True(arena.Process.HasExited);
        Assert.False(launcher.Server.Process.HasExited);
    });

    [Fact]
    public Task TheServerIsReadyOnlyWithItsGamePortsAndNotOnceItWentDown() => WithFakeServerAsync(false, async (launcher, folder) =>
    {
        // The game port is taken: the server opens its connect and admin ports, then fails and gives up.
        await launcher.RunAsync(CancellationToken.None);
        Assert.Equal(StartupStage.Failed, launcher.Stage);
        // The failed start is not reported as ready.
        Assert.False(StartingPage.Describe(launcher.GetStartupSnapshot(), true).Ready);

        File.WriteAllText(Path.Combine(folder, "bound"), string.Empty);
        // With the marker now present, the new start reports its game port and reaches Running.
        Assert.True(launcher.StartServer().Ok);
        await WaitUntilAsync(() => launcher.Stage == StartupStage.Running);
        Assert.True(StartingPage.Describe(launcher.GetStartupSnapshot(), true).Ready);

        // Killing the process from outside is a crash; crash restarts are off here, so the stage
        // turns to Failed and the error names the exit code.
        launcher.Server.Process.Kill();
        await WaitUntilAsync(() => launcher.Stage == StartupStage.Failed);
        var progress = StartingPage.Describe(launcher.GetStartupSnapshot(), true);
        Assert.False(progress.Ready);
        Assert.Contains("exit code", progress.Error, StringComparison.Ordinal);
    });

    [Fact]
    public Task AServerThatAskedForARestartIsNotReadyUntilItIsUpAgain() => WithFakeServerAsync(false, async (launcher, folder) =>
    {
        File.WriteAllText(Path.Combine(folder, "bound"), string.Empty);
        await launcher.RunAsync(CancellationToken.None);
        var before = launcher.Server.Process.Id;

        // The script exits with 75, and the next start waits in its first loop while this file
        // exists; meanwhile the snapshot says restarting and is not ready.
        File.WriteAllText(Path.Combine(folder, "restart"), string.Empty);
        await WaitUntilAsync(() => launcher.Server.Process.Id != before);
        var progress = StartingPage.Describe(launcher.GetStartupSnapshot(), true);
        Assert.False(progress.Ready);
        Assert.Contains("restarting", progress.Error, StringComparison.Ordinal);

        // Deleting the file lets the waiting process go on and report its port.
        File.Delete(Path.Combine(folder, "restart"));
        await WaitUntilAsync(() => launcher.Stage == StartupStage.Running);
    });

    [Fact]
    public Task ACrashWhileStartingAndAGiveUpAfterARestartShowTheirReason() => WithFakeServerAsync(false, async (launcher, folder) =>
    {
        var save = launcher.SaveDirectory;
        // Allows crash restarts after one second, up to 60 an hour, in place of the disabled
        // restarts the helper saved.
        MaintenanceSettings.Save(save, new MaintenanceSettings { CrashRestartDelaySeconds = 1, MaxCrashRestartsPerHour = 60 });
        // Not awaited yet: without the bound file the program fails and is restarted, which the
        // snapshot text shows while the stage stays Starting.
        var start = launcher.RunAsync(CancellationToken.None);
        await WaitUntilAsync(() => launcher.GetStartupSnapshot().Text.Contains("Auto-restarting", StringComparison.Ordinal));
        Assert.Equal(StartupStage.Starting, launcher.Stage);
        // The next restart finds the marker, so the run completes and is ready.
        File.WriteAllText(Path.Combine(folder, "bound"), string.Empty);
        await start;
        Assert.True(StartingPage.Describe(launcher.GetStartupSnapshot(), true).Ready);

        // The next crash is restarted, and the restart, which fails before it is up, reaches the hourly limit.
        MaintenanceSettings.Save(save, new MaintenanceSettings { CrashRestartDelaySeconds = 1, MaxCrashRestartsPerHour = CrashWatchStore.ListIncidents(save).Count + 1 });
        // Without the marker, the restarted program fails before it is up.
        File.Delete(Path.Combine(folder, "bound"));
        launcher.Server.Process.Kill();
        await WaitUntilAsync(() => StartingPage.Describe(launcher.GetStartupSnapshot(), true).Error?.Contains("Hourly restart limit", StringComparison.Ordinal) == true);
    });

    [DatabaseFact]
    public async Task APlanRequestOfTheStartedServerReachesTheHubWhichRefusesIt()
    {
        var releases = Directory.CreateTempSubdirectory("renvolor-hub-").FullName;
        // Port 0 lets the hub take a free port; its address is then handed to the server through
        // the environment variable.
        await using var hub = global::DeveloperHub.DeveloperHubApp.Build(["--urls", "http://127.0.0.1:0"], releases);
        await hub.StartAsync();
        Environment.SetEnvironmentVariable(DeveloperHubAddress.EnvironmentVariableName, hub.Urls.Single());
        // Cleared before the server starts, so the check below shows that the start set it to
        // PlayerLicense.MachineId.
        Hub.MachineId = string.Empty;
        try
        {
            await AdminPanelHostTests.WithServerAsync(async (_, _) =>
            {
                Hub.StateFile = null;
                Assert.Equal(PlayerLicense.MachineId, Hub.MachineId);

                // The hub refuses the plan with 403; no licence file is kept, and the player limit
                // stays between 0 and 10.
                var (ok, text, _) = await Hub.RequestLicenceAsync("host", "host@example.com", 50, "a plan");

                Assert.False(ok);
                Assert.Equal("The hub answered 403.", text);
                Assert.Null(Hub.LicenceFile);
                Assert.InRange(LicensedPlayerLimit.Maximum, 0, 10);
            });
        }
        finally
        {
            // Environment variables are process-wide, so the hub address is cleared even when the
            // test fails.
            Environment.SetEnvironmentVariable(DeveloperHubAddress.EnvironmentVariableName, null);
            Directory.Delete(releases, true);
        }
    }

    [DatabaseFact]
    public async Task TheHostsAdminSignsInOnTheSeasonNinePanel()
    {
        // These variables name the admin account that the first server starts with.
        Environment.SetEnvironmentVariable("AdminPanel__Auth__BootstrapUser__LoginName", "host");
        Environment.SetEnvironmentVariable("AdminPanel__Auth__BootstrapUser__Password", "Correct-Horse-1");
        try
        {
            await AdminPanelHostTests.WithServerAsync(async (_, host) =>
            {
                // Cleared before the Season Nine server starts, so the sign-in there can only
                // succeed with the account the first server stored in the shared database.
                Environment.SetEnvironmentVariable("AdminPanel__Auth__BootstrapUser__LoginName", null);
                Environment.SetEnvironmentVariable("AdminPanel__Auth__BootstrapUser__Password", null);
                // The Season Nine panel runs on the host's database name.
                await AdminPanelHostTests.WithServerAsync(
                    async (seasonNine, _) => (await seasonNine.PostAsJsonAsync(AdminAuthenticationDefaults.SignInPath, new { loginName = "host", password = "Correct-Horse-1" })).EnsureSuccessStatusCode(),
                    host.Settings.DatabaseName,
                    RenvolorSeasonInstance.SeasonNine);
            });
        }
        finally
        {
            // Cleared again in case the test failed before the inner clear.
            Environment.SetEnvironmentVariable("AdminPanel__Auth__BootstrapUser__LoginName", null);
            Environment.SetEnvironmentVariable("AdminPanel__Auth__BootstrapUser__Password", null);
        }
    }

    /// <summary>
    /// Polls up to 300 times at 100 ms, about 30 seconds, then asserts the condition once more, so
    /// a timeout fails the test.
    /// </summary>
    private static async Task WaitUntilAsync(Func<bool> condition)
    {
        for (var i = 0; i < 300 && !condition(); i++)
            await Task.Delay(100);
        Assert.True(condition());
    }

    /// <summary>
    /// A launcher over a database that runs already and a stand-in server program, which says that it opened its game
    /// port (which the test holds, beside the connect port) once the file "bound" exists, and else fails. The file
    /// "restart" makes it ask for a restart (exit code 75), and holds the next start while it exists. The admin
    /// port(s) end the program when the launcher asks it to stop; a crash is not restarted.
    /// </summary>
    private static async Task WithFakeServerAsync(bool arena, Func<GameLauncher, string, Task> test)
    {
        var folder = Directory.CreateTempSubdirectory("renvolor-launcher-").FullName;
        var save = Path.Combine(folder, "save");
        Directory.CreateDirectory(Path.Combine(save, "database"));
        // These two files make the database folder look initialised and already running.
        File.WriteAllText(Path.Combine(save, "database", "PG_VERSION"), "15");
        File.WriteAllText(Path.Combine(save, "database", "postmaster.pid"), "1");
        // Crash restarts stay off unless a test saves other maintenance settings.
        MaintenanceSettings.Save(save, new MaintenanceSettings { AutoRestartOnCrash = false });
        // Three listeners on free loopback ports are held for the whole test: index 0 is the
        // database port, 1 the connect server port and 2 the game port the script announces.
        var listeners = Enumerable.Range(0, 3).Select(_ => new TcpListener(IPAddress.Loopback, 0)).ToList();
        listeners.ForEach(l => l.Start());
        int Port(TcpListener listener) => ((IPEndPoint)listener.LocalEndpoint).Port;
        var program = Path.Combine(folder, "server", "RENVOLOR.Startup");
        Directory.CreateDirectory(Path.GetDirectoryName(program)!);
        // Without the bound file, the script prints "Host started." and exits with 1; with it, it
        // prints the game port line held by the third listener.
        File.WriteAllText(program, $"#!/bin/sh\nwhile [ -f '{folder}/restart' ]; do sleep 0.1; done\nif [ -f '{folder}/bound' ]; then echo 'Game Server 0 initialized on port {Port(listeners[2])}.'; "
            + $"until [ -f '{folder}/restart' ]; do sleep 0.1; done; exit 75; fi\necho 'Host started.'\nexit 1\n");
        // Executable by its owner; File.SetUnixFileMode is not supported on Windows.
        File.SetUnixFileMode(program, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);

        // The main admin port, with the port two above it free for the arena server's admin
        // endpoint.
        var adminPort = FreePortWithArenaBeside();
        var options = new LauncherOptions
        {
            SettingsFilePath = Path.Combine(save, "renvolor-settings.json"), SavePath = save, ServerPath = Path.Combine(folder, "server"), PostgresPath = Path.Combine(folder, "pgsql"),
            AdminUrl = $"http://127.0.0.1:{adminPort}", ConnectServerPort = Port(listeners[1]), DatabasePort = Port(listeners[0]), ArenaEnabled = arena,
        };
        using var services = new ServiceCollection().AddHttpClient().BuildServiceProvider();
        var launcher = new GameLauncher(options, "postgres", folder, NullLogger<GameLauncher>.Instance, new LaunchProgressReporter(TextWriter.Null, false), services.GetRequiredService<IHttpClientFactory>());
        var builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        // The test's web app listens on both admin ports, so the launcher's shutdown requests
        // reach it.
        builder.WebHost.UseUrls($"http://127.0.0.1:{adminPort}", $"http://127.0.0.1:{adminPort + 2}");
        await using var admin = builder.Build();
        // A shutdown on the main admin port kills the main server; on the other port it kills the
        // arena server.
        admin.MapPost("/api/internal/shutdown", (HttpContext context) =>
            (context.Connection.LocalPort == adminPort ? launcher.Server : launcher.Secondaries.Single(p => p.Season == RenvolorSeasonInstance.Arena)).Process.Kill());
        await admin.StartAsync();
        try
        {
            await test(launcher, folder);
        }
        finally
        {
            // Each server still running is flagged IntentionalStop and killed before the launcher
            // is disposed.
            foreach (var running in launcher.Secondaries.Append(launcher.Server).Where(p => p.Process is { HasExited: false }))
            {
                running.IntentionalStop = true;
                running.Process.Kill();
            }

            await launcher.DisposeAsync();
            // The listeners are released only after the launcher is disposed, so the ports stay
            // taken for the whole test.
            listeners.ForEach(l => l.Stop());
            Directory.Delete(folder, true);
        }
    }

    /// <summary>
    /// Asks the system for a free loopback port and tries to bind the port two above it; if that is
    /// taken, the loop tries again. Both listeners are disposed on return, so the ports are free
    /// but not held.
    /// </summary>
    private static int FreePortWithArenaBeside()
    {
        while (true)
        {
            using var first = new TcpListener(IPAddress.Loopback, 0);
            first.Start();
            var port = ((IPEndPoint)first.LocalEndpoint).Port;
            using var arena = new TcpListener(IPAddress.Loopback, port + 2);
            try
            {
                arena.Start();
                return port;
            }
            catch (SocketException)
            {
            }
        }
    }
}
