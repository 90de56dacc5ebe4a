using RENVOLOR.Launcher;

namespace RENVOLOR;

/// <summary>
/// Renders the launcher's own startup bar.
///
/// Interactive output redraws one line in place; redirected output emits a checkpoint per
/// 10% bucket, because an ANSI redraw would otherwise pile up into the very log lines this
/// is meant to make readable. <see cref="Snapshot"/> exposes the same state to callers,
/// so the bar and any probe cannot disagree about what is left.
/// </summary>
/// <remarks>
/// Everything runs under the reporter's gate. <see cref="Timer"/> owns its thread, so a
/// tick can overlap a caller-driven update; an unlocked pair of those could report either
/// value regardless of which one wrote last.
/// </remarks>
internal sealed class LaunchProgressReporter : IDisposable
{
    private readonly object _gate = new();
    private readonly TextWriter _output;
    private readonly bool _interactive;
    private readonly Func<DateTime> _now;
    private readonly Action<string>? _record;
    private readonly Func<int> _width;
    private readonly Timer? _timer;

    private LaunchPhase _phase;
    private ServerMarker _marker;
    private string _text = "Preparing";
    private DateTime _segmentStart;
    private DateTime _begin;
    private bool _firstStart;
    private bool _expectedFirstStart;
    private int _percent;
    private int _lastBucket = -1;
    private string? _lastPhaseKey;
    private bool _drawn;
    private bool _finished;

    /// <param name="output">Destination for progress lines.</param>
    /// <param name="interactive">Redraw one line in place rather than emitting checkpoints.</param>
    /// <param name="now">Clock; injectable for deterministic tests.</param>
    /// <param name="record">
    /// Called with each checkpoint line, under the gate. Keeping this distinct from
    /// <paramref name="output"/> lets the caller log the checkpoints without the redraw
    /// frames that share the same stream.
    /// </param>
    /// <param name="width">Visible console width. Injectable so the redraw path can be
    /// exercised without a terminal.</param>
    /// <param name="timer">
    /// Whether to start the once-a-second heartbeat. Disabled by tests that only want to drive
    /// renders by hand: a real timer would fire into the recording callback after the assertions
    /// have run and make the assertions lie.
    /// </param>
    public LaunchProgressReporter(TextWriter output, bool interactive, Func<DateTime>? now = null,
        Action<string>? record = null, Func<int>? width = null, bool timer = true)
    {
        _output = output;
        _interactive = interactive;
        _now = now ?? (() => DateTime.UtcNow);
        _record = record;
        _width = width ?? ConsoleWidth;
        // Seeds both clocks here so a timer tick that lands before Begin still has an elapsed time
        // to measure from.
        _begin = _segmentStart = _now();

        if (timer)
            _timer = new Timer(static r => ((LaunchProgressReporter?)r)?.Tick(), this,
                TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));
    }

    /// <summary>Current percentage.</summary>
    public int Percent { get { lock (_gate) return _percent; } }

    /// <summary>
    /// Starts the first phase. <paramref name="firstStart"/> is only an expectation; a
    /// server marker seen later can still switch the pacing to a first start.
    /// </summary>
    public void Begin(bool firstStart)
    {
        lock (_gate)
        {
            _firstStart = _expectedFirstStart = firstStart;
            _begin = _segmentStart = _now();
            Render();
        }
    }

    /// <summary>Advances to <paramref name="phase"/>. Lower phases are ignored: progress never runs backwards.</summary>
    public void SetPhase(LaunchPhase phase, string text)
    {
        lock (_gate)
        {
            // Once finished, a late phase change must not revive the bar.
            if (phase < _phase || _finished)
                return;

            _phase = phase;
            _text = text;
            // Markers only count within the phase they were seen in, so each new phase starts from
            // none.
            _marker = ServerMarker.None;
            _segmentStart = _now();
            Render();
        }
    }

    /// <summary>
    /// Watches server output for cold versus warm signals. A line that is not one of the
    /// known markers is a no-op, and a marker never moves a boot backwards, so this is
    /// safe to call on every line the server writes.
    /// </summary>
    public void ObserveServerLine(string? line)
    {
        // Parsing runs outside the gate, so the common case of an ordinary line never contends
        // with the timer.
        ServerMarker marker = LaunchProgress.MarkerFromLine(line) ?? ServerMarker.None;
        if (marker == ServerMarker.None)
            return;

        lock (_gate)
        {
            // Markers only advance the StartingServer phase, and only upward; a repeated or lower
            // marker changes nothing.
            if (_phase != LaunchPhase.StartingServer || marker <= _marker || _finished)
                return;

            _marker = marker;
            _segmentStart = _now();
            // Only the pacing switches; _expectedFirstStart stays as given, so the label's "about
            // 5 min" hint does not appear midway.
            if (marker == ServerMarker.DatabaseInit)
                _firstStart = true;

            Render();
        }
    }

    /// <summary>
    /// Atomic read of percent, phase and label together, so a reader can never see
    /// a percentage that belongs to a later phase than the label beside it.
    /// </summary>
    public (int Percent, LaunchPhase Phase, string Text) Snapshot()
    {
        lock (_gate)
            return (_percent, _phase, _text);
    }

    /// <summary>Redraws the interpolated segment and its elapsed timer.</summary>
    public void Tick()
    {
        lock (_gate)
        {
            if (!_finished) Render();
        }
    }

    /// <summary>
    /// Prints a line without corrupting the bar: interactive sessions clear the redraw line
    /// first and repaint it, while redirected sessions just get the line.
    /// </summary>
    public void Note(string line)
    {
        lock (_gate)
        {
            ClearBar();
            _output.WriteLine(line);
            _output.Flush();
            // _lastBucket stays at -1 until the first Emit, so nothing is repainted before a bar
            // has ever been shown.
            if (_interactive && !_finished && _lastBucket >= 0)
                Draw();
        }
    }

    /// <summary>Marks the launch complete and ends rendering.</summary>
    public void Complete(string text)
    {
        lock (_gate)
        {
            if (_finished)
                return;

            _phase = LaunchPhase.Ready;
            _text = text;
            _percent = 100;
            // Force writes the final line even when neither the bucket nor the phase moved since
            // the last checkpoint.
            Emit(force: true);
            Finish();
        }
    }

    /// <summary>Ends rendering without marking it complete, so a failure leaves no stuck "100%" bar behind.</summary>
    public void Abort()
    {
        lock (_gate)
            Finish();
    }

    public void Dispose()
    {
        // Disposing the timer does not stop a tick already running; that tick takes the gate after
        // Abort and sees _finished.
        _timer?.Dispose();
        Abort();
    }

    private static int ConsoleWidth()
    {
        try
        {
            int width = Console.WindowWidth;
            // Narrow or unreadable consoles fall back to 100 columns.
            return width >= 40 ? width : 100;
        }
        catch (IOException) { return 100; }
    }

    private void Finish()
    {
        // Complete followed by Dispose reaches this twice; the second call must not write another
        // newline.
        if (_finished) return;
        _finished = true;
        if (_interactive && _drawn)
        {
            _output.WriteLine();
            _output.Flush();
        }

        _drawn = false;
    }

    private void Render()
    {
        double elapsedSeconds = (_now() - _segmentStart).TotalSeconds;
        // Each new phase or marker restarts _segmentStart, so the interpolated value can fall; Max
        // keeps the shown percent from going backwards.
        _percent = Math.Max(_percent, LaunchProgress.Percent(_phase, _marker, _firstStart, elapsedSeconds));
        Emit(force: false);
    }

    /// <summary>
    /// The visible label. Not part of <see cref="Snapshot"/>, so the clock never
    /// changes what a snapshot reader sees.
    /// </summary>
    private string Text()
    {
        if (_phase != LaunchPhase.StartingServer)
            return _text;

        TimeSpan elapsed = _now() - _begin;
        // Minutes truncate and seconds pad to two digits, e.g. 125 seconds shows "2:05".
        string clock = $"{(int)elapsed.TotalMinutes}:{elapsed.Seconds:00}";
        return _expectedFirstStart
            ? _text + " (first start, about 5 min; " + clock + " so far)"
            : _text + " (" + clock + " so far)";
    }

    /// <param name="force">Emit even when neither the bucket nor the phase moved.</param>
    private void Emit(bool force)
    {
        // Checkpoint bucket, e.g. 57% gives 5, so a redirected log gets at most one line per
        // tenth.
        int bucket = _percent / 10;
        string phaseKey = _phase.ToString();
        string text = Text();

        if (_interactive)
        {
            // Draw compares against the previous bucket and phase, so these must update only after
            // it runs.
            Draw();
            _lastBucket = bucket;
            _lastPhaseKey = phaseKey;
        }
        else if (force || bucket > _lastBucket || phaseKey != _lastPhaseKey)
        {
            string line = LaunchProgress.FormatBar(_percent, text, barWidth: 20);
            _output.WriteLine(line);
            _output.Flush();
            _lastBucket = bucket;
            _lastPhaseKey = phaseKey;
            _record?.Invoke(line);
        }
    }

    private void Draw()
    {
        string line = LaunchProgress.FormatBar(_percent, Text(), barWidth: 20);
        // Stays one column short of the reported width, never under 30.
        int width = Math.Max(30, _width() - 1);
        if (line.Length > width)
            line = line[..width];

        // Padding overwrites any tail left by a longer previous frame.
        _output.Write("\r" + line.PadRight(width));
        _output.Flush();
        _drawn = true;

        // Only phase changes and new buckets reach the record callback, not every redraw frame.
        if (phaseKeyChanged(_phase.ToString()))
            _record?.Invoke(line.TrimEnd());
        else if (_percent / 10 > _lastBucket)
            _record?.Invoke(line.TrimEnd());

        bool phaseKeyChanged(string key) => key != _lastPhaseKey;
    }

    private void ClearBar()
    {
        if (!_interactive || !_drawn) return;
        int width = Math.Max(30, _width() - 1);
        // The trailing carriage return leaves the cursor at column 0 for the line that follows.
        _output.Write("\r" + new string(' ', width) + "\r");
        _drawn = false;
    }
}
