using System.Diagnostics;

namespace RENVOLOR.Interfaces;

/// <summary>
/// Host-wide primitives for the runtime state file. Independent OS processes may read and rewrite it
/// at the same moment; the state file only works as a shared, crash-surviving registry if every
/// one of them uses the same lock file (the .lock sibling, so the state stays editable in a text
/// editor) and creates its temp file under a name it cannot share.
/// </summary>
public static class SharedStateFile
{
    /// <summary>Advisory-lock file guarding the state file.</summary>
    public static string LockFileOf(string stateFile) => $"{stateFile}.lock";

    /// <summary>
    /// Takes the cross-process lock with exclusive file access, retrying contention until wait
    /// elapses, then returning null, so callers proceed without the lock rather than stalling on a
    /// stuck lock file. The lock dies with its handle, so a process that crashes while holding it
    /// leaves no orphan.
    /// </summary>
    public static IDisposable? Lock(string stateFile, TimeSpan? wait = null)
    {
        string lockFile = LockFileOf(stateFile);
        Stopwatch clock = Stopwatch.StartNew();
        TimeSpan patience = wait ?? LockWait;
        while (true)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(lockFile))!);
                // FileShare.None is the lock: another process opening the same file fails with
                // IOException until this handle is disposed.
                return new FileStream(lockFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException) when (clock.Elapsed < patience)
            {
                Thread.Sleep(20);
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                // Reached on contention once patience has elapsed, or at once on an access error,
                // which is never retried.
                return null; // lenient decisions proceed without the lock
            }
        }
    }

    /// <summary>
    /// Publishes a state file by writing a sibling temp name unique to this process and then moving it
    /// into place, retrying the move briefly so an unlocked reader can never observe a partial file.
    /// </summary>
    public static void Replace(string stateFile, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(stateFile))!);
        // Process id plus a GUID keeps concurrent writers, even within one process, off each
        // other's temp file.
        string tmpFile = $"{stateFile}.{Environment.ProcessId}.{Guid.NewGuid():N}.tmp";
        try
        {
            File.WriteAllText(tmpFile, text);
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    File.Move(tmpFile, stateFile, overwrite: true);
                    return;
                }
                catch (Exception ex) when (attempt < 11 && ex is IOException or UnauthorizedAccessException)
                {
                    // Attempts 0 to 10 back off 10, 20 … 110 ms, about 660 ms in all; a failure on
                    // the twelfth attempt propagates.
                    Thread.Sleep(10 * (attempt + 1));
                }
            }
        }
        finally
        {
            // After a successful move the temp file is gone; this only clears one left by a failed
            // write or move.
            try { File.Delete(tmpFile); }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException) { }
        }
    }

    /// <summary>How long <see cref="Lock"/> waits for the cross-process lock by default before giving up.</summary>
    public static readonly TimeSpan LockWait = TimeSpan.FromSeconds(5);
}
