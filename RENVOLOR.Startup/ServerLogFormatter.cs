using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Logging.Console;

namespace RENVOLOR.Startup;

/// <summary>
/// Writes each log entry on one line, as the launcher's log and the panel's log readers have it:
/// "yyyy-MM-dd HH:mm:ss zzz [Level] Category: message". The launcher keeps these lines in save/logs/server.log.
/// </summary>
internal sealed class ServerLogFormatter() : ConsoleFormatter(FormatterName)
{
    /// <summary>The name under which the console logger finds this formatter.</summary>
    public const string FormatterName = "renvolor";

    /// <inheritdoc />
    public override void Write<TState>(in LogEntry<TState> logEntry, IExternalScopeProvider? scopeProvider, TextWriter textWriter)
    {
        var message = logEntry.Formatter(logEntry.State, logEntry.Exception);
        var exception = logEntry.Exception is null ? string.Empty : " " + logEntry.Exception.ToString().ReplaceLineEndings(" ");
        textWriter.WriteLine($"{DateTimeOffset.Now:yyyy-MM-dd HH:mm:ss zzz} [{logEntry.LogLevel}] {logEntry.Category}: {message}{exception}");
    }
}
