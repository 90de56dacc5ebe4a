using System.Diagnostics;
using RENVOLOR.Interfaces;

/// <summary>One helper program: its season and name, its log file, whether it is wanted,
/// the port it connects to and where its admin listener is, plus the process and log
/// writer while it runs.</summary>
internal sealed class SecondaryProgram
{
    /// <summary>
    /// Enabled, ConnectPort and AdminUrl are delegates, so every read sees the current setting
    /// instead of a value fixed at construction.
    /// </summary>
    public SecondaryProgram(string season, string name, string logFile,
        Func<bool> enabled, Func<int> connectPort, Func<string> adminUrl)
    {
        Season = season;
        Name = name;
        LogFile = logFile;
        Enabled = enabled;
        ConnectPort = connectPort;
        AdminUrl = adminUrl;
        StopCts = new CancellationTokenSource();
    }

    public string Season { get; }
    public string Name { get; }
    public string LogFile { get; }
    public Func<bool> Enabled { get; }
    public Func<int> ConnectPort { get; }

    /// <summary>Resolves the program's admin URL.</summary>
    public Func<string> AdminUrl { get; }
    /// <summary>
    /// Process, Log and ShutdownToken are null after construction, until the program is started.
    /// </summary>
    public Process Process { get; set; }
    public RollingLogWriter Log { get; set; }
    public string ShutdownToken { get; set; }
    public CancellationTokenSource StopCts { get; set; }

    /// <summary>The game ports which the running process said it opened (guarded by the program's lock).</summary>
    public List<int> GamePorts { get; } = [];

    /// <summary>Set before the host itself asks the program to stop.</summary>
    public volatile bool IntentionalStop;

    /// <summary>Why the program is down, in words an operator can act on.</summary>
    public volatile string DownReason;
}
