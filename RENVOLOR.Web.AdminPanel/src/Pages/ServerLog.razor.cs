// ------------------------------------------------------------------
// ServerLog — the current log files in the logs directory, browsable here.
//
// While the operator is on this page and "Live" is on, it re-reads the chosen
// file on a timer.
// ------------------------------------------------------------------

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using RENVOLOR.Interfaces;

namespace RENVOLOR.Web.AdminPanel.Pages;

[Authorize]
public partial class ServerLog : ComponentBase, IDisposable
{
    /// <summary>How many lines we render. The file itself is the full tail; this is just
    /// what we paint into the page.</summary>
    internal const int MaxLines = 400;

    private readonly CancellationTokenSource _stop = new();
    private IReadOnlyList<LogFileEntry> _files = Array.Empty<LogFileEntry>();
    private string _file = "launcher.log";
    private IReadOnlyList<string> _lines = Array.Empty<string>();
    private bool _live = true;

    private static bool IsVietnamese => System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "vi";

    /// <summary>The <c>logs</c> directory next to the folder of the default host settings file.</summary>
    internal static string LogDirectory =>
        Path.Combine(Path.GetDirectoryName(HostSettingsStore.ResolveDefaultPath(AppContext.BaseDirectory)) ?? AppContext.BaseDirectory, "logs");

    /// <summary>Read the last <paramref name="max"/> lines of <paramref name="fileName"/> in
    /// <paramref name="directory"/> — never more than 256 KiB of the file. Lines are whole;
    /// the first may be cut mid-way when the window starts inside a long line.</summary>
    internal static IReadOnlyList<string> Tail(string directory, string fileName, int max)
    {
        // Plain file name only — no path segments, no traversal, only our own log files.
        if (fileName.Contains('/') || fileName.Contains('\\') || fileName.Contains("..", StringComparison.Ordinal)
            || !fileName.EndsWith(".log", StringComparison.OrdinalIgnoreCase))
            return Array.Empty<string>();

        string path = Path.Combine(directory, fileName);
        if (!File.Exists(path)) return Array.Empty<string>();

        // Sharing write and delete lets others keep writing, renaming or deleting the file while
        // it is open.
        using var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
        // A file longer than 256 KiB is read from 256 KiB before its end, so one read never takes
        // more than that.
        if (stream.Length > 256 * 1024) stream.Seek(-256 * 1024, SeekOrigin.End);
        using var reader = new StreamReader(stream);
        var lines = reader.ReadToEnd().Split('\n').Select(l => l.TrimEnd('\r')).ToList();
        // Only after a seek can the first piece be a partial line; a whole file keeps its first
        // line.
        if (stream.Length > 256 * 1024 && lines.Count > 0) lines.RemoveAt(0); // the cut first line
        // Blank lines are dropped, including the empty piece after a final newline: "a\nb\n"
        // splits to "a", "b", "" and gives two lines.
        return lines.Where(l => l.Length > 0).TakeLast(max).ToList();
    }

    public void Dispose()
    {
        _stop.Cancel();
        _stop.Dispose();
    }

    protected override void OnInitialized()
    {
        Read();
        _ = RefreshLoopAsync();
    }

    private static string L(string en, string vi) => IsVietnamese ? vi : en;

    private void Read()
    {
        try
        {
            // Current logs only — rotated `.log.gz` archives are not viewable here.
            _files = RollingLogWriter.ListLogFiles(LogDirectory).Where(f => !f.Compressed).ToList();
            // If the chosen file is no longer listed, the first entry is shown; with no files, the
            // old name stays.
            if (_files.Count > 0 && _files.All(f => f.FileName != _file)) _file = _files[0].FileName;
            _lines = Tail(LogDirectory, _file, MaxLines);
        }
        catch (IOException) { /* a half-written file; the next tick gets it */ }
    }

    private async Task RefreshLoopAsync()
    {
        try
        {
            while (!_stop.IsCancellationRequested)
            {
                // The token lets Dispose end the wait at once; that cancellation is caught below.
                await Task.Delay(TimeSpan.FromSeconds(3), _stop.Token).ConfigureAwait(true);
                if (_live)
                {
                    Read();
                    // StateHasChanged has to run on the renderer's dispatcher, hence InvokeAsync.
                    await InvokeAsync(StateHasChanged).ConfigureAwait(true);
                }
            }
        }
        catch (OperationCanceledException)
        {
        }
    }

    private void Choose(string file)
    {
        _file = file;
        Read();
    }
}
