using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace RENVOLOR.Startup;

/// <summary>
/// The server's logging levels: the "Serilog" section's MinimumLevel (a level, or Default and Override) of its
/// appsettings.json, which the panel's logging configuration page and logs_set_level edit. The loggers follow the
/// configuration when it reloads, so a saved level takes effect while the server runs.
/// </summary>
public static class ServerLogLevels
{
    /// <summary>Adds the levels of the configuration to the logging builder, following its reloads.</summary>
    public static ILoggingBuilder AddServerLogLevels(this ILoggingBuilder builder, IConfiguration configuration)
    {
        builder.Services.AddSingleton<IOptionsChangeTokenSource<LoggerFilterOptions>>(new ConfigurationChangeTokenSource<LoggerFilterOptions>(configuration));
        builder.Services.AddSingleton<IConfigureOptions<LoggerFilterOptions>>(new ConfigureOptions<LoggerFilterOptions>(options =>
        {
            var minimum = configuration.GetSection("Serilog:MinimumLevel");
            options.MinLevel = Level(minimum.Value ?? minimum["Default"]);
            foreach (var level in minimum.GetSection("Override").GetChildren())
            {
                options.Rules.Add(new LoggerFilterRule(null, level.Key, Level(level.Value), null));
            }
        }));
        return builder;
    }

    private static LogLevel Level(string? name) => name switch
    {
        "Verbose" => LogLevel.Trace,
        "Fatal" => LogLevel.Critical,
        _ => Enum.TryParse<LogLevel>(name, true, out var level) ? level : LogLevel.Information,
    };
}
