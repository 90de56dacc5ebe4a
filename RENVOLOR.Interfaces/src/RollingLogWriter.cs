using System.Globalization;
using System.IO.Compression;
using System.Text;

namespace RENVOLOR.Interfaces;

/// <summary>
/// Day- and size-bounded append-only writer shared by every long-running host process. Each calendar
/// day the active file is either gzip-compressed (it is the previous day's log) or rolled because it
/// outgrew MaxFileBytes, so server*.log can never collect unboundedly.
/// The current day is always written uncompressed so it can be tailed at any time.
/// </summary>
/// <remarks>
/// Records the day of the last write and the byte count, so both rollovers fire on the next write
/// without a background timer. Logs written by other processes are rolled from outside by
/// <see cref="RotateExternalLogIfNeeded"/> instead.
/// </remarks>
public sealed class RollingLogWriter : IDisposable
{
    public RollingLogWriter(
        string logDirectory,
        string baseFileName = "server.log",
        long maxFileBytes = 10 * 1024 * 1024,
        int maxDays = 14,
        long maxTotalBytes = 200L * 1024 * 1024,
        Func<DateTimeOffset>? utcNow = null)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(logDirectory);
        ArgumentException.ThrowIfNullOrWhiteSpace(baseFileName);
        Directory.CreateDirectory(logDirectory);
        _logDirectory = Path.GetFullPath(logDirectory);
        // Archives use the name without its extension, so "server.log" rolls to
        // "server.<yyyy-MM-dd>.<n>.log.gz".
        _baseName = Path.GetFileNameWithoutExtension(baseFileName);
        _activeFilePath = Path.Combine(_logDirectory, baseFileName);
        // Limits are floored, not rejected: a maxFileBytes of 0 becomes 256, maxDays 0 becomes 1
        // and maxTotalBytes 0 becomes 1024.
        MaxFileBytes = Math.Max(256L, maxFileBytes);
        MaxDays = Math.Max(1, maxDays);
        MaxTotalBytes = Math.Max(1024L, maxTotalBytes);
        _utcNow = utcNow ?? (() => DateTimeOffset.UtcNow);
        // Days are Sydney calendar days, so rollover happens at Sydney midnight, not UTC midnight.
        _currentSydneyDay = GetSydneyDate(_utcNow());

        // A leftover from an earlier Sydney day is archived under that day before appending; an
        // empty leftover is reused.
        if (File.Exists(_activeFilePath))
        {
            FileInfo info = new(_activeFilePath);
            DateOnly existingDay = GetSydneyDate(new DateTimeOffset(info.LastWriteTimeUtc, TimeSpan.Zero));
            if (existingDay < _currentSydneyDay && info.Length > 0)
            {
                CompressFileToArchive(_activeFilePath, _logDirectory, _baseName, existingDay);
            }
        }

        // The count starts at the existing length, so a reopened file still rolls at MaxFileBytes.
        _writer = OpenAppendWriter(_activeFilePath, out _currentBytes);
    }

    public long MaxFileBytes { get; set; }
    public int MaxDays { get; set; }
    public long MaxTotalBytes { get; set; }
    public string ActiveFilePath => _activeFilePath;

    /// <summary>
    /// Rolls a log file written by a separate process that this writer does not own: it is
    /// compressed and its space reclaimed in place once it outgrows maxFileBytes or its last write
    /// is a previous Sydney day, and the archive set is then pruned by maxDays/maxTotalBytes.
    /// Returns whether a file rolled.
    /// </summary>
    public static bool RotateExternalLogIfNeeded(string logFilePath, long maxFileBytes, int maxDays, long maxTotalBytes, DateTimeOffset? utcNow = null)
    {
        if (!File.Exists(logFilePath)) { return false; }
        DateTimeOffset now = utcNow ?? DateTimeOffset.UtcNow;
        FileInfo info = new(logFilePath);
        if (info.Length == 0) { return false; }

        DateOnly today = GetSydneyDate(now);
        DateOnly lastWrittenDay = GetSydneyDate(new DateTimeOffset(info.LastWriteTimeUtc, TimeSpan.Zero));
        bool oversized = info.Length >= Math.Max(256L, maxFileBytes);
        // A file under the limit that was last written today is left alone.
        if (!oversized && lastWrittenDay >= today) { return false; }

        string logDirectory = Path.GetDirectoryName(logFilePath)!;
        string baseName = Path.GetFileNameWithoutExtension(logFilePath);
        // The archive is named after the day of the last write, which may be earlier than today.
        string archive = BuildArchivePath(logDirectory, baseName, lastWrittenDay);
        string temp = archive + ".tmp";
        try
        {
            // This handle shares with the writer's own handles.
            using (FileStream source = new(logFilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                // The .tmp suffix keeps an unfinished archive out of the *.log.gz pattern used by
                // pruning and searching.
                using (FileStream target = new(temp, FileMode.Create, FileAccess.Write, FileShare.None))
                using (GZipStream gzip = new(target, CompressionLevel.Optimal))
                {
                    source.CopyTo(gzip);
                }

                // Reclaim the space in place.
                source.SetLength(0);
                source.Flush();
            }

            File.Move(temp, archive, overwrite: true);
            EnforceRetention(logDirectory, maxDays, maxTotalBytes, now);
            return true;
        }
        catch (IOException)
        {
            // The file is busy; rotation is best-effort and resumes on the next check.
            if (File.Exists(temp)) { File.Delete(temp); }
            return false;
        }
    }

    /// <summary>
    /// Prunes the *.log.gz archives in place: anything untouched for more than maxDays is deleted,
    /// then the oldest remaining archives are deleted while the directory exceeds maxTotalBytes.
    /// The live *.log files are never deleted. Returns how many files were removed.
    /// </summary>
    public static int EnforceRetention(string logDirectory, int maxDays, long maxTotalBytes, DateTimeOffset? utcNow = null)
    {
        if (!Directory.Exists(logDirectory)) { return 0; }

        // With maxDays 14, an archive last written more than 14 days before now is stale.
        DateTime cutoff = (utcNow ?? DateTimeOffset.UtcNow).UtcDateTime.AddDays(-Math.Max(1, maxDays));
        int removed = 0;

        List<FileInfo> archives = Directory.GetFiles(logDirectory, "*.log.gz", SearchOption.TopDirectoryOnly)
            .Select((string path) => new FileInfo(path))
            .OrderBy((FileInfo f) => f.LastWriteTimeUtc)
            .ToList();

        // Iterates a copy because stale entries are removed from archives inside the loop.
        foreach (FileInfo stale in archives.Where((FileInfo f) => f.LastWriteTimeUtc < cutoff).ToList())
        {
            TryDeleteFile(stale.FullName);
            archives.Remove(stale);
            removed++;
        }

        // Live *.log files count toward the budget but are never deleted. With a 200 MiB budget
        // and 50 MiB of live logs, the oldest archives go until archives total at most 150 MiB.
        long totalBytes = Directory.GetFiles(logDirectory, "*.log", SearchOption.TopDirectoryOnly)
            .Sum((string p) => new FileInfo(p).Length) + archives.Sum((FileInfo f) => f.Length);
        long budget = Math.Max(1024L, maxTotalBytes);
        while (archives.Count > 0 && totalBytes > budget)
        {
            // archives is sorted by last write ascending, so index 0 is the oldest.
            FileInfo oldest = archives[0];
            archives.RemoveAt(0);
            totalBytes -= oldest.Length;
            TryDeleteFile(oldest.FullName);
            removed++;
        }

        return removed;
    }

    /// <summary>Lists every log file, live *.log files first, then archives, each newest first.</summary>
    public static IReadOnlyList<LogFileEntry> ListLogFiles(string logDirectory)
    {
        if (!Directory.Exists(logDirectory)) { return Array.Empty<LogFileEntry>(); }

        return Directory.EnumerateFiles(logDirectory, "*", SearchOption.TopDirectoryOnly)
            .Where((string p) => p.EndsWith(".log", StringComparison.OrdinalIgnoreCase) || p.EndsWith(".log.gz", StringComparison.OrdinalIgnoreCase))
            .Select((string p) => new FileInfo(p))
            .OrderBy((FileInfo f) => f.Name.EndsWith(".log", StringComparison.OrdinalIgnoreCase) ? 0 : 1)
            .ThenByDescending((FileInfo f) => f.LastWriteTimeUtc)
            .Select((FileInfo f) => new LogFileEntry(f.Name, f.Length, ControlOperations.FormatSydneyTime(new DateTimeOffset(f.LastWriteTimeUtc, TimeSpan.Zero)), f.Name.EndsWith(".gz", StringComparison.OrdinalIgnoreCase)))
            .ToArray();
    }

    /// <summary>
    /// Greps log files: one named file, or all archives plus the live logs in chronological order
    /// (the file name only appears on the combined view). Only the last matching maxLines lines are
    /// kept, and gzip archives stream through the decompressor so memory stays bounded. A file that
    /// is busy mid-rotation or not valid gzip is silently skipped.
    /// </summary>
    public static IReadOnlyList<string> SearchLines(string logDirectory, string? fileName, string? query, int maxLines = 200)
    {
        if (!Directory.Exists(logDirectory)) { return Array.Empty<string>(); }
        // maxLines 0 becomes 1 and 5000 becomes 2000.
        maxLines = Math.Clamp(maxLines, 1, 2000);

        IEnumerable<string> candidates;
        // A blank name or "all" selects the combined view across every file.
        if (!string.IsNullOrWhiteSpace(fileName) && !string.Equals(fileName, "all", StringComparison.OrdinalIgnoreCase))
        {
            // single base name only; '..' defeats directory traversal on both platforms
            if (fileName.Contains('/') || fileName.Contains('\\') || fileName.Contains("..", StringComparison.Ordinal)) { return Array.Empty<string>(); }
            string path = Path.Combine(logDirectory, fileName);
            if (!File.Exists(path)) { return Array.Empty<string>(); }
            candidates = [path];
        }
        else
        {
            // archives by last write, oldest first, then the live logs
            IEnumerable<string> archives = Directory.GetFiles(logDirectory, "*.log.gz", SearchOption.TopDirectoryOnly)
                .OrderBy((string f) => new FileInfo(f).LastWriteTimeUtc);
            IEnumerable<string> live = Directory.GetFiles(logDirectory, "*.log", SearchOption.TopDirectoryOnly)
                .OrderBy((string f) => f, StringComparer.OrdinalIgnoreCase);
            candidates = archives.Concat(live);
        }

        // Once full, each new match drops the oldest, so only the last maxLines matches across all
        // files remain.
        Queue<string> ring = new(maxLines);
        bool filtering = !string.IsNullOrWhiteSpace(query);
        foreach (string candidate in candidates)
        {
            try
            {
                using FileStream source = new(candidate, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                using Stream raw = candidate.EndsWith(".gz", StringComparison.OrdinalIgnoreCase)
                    ? new GZipStream(source, CompressionMode.Decompress)
                    : source;
                using StreamReader reader = new(raw);
                string label = Path.GetFileName(candidate);
                while (reader.ReadLine() is { } line)
                {
                    if (filtering && !line.Contains(query!, StringComparison.OrdinalIgnoreCase)) { continue; }
                    if (ring.Count == maxLines) { ring.Dequeue(); }
                    ring.Enqueue(string.IsNullOrWhiteSpace(fileName) || string.Equals(fileName, "all", StringComparison.OrdinalIgnoreCase) ? $"[{label}] {line}" : line);
                }
            }
            catch (IOException)
            {
                // mid-rotation lock or a half-written archive; the next search catches it
            }
            catch (InvalidDataException)
            {
                // not actually gzip; skip rather than throw
            }
        }

        return ring.ToArray();
    }

    public void WriteLine(string line)
    {
        lock (_sync)
        {
            // Writes after Dispose are silently dropped.
            if (_disposed) { return; }
            DateTimeOffset nowUtc = _utcNow();
            DateOnly today = GetSydneyDate(nowUtc);
            // date change rolls the file; compressing it is deferred to when the
            // NEXT day's first write lands, so it's always a clean closed file.
            if (_currentBytes > 0 && (today > _currentSydneyDay || _currentBytes >= MaxFileBytes))
            {
                // A day change archives under the day that just ended; a size roll within one day
                // archives under today, and BuildArchivePath's counter separates repeats.
                DateOnly closingDay = today > _currentSydneyDay ? _currentSydneyDay : today;
                RollInternal(closingDay, nowUtc);
                _currentSydneyDay = today;
            }
            else if (today > _currentSydneyDay)
            {
                _currentSydneyDay = today;
            }

            _writer.WriteLine(line);
            // Counted as UTF-8 bytes plus the platform newline, matching the BOM-less encoder:
            // "abc" adds 4 on Linux and 5 on Windows.
            _currentBytes += Encoding.UTF8.GetByteCount(line) + Environment.NewLine.Length;
        }
    }

    /// <summary>
    /// Reads the first ten characters of the Sydney timestamp as yyyy-MM-dd; ParseExact throws if
    /// the stamp does not start that way.
    /// </summary>
    private static DateOnly GetSydneyDate(DateTimeOffset utc)
    {
        string stamp = ControlOperations.FormatSydneyTime(utc);
        return DateOnly.ParseExact(stamp.Substring(0, 10), "yyyy-MM-dd", CultureInfo.InvariantCulture);
    }

    private static StreamWriter OpenAppendWriter(string path, out long existingBytes)
    {
        // ReadWrite sharing lets searches and external rotation open the file while it is being
        // written.
        FileStream stream = new(path, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite);
        stream.Seek(0, SeekOrigin.End);
        existingBytes = stream.Length;
        // No BOM, so reopening to append never inserts one mid-file; AutoFlush makes every line
        // visible to a tail at once.
        return new StreamWriter(stream, new UTF8Encoding(encoderShouldEmitUTF8Identifier: false)) { AutoFlush = true };
    }

    private static string BuildArchivePath(string logDirectory, string baseName, DateOnly day)
    {
        string stamp = day.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        // the counter keeps several rolls of the same day apart
        for (int duplicate = 1; ; duplicate++)
        {
            string candidate = Path.Combine(logDirectory, $"{baseName}.{stamp}.{duplicate}.log.gz");
            if (!File.Exists(candidate)) { return candidate; }
        }
    }

    private static void CompressFileToArchive(string activePath, string logDirectory, string baseName, DateOnly day)
    {
        string archive = BuildArchivePath(logDirectory, baseName, day);
        string temp = archive + ".tmp";
        using (FileStream source = new(activePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        using (FileStream target = new(temp, FileMode.Create, FileAccess.Write, FileShare.None))
        using (GZipStream gzip = new(target, CompressionLevel.Optimal))
        {
            source.CopyTo(gzip);
        }

        File.Move(temp, archive, overwrite: true);
        // The active file is deleted only after its archive is in place.
        try { File.Delete(activePath); }
        catch (IOException)
        {
            // A reader without delete sharing keeps the file alive; empty it in place instead.
            using FileStream stale = new(activePath, FileMode.Open, FileAccess.Write, FileShare.ReadWrite);
            stale.SetLength(0);
        }
    }

    private static void TryDeleteFile(string path)
    {
        try { File.Delete(path); }
        catch (IOException) { /* locked; the next pruning pass picks it up */ }
    }

    private void RollInternal(DateOnly archiveDay, DateTimeOffset now)
    {
        // The writer is closed first so the file is complete before it is compressed.
        _writer.Dispose();
        try
        {
            CompressFileToArchive(_activeFilePath, _logDirectory, _baseName, archiveDay);
            EnforceRetention(_logDirectory, MaxDays, MaxTotalBytes, now);
        }
        finally
        {
            // The active file was deleted or emptied, so this reopens it empty and resets _currentBytes to 0.
            _writer = OpenAppendWriter(_activeFilePath, out _currentBytes);
        }
    }

    public void Dispose()
    {
        lock (_sync)
        {
            if (_disposed) { return; }
            _disposed = true;
            _writer.Dispose();
        }
    }

    private readonly string _logDirectory;
    private readonly string _baseName;
    private readonly string _activeFilePath;
    private readonly Func<DateTimeOffset> _utcNow;
    private readonly object _sync = new();
    private DateOnly _currentSydneyDay;
    private StreamWriter _writer;
    private long _currentBytes;
    private bool _disposed;
}
