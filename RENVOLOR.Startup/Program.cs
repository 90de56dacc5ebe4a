// The server program of one season instance, started by the launcher with "-autostart -resolveIP:… -deamon".
using System.Runtime.InteropServices;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Console;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.EntityFramework;
using RENVOLOR.Startup;

var options = ServerStartOptions.Parse(args, Environment.GetEnvironmentVariables(), AppContext.BaseDirectory);
// The logging levels come from the server's appsettings.json, which the panel's logging configuration page edits;
// the loggers follow the file while the server runs.
var appSettings = new ConfigurationBuilder().AddJsonFile(Path.Combine(AppContext.BaseDirectory, "appsettings.json"), optional: true, reloadOnChange: true).Build();
using var loggerFactory = LoggerFactory.Create(builder => builder.AddConsole(console => console.FormatterName = ServerLogFormatter.FormatterName)
    .AddConsoleFormatter<ServerLogFormatter, ConsoleFormatterOptions>().AddServerLogLevels(appSettings));
var logger = loggerFactory.CreateLogger("RENVOLOR.Startup");

var settings = HostSettingsStore.TryLoad(options.SettingsPath) ?? new HostSettings();
settings.DatabaseName = RenvolorSeasonInstance.DatabaseNameFor(options.Season, settings.DatabaseName);

// The features' player-state rows (onboarding, missions, gift codes, ...) are kept in the server's database.
var stateRows = new ConfigFileDatabaseConnectionStringProvider(settings).GetConnectionString(typeof(PostgresRenvolorPlayerStateRowBackend));
RenvolorPlayerStateRowStoreRegistry.ConfigurePostgresFactory(_ => new PostgresRenvolorPlayerStateRowBackend(stateRows));
// The login tickets (and, on a season instance, the accounts) are shared with the other instances.
ServerHost.UseSharedStores(options, settings);

// Ctrl+C and the TERM signal stop the server in order: the game servers, the connect server, the admin panel.
using var stopping = new CancellationTokenSource();
using var interrupt = PosixSignalRegistration.Create(PosixSignal.SIGINT, Stop);
using var terminate = PosixSignalRegistration.Create(PosixSignal.SIGTERM, Stop);

await using var host = new ServerHost(options, settings, loggerFactory);
try
{
    await host.StartAsync(stopping.Token).ConfigureAwait(false);
}
catch (Exception ex) when (ex is not OperationCanceledException)
{
    logger.LogCritical(ex, "The server could not start.");
    return 1;
}

if (!options.Daemon)
{
    // Without "-deamon" the console takes commands: "exit" stops the server.
    _ = Task.Run(() =>
    {
        while (Console.ReadLine() is { } line)
        {
            if (line.Trim().Equals("exit", StringComparison.OrdinalIgnoreCase))
            {
                stopping.Cancel();
                return;
            }
        }
    });
}

try
{
    using var stop = CancellationTokenSource.CreateLinkedTokenSource(stopping.Token, host.StopRequested);
    await Task.Delay(Timeout.Infinite, stop.Token).ConfigureAwait(false);
}
catch (OperationCanceledException)
{
}

logger.LogInformation("The server stops.");
await host.StopAsync(CancellationToken.None).ConfigureAwait(false);
return host.RestartRequested ? HostSettingsStore.RestartExitCode : 0;

void Stop(PosixSignalContext context)
{
    context.Cancel = true;
    stopping.Cancel();
}
