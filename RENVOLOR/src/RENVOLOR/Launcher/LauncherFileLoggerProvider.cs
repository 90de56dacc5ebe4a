using RENVOLOR.Interfaces;

namespace RENVOLOR.Launcher;

using Microsoft.Extensions.Logging;

/// <summary>
/// Persistent launcher log: launcher.log in the launcher's own log directory,
/// rolled on the shared <see cref="RollingLogWriter"/> (10 MB files, 14 days,
/// 200 MB in total). Information and above; ASP.NET Core and HTTP client
/// detail only from Warning.
/// </summary>
internal sealed class LauncherFileLoggerProvider : ILoggerProvider
{
    /// <summary>
    /// The timezone is resolved ONCE per provider rather than once per line.
    /// </summary>
    private static readonly TimeZoneInfo Sydney = ResolveSydney();

    private readonly RollingLogWriter _writer;
    private readonly object _gate = new();

    public LauncherFileLoggerProvider(string logDirectory)
    {
        // 10 MB per file (10,485,760 bytes), 14 days, and 200 MB across all files.
        _writer = new RollingLogWriter(logDirectory, "launcher.log", 10L * 1024 * 1024, 14, 200L * 1024 * 1024, null);
    }

    public ILogger CreateLogger(string categoryName) => new FileLogger(this, categoryName);

    public void Dispose()
    {
        _writer.Dispose();
    }

    /// <summary>
    /// IANA id first, Windows id as fallback.
    /// </summary>
    private static TimeZoneInfo ResolveSydney()
    {
        try
        {
            // The IANA id is tried first, with the Windows id as the fallback where the IANA id is
            // not found.
            return TimeZoneInfo.FindSystemTimeZoneById("Australia/Sydney");
        }
        catch (TimeZoneNotFoundException)
        {
            return TimeZoneInfo.FindSystemTimeZoneById("AUS Eastern Standard Time");
        }
    }

    private void Write(string line)
    {
        // Every FileLogger shares one writer, so the lock keeps concurrent lines from
        // interleaving.
        lock (_gate)
        {
            _writer.WriteLine(line);
        }
    }

    private sealed class FileLogger : ILogger
    {
        private readonly LauncherFileLoggerProvider _provider;
        private readonly string _category;

        public FileLogger(LauncherFileLoggerProvider provider, string category)
        {
            _provider = provider;
            _category = category;
        }

        public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;

        public bool IsEnabled(LogLevel logLevel)
            => logLevel >= LogLevel.Information || (logLevel >= LogLevel.Warning && _category.StartsWith("Microsoft", StringComparison.Ordinal));

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
        {
            if (!IsEnabled(logLevel))
            {
                return;
            }

            // ASP.NET Core and HTTP client lines below Warning are dropped.
            if ((_category.StartsWith("Microsoft.AspNetCore", StringComparison.Ordinal) && logLevel < LogLevel.Warning)
                || (_category.StartsWith("System.Net.Http", StringComparison.Ordinal) && logLevel < LogLevel.Warning))
            {
                return;
            }

            // Single-line timestamp so the file is machine-parsable.
            var line = $"{TimeZoneInfo.ConvertTime(DateTimeOffset.UtcNow, LauncherFileLoggerProvider.Sydney):yyyy-MM-dd HH:mm:ss zzz} [{logLevel}] {_category}: {formatter(state, exception)}";
            // With an exception, the full exception text, including the stack trace, follows on
            // the next lines.
            _provider.Write(exception is null ? line : line + Environment.NewLine + exception);
        }
    }
}
