using Microsoft.Extensions.Logging;

namespace RENVOLOR.Launcher;

/// <summary>
/// Information+ console output for the launcher. Interactive, lines route
/// through the progress reporter's <see cref="LaunchProgressReporter.Note"/>
/// while a bar is shown, and only warnings and above are written then. The
/// launcher's own progress events are not written. Otherwise lines go to the
/// output writer.
/// </summary>
internal sealed class LauncherConsoleLoggerProvider : ILoggerProvider
{
    /// <summary>
    /// Only the numeric Id is compared when filtering, and the name is ignored.
    /// </summary>
    public static readonly EventId ProgressEvent = new(4001, "Progress");

    private readonly Func<LaunchProgressReporter?> _reporter;
    private readonly bool _interactive;
    private readonly TextWriter _output;
    private readonly object _gate = new();

    public LauncherConsoleLoggerProvider(
        Func<LaunchProgressReporter?> reporter, bool interactive, TextWriter output)
    {
        _reporter = reporter;
        _interactive = interactive;
        _output = output;
    }

    public ILogger CreateLogger(string categoryName) => new ConsoleLogger(this, categoryName);

    public void Dispose()
    {
        // Console streams are not owned; nothing to release.
    }

    private void Write(LogLevel level, string text)
    {
        // The lock serialises the choice between bar and writer, so lines from several threads do
        // not interleave.
        lock (_gate)
        {
            // While a bar is shown, the reporter writes the line.
            if (_interactive && _reporter() is { } reporter)
            {
                reporter.Note(text);
                return;
            }

            _output.WriteLine(text);
            _output.Flush();
        }
    }

    private bool Interactive => _interactive;

    private bool BarActive => _interactive && _reporter() is not null;

    private sealed class ConsoleLogger : ILogger
    {
        private readonly LauncherConsoleLoggerProvider _provider;
        private readonly string _category;

        public ConsoleLogger(LauncherConsoleLoggerProvider provider, string category)
        {
            _provider = provider;
            _category = category;
        }

        public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;

        /// <summary>
        /// Non-interactive, only the "GameLauncher" category is written. Interactive, every
        /// category at Information and above is written.
        /// </summary>
        public bool IsEnabled(LogLevel logLevel)
            => logLevel >= LogLevel.Information && (_provider.Interactive || _category == "GameLauncher");

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
        {
            // The launcher's own progress events are dropped because the bar already shows them.
            if (!IsEnabled(logLevel) || (eventId.Id == ProgressEvent.Id && _category == "GameLauncher"))
            {
                return;
            }

            // While the bar is up, Information lines are dropped and only warnings and above reach
            // Note.
            if (_provider.BarActive && logLevel < LogLevel.Warning)
            {
                return;
            }

            var prefix = logLevel >= LogLevel.Warning ? $"[{logLevel}] " : string.Empty;
            // Launcher lines carry no category prefix.
            var source = _category == "GameLauncher" ? string.Empty : _category + ": ";
            var line = prefix + source + formatter(state, exception);
            // The console shows only the exception message, while the file log keeps the full
            // exception.
            _provider.Write(logLevel, exception is null ? line : line + Environment.NewLine + exception.Message);
        }
    }
}
