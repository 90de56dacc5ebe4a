/*
 * Shows an admin page, behind the Authorize attribute, that lists the files in the server log
 * directory and displays the tail of a chosen file with search filtering and optional live
 * refresh. OnInitialized fills the file list. SelectFile reads up to the last 300 lines from a 100
 * KB tail window into _logLines, and UpdateFilteredLines derives _filteredLines from them using
 * _searchText. With live update on, a timer polls every two seconds, rereads only when the file's
 * length or UTC write time changed, and marshals that work onto the component's dispatcher.
 * Scrolling goes through a JavaScript module imported on first render, and _shouldScrollToBottom
 * carries a scroll request into the next OnAfterRenderAsync.
 */
using System.Text;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;


namespace RENVOLOR.Web.AdminPanel.Pages
{
    [Authorize]
    public partial class LogFiles : ComponentBase, IAsyncDisposable
    {
        private const int MaxLogLinesToRead = 300;
        /// <summary>
        /// Only this many bytes from the end are decoded, so even a very large file costs at most
        /// about 100 KB per read.
        /// </summary>
        private const long LogReadBufferSizeBytes = 100 * 1024; // 100 KB tail buffer
        private const int LiveUpdateIntervalMs = 2000;
        private const string TerminalElementId = "log-terminal";
        private const string JsModulePath = "./_content/RENVOLOR.Web.AdminPanel/src/Pages/LogFiles.razor.js";

        [Inject]
        private ILogger<LogFiles> Logger { get; set; } = null!;

        [Inject]
        private IJSRuntime JSRuntime { get; set; } = null!;

        private readonly List<FileInfo> _files = new();
        private FileInfo? _selectedFile;

        // Tracked file metadata to detect size/time changes and avoid redundant reads
        private long _lastFileLength;
        /// <summary>
        /// Compared together with _lastFileLength by the timer callback; both are refreshed on
        /// every read in RefreshLogLines.
        /// </summary>
        private DateTime _lastFileWriteTime = DateTime.MinValue;

        private List<string> _logLines = new();
        /// <summary>
        /// Either the same list instance as _logLines when no search is active, or a new filtered
        /// copy.
        /// </summary>
        private List<string> _filteredLines = new();

        private string _searchText = string.Empty;
        private bool _liveUpdate;
        private Timer? _timer;
        private bool _shouldScrollToBottom;
        private bool _disposed;

        private IJSObjectReference? _jsModule;

        public async ValueTask DisposeAsync()
        {
            // Set before anything else so a timer callback already queued sees it and returns
            // without touching the file or JS.
            _disposed = true;
            _timer?.Dispose();
            if (_jsModule != null)
            {
                try
                {
                    await _jsModule.DisposeAsync();
                }
                catch (JSDisconnectedException)
                {
                    // JS runtime is no longer available, ignore.
                }
            }
        }

        protected override void OnInitialized()
        {
            RefreshFileList();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                try
                {
                    _jsModule = await JSRuntime.InvokeAsync<IJSObjectReference>("import", JsModulePath);
                }
                catch (JSException ex)
                {
                    Logger.LogWarning(ex, "Could not load the log viewer javascript module.");
                }
                catch (JSDisconnectedException)
                {
                    // JS runtime is no longer available during prerendering
                }
            }

            // The flag is cleared before the await so a render triggered during the JS call does
            // not scroll a second time.
            if (_shouldScrollToBottom)
            {
                _shouldScrollToBottom = false;
                await ScrollToBottomAsync();
            }
        }

        private static string FormatFileSize(long size)
        {
            // Fast formatting of byte sizes without creating long decimals
            if (size < 1024L) return $"{size} bytes";
            // Example: 1536 bytes gives 1.5 KiB; exactly 1024 bytes already falls here as 1 KiB.
            if (size < 1024L * 1024L) return $"{Math.Round(size / 1024.0, 2)} KiB";
            if (size < 1024L * 1024L * 1024L) return $"{Math.Round(size / (1024.0 * 1024.0), 2)} MiB";
            return $"{Math.Round(size / (1024.0 * 1024.0 * 1024.0), 2)} GiB";
        }

        private static List<string> ReadLastLines(string path, int maxLines)
        {
            var lines = new List<string>();
            try
            {
                using var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                // Example: a 250,000 byte file starts at 147,600, while any file under 102,400
                // bytes starts at 0 and is read whole.
                long start = Math.Max(0, fs.Length - LogReadBufferSizeBytes);
                fs.Seek(start, SeekOrigin.Begin);

                using var reader = new StreamReader(fs, Encoding.UTF8);

                if (start > 0)
                {
                    // The seek can land mid-line or mid-character, so the first, likely partial,
                    // line is dropped; at offset 0 nothing is dropped.
                    reader.ReadLine(); // Skip the partial first line within the crop window
                }

                string? line;
                while ((line = reader.ReadLine()) != null)
                {
                    lines.Add(line);
                }

                if (lines.Count > maxLines)
                {
                    lines = lines.Skip(lines.Count - maxLines).ToList();
                }
            }
            catch (Exception ex)
            {
                // Failures become a visible line appended to whatever was read so far, instead of
                // an exception reaching the page.
                lines.Add(string.Format(RENVOLOR.Web.AdminPanel.Properties.Resources.LogReadError, ex.Message));
            }
            return lines;
        }

        private static string GetLineColorStyle(string line)
        {
            // Checks run in order and the first match wins, so a line with both [Error] and
            // [Warning] gets the error style.
            if (line.Contains("[Error]", StringComparison.OrdinalIgnoreCase) ||
                line.Contains("[Critical]", StringComparison.OrdinalIgnoreCase))
            {
                return "color: #ff6b6b; font-weight: bold;";
            }
            if (line.Contains("[Warning]", StringComparison.OrdinalIgnoreCase))
            {
                return "color: #feca57;";
            }
            if (line.Contains("[Debug]", StringComparison.OrdinalIgnoreCase))
            {
                return "color: #8a8d93; font-style: italic;";
            }
            if (line.Contains("[Information]", StringComparison.OrdinalIgnoreCase))
            {
                return "color: #1dd1a1;";
            }
            return "color: #d1d2d6;";
        }

        private void RefreshFileList()
        {
            _files.Clear();

            // Read log files via C# System.IO
            string logsFolder = ServerLog.LogDirectory;

            if (Directory.Exists(logsFolder))
            {
                // Takes every file of any extension in the top-level folder only; a missing folder
                // leaves the list empty.
                foreach (var file in Directory.GetFiles(logsFolder))
                {
                    _files.Add(new FileInfo(file));
                }
            }
        }

        private void SelectFile(FileInfo file)
        {
            _selectedFile = file;
            _searchText = string.Empty;
            _lastFileLength = -1; // Trigger initial read
            // RefreshLogLines records the current length and write time, so the first timer tick
            // after this finds no change and skips a reread.
            RefreshLogLines();
            _shouldScrollToBottom = true;
            SetupTimer();
        }

        private void CloseViewer()
        {
            _selectedFile = null;
            _searchText = string.Empty;
            _logLines.Clear();
            _filteredLines.Clear();
            _liveUpdate = false;
            SetupTimer();
        }

        private void ClearSearch()
        {
            _searchText = string.Empty;
            UpdateFilteredLines();
        }

        private void OnSearchInput(ChangeEventArgs e)
        {
            _searchText = e.Value?.ToString() ?? string.Empty;
            UpdateFilteredLines();
        }

        private void ToggleLiveUpdate(ChangeEventArgs e)
        {
            // A null value counts as off.
            _liveUpdate = (bool)(e.Value ?? false);
            SetupTimer();
        }

        private void SetupTimer()
        {
            if (_liveUpdate && _selectedFile != null)
            {
                // ??= reuses an existing timer, so toggling or reselecting never starts a second
                // poll loop.
                _timer ??= new Timer(_ =>
                {
                    if (_disposed)
                    {
                        return;
                    }

                    // The timer fires on a thread-pool thread, so reading state, calling JS and
                    // StateHasChanged are all routed through the component's dispatcher.
                    InvokeAsync(async () =>
                    {
                    if (_disposed || _selectedFile == null)
                    {
                        return;
                    }

                    // Quick metadata check: Skip heavy stream reader if file hasn't changed
                    var fi = new FileInfo(_selectedFile.FullName);
                    // A deleted file counts as length 0, so it triggers a reread, which yields the
                    // error line from ReadLastLines.
                    if ((fi.Exists ? fi.Length : 0) == _lastFileLength && fi.LastWriteTimeUtc == _lastFileWriteTime)
                    {
                        return;
                    }

                    // Asked before the new lines render, so the view follows the tail only if the
                    // user had not scrolled up.
                    bool wasAtBottom = await IsScrolledToBottomAsync();

                    RefreshLogLines();

                    _shouldScrollToBottom = wasAtBottom;

                    StateHasChanged();
                    });
                }, null, 0, LiveUpdateIntervalMs);
            }
            else
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        private void RefreshLogLines()
        {
            if (_selectedFile == null)
            {
                return;
            }

            var fi = new FileInfo(_selectedFile.FullName);
            // Replaces the cached FileInfo so size and time shown for the selection are current.
            _selectedFile = fi;
            _lastFileLength = fi.Exists ? fi.Length : 0;
            _lastFileWriteTime = fi.LastWriteTimeUtc;

            _logLines = ReadLastLines(fi.FullName, MaxLogLinesToRead);
            UpdateFilteredLines();
        }

        private void UpdateFilteredLines()
        {
            // Whitespace-only search text counts as no filter.
            if (string.IsNullOrWhiteSpace(_searchText))
            {
                // Shares the list instance, so clearing one clears the other, as CloseViewer does.
                _filteredLines = _logLines;
            }
            else
            {
                _filteredLines = _logLines
                    .Where(line => line.Contains(_searchText, StringComparison.OrdinalIgnoreCase))
                    .ToList();
            }
        }

        private async Task ScrollToBottomAsync()
        {
            if (_jsModule == null)
            {
                return;
            }

            try
            {
                await _jsModule.InvokeVoidAsync("scrollToBottom", TerminalElementId);
            }
            catch (JSDisconnectedException)
            {
                // JS runtime is not available, ignore.
            }
        }

        private async ValueTask<bool> IsScrolledToBottomAsync()
        {
            if (_jsModule == null)
            {
                // Without the module, live updates report being at the bottom, which requests a
                // scroll that ScrollToBottomAsync then skips.
                return true;
            }

            try
            {
                return await _jsModule.InvokeAsync<bool>("isScrolledToBottom", TerminalElementId);
            }
            catch (JSDisconnectedException)
            {
                // JS runtime is not available; disposal will occur.
                return false;
            }
        }
    }
}
