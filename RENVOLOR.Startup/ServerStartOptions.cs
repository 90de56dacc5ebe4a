namespace RENVOLOR.Startup;

using System.Collections;
using System.Globalization;
using RENVOLOR.Interfaces;
using RENVOLOR.Network;

/// <summary>
/// What the server start was asked for: the arguments the launcher passes ("-autostart", "-resolveIP:…",
/// "-deamon") and the environment variables it sets. The admin panel reads its own variables
/// (RENVOLOR_HOST_SETUP_TOKEN, RENVOLOR_SHUTDOWN_TOKEN, RENVOLOR_LAUNCHER_WEB_PORT) from the process environment.
/// </summary>
public sealed record ServerStartOptions
{
    /// <summary>The argument which starts the game servers together with the host.</summary>
    public const string AutoStartArgument = "-autostart";

    /// <summary>The argument which runs the server without reading commands from the console.</summary>
    public const string DaemonArgument = "-deamon";

    /// <summary>The prefix of the argument which chooses how the address for the clients is found.</summary>
    public const string ResolveIpPrefix = "-resolveIP:";

    /// <summary>Gets a value indicating whether the game servers start together with the host.</summary>
    public bool AutoStart { get; init; }

    /// <summary>Gets a value indicating whether the server runs without console input.</summary>
    public bool Daemon { get; init; }

    /// <summary>Gets how the address which the connect server tells the clients is found.</summary>
    public IpResolverType IpResolver { get; init; } = IpResolverType.Loopback;

    /// <summary>Gets the address of <see cref="IpResolverType.Custom"/>.</summary>
    public string? IpResolverParameter { get; init; }

    /// <summary>Gets a value indicating whether the launcher runs in gateway mode (RENVOLOR_GATEWAY_MODE).</summary>
    public bool GatewayMode { get; init; }

    /// <summary>Gets how often a public address is resolved again (RENVOLOR_ADDRESS_REFRESH_SECONDS); zero: never.</summary>
    public TimeSpan AddressRefresh { get; init; }

    /// <summary>Gets the season instance of this server (RENVOLOR_SEASON).</summary>
    public string Season { get; init; } = RenvolorSeasonInstance.SeasonSix;

    /// <summary>Gets the path of the host settings file (RENVOLOR_SETTINGS_FILE or the default save folder).</summary>
    public string SettingsPath { get; init; } = string.Empty;

    /// <summary>
    /// Reads the options from the arguments and the environment.
    /// </summary>
    /// <param name="args">The command line arguments.</param>
    /// <param name="environment">The environment variables.</param>
    /// <param name="baseDirectory">The folder of the program, where the default settings file is looked up.</param>
    public static ServerStartOptions Parse(IEnumerable<string> args, IDictionary environment, string baseDirectory)
    {
        string? Variable(string name) => environment[name] as string;

        var options = new ServerStartOptions
        {
            GatewayMode = Variable("RENVOLOR_GATEWAY_MODE") == "1",
            AddressRefresh = int.TryParse(Variable("RENVOLOR_ADDRESS_REFRESH_SECONDS"), NumberStyles.Integer, CultureInfo.InvariantCulture, out var seconds) && seconds > 0
                ? TimeSpan.FromSeconds(seconds)
                : TimeSpan.Zero,
            Season = RenvolorSeasonInstance.Parse(Variable(RenvolorSeasonInstance.EnvironmentVariableName) ?? string.Empty),
            SettingsPath = Variable(HostSettingsStore.EnvironmentVariableName) is { Length: > 0 } settingsFile
                ? Path.GetFullPath(settingsFile)
                : HostSettingsStore.ResolveDefaultPath(baseDirectory),
        };

        foreach (var argument in args)
        {
            if (argument.Equals(AutoStartArgument, StringComparison.OrdinalIgnoreCase))
            {
                options = options with { AutoStart = true };
            }
            else if (argument.Equals(DaemonArgument, StringComparison.OrdinalIgnoreCase))
            {
                options = options with { Daemon = true };
            }
            else if (argument.StartsWith(ResolveIpPrefix, StringComparison.OrdinalIgnoreCase))
            {
                var value = argument[ResolveIpPrefix.Length..].Trim();
                options = value.ToLowerInvariant() switch
                {
                    "public" => options with { IpResolver = IpResolverType.Public, IpResolverParameter = null },
                    "loopback" or "local" => options with { IpResolver = IpResolverType.Loopback, IpResolverParameter = null },
                    "" => options,
                    _ => options with { IpResolver = IpResolverType.Custom, IpResolverParameter = value },
                };
            }
        }

        return options;
    }

    /// <summary>
    /// Gets the connect server port of this season instance: the configured one plus the season's offset.
    /// </summary>
    public int ConnectServerPort(HostSettings settings) => settings.ConnectServerPort + RenvolorSeasonInstance.PortOffsetFor(this.Season);

    /// <summary>
    /// Gets the address of the admin panel of this season instance on this machine: the configured port for
    /// season six, one above it for season nine and two above it for the arena, as the launcher expects them.
    /// </summary>
    public string AdminUrl(HostSettings settings)
    {
        var offset = this.Season switch
        {
            RenvolorSeasonInstance.SeasonNine => 1,
            RenvolorSeasonInstance.Arena => 2,
            _ => 0,
        };
        return string.Create(CultureInfo.InvariantCulture, $"http://127.0.0.1:{settings.AdminPort + offset}");
    }
}
