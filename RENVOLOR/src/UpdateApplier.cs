using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using RENVOLOR.Integrity;
using RENVOLOR.Interfaces;

/// <summary>
/// The updater for RENVOLOR: waits for the running RENVOLOR to stop, replaces files, starts the new
/// version, and after that either keeps it (writing the result where the control page can find it) or sends the files back and starts the old version again. The replaced
/// files are only moved aside until the new version has started, so going back needs no second copy (and no space for one).
/// </summary>
internal static class UpdateApplier
{
    /// <summary>How long the new version is given to start after the switch.</summary>
    private static readonly TimeSpan StartTimeout = TimeSpan.FromMinutes(5);

    /// <summary>The journal of one installation in progress, in the update's folder.</summary>
    private const string JournalFileName = "journal.jsonl";

    /// <summary>
    /// Backup is null when the target did not exist before the install, so undoing means deleting
    /// the target rather than moving a file back.
    /// </summary>
    private sealed record JournalEntry(string Target, string? Backup);

    /// <summary>Runs the updater: waits, installs, starts RENVOLOR, either keeps or undoes the update. 0 = updated, 1 = installing failed and RENVOLOR runs the old version, 2 = the new version wouldn't start and the old one runs again.</summary>
    public static async Task<int> RunAsync(string planFile, int waitForProcess)
    {
        var planJson = await File.ReadAllTextAsync(planFile).ConfigureAwait(false);
        var plan = JsonSerializer.Deserialize<UpdatePlan>(planJson)
                   ?? throw new InvalidDataException("The update plan can't be read.");

        var saveDir = Path.Combine(plan.Root, "save");
        var log = Path.Combine(saveDir, "logs", "update.log");
        Directory.CreateDirectory(Path.GetDirectoryName(log)!);
        void Log(string text) => File.AppendAllText(log, $"{ControlOperations.FormatSydneyTime(DateTimeOffset.UtcNow)} {text}{Environment.NewLine}");

        Log($"Update {plan.FromVersion} → {plan.ToVersion}: waiting for RENVOLOR to stop.");
        // Both waits give up after their timeouts rather than fail, so the install may start while
        // the old process still holds files; Retry covers that.
        await WaitForExitAsync(waitForProcess).ConfigureAwait(false);
        await WaitForPortsFreeAsync(plan.WebPort, plan.AdminPort).ConfigureAwait(false);

        List<(string Target, string? Backup)> moved;
        try
        {
            // ApplyFiles has already put back its own moves when it throws, so the catch below
            // only has to start the old version.
            moved = ApplyFiles(plan, UpdateTrust.Embedded, Log);
            Log($"Installed {plan.Copies.Count} files, took away {plan.Removes.Count}. Starting RENVOLOR {plan.ToVersion}.");
        }
        catch (Exception ex)
        {
            Log($"Installing failed ({ex.Message}): the old files are back.");
            StartRenvolor(plan.Root);
            WriteResult(saveDir, "failed", $"The update to {plan.ToVersion} couldn't be installed ({ex.Message}); RENVOLOR {plan.FromVersion} runs as before.");
            return 1;
        }

        StartRenvolor(plan.Root);
        if (await WaitForRenvolorAsync(plan.WebPort, plan.AdminPort).ConfigureAwait(false))
        {
            Log("RENVOLOR " + plan.ToVersion + " runs.");
            WriteResult(saveDir, "done", "Updated to RENVOLOR " + plan.ToVersion + ".");
            return 0;
        }

        // The new version didn't come up in time. Back to the old files, and to the pre-update save game if there is one.
        Log($"RENVOLOR {plan.ToVersion} didn't start within {StartTimeout.TotalMinutes} minutes: going back to {plan.FromVersion}.");
        // The new version is stopped before its files are moved back, because running files may be
        // locked and it would keep the ports.
        await StopRenvolorAsync(plan.WebPort, saveDir).ConfigureAwait(false);
        PutBack(moved);
        StartRenvolor(plan.Root);
        // The save game is restored only when the old version is up again, since the restore goes
        // through its control API.
        if (await WaitForRenvolorAsync(plan.WebPort, plan.AdminPort).ConfigureAwait(false) && plan.BackupZip is { Length: > 0 } zip)
        {
            var restored = await RestoreAsync(plan.WebPort, zip, saveDir).ConfigureAwait(false);
            Log(restored ? "The save game from before (" + zip + ") is back." : "The save game from before (" + zip + ") couldn't be restored by itself: restore it on the control page.");
        }

        // Written even when the old version didn't come up or the restore failed; the log holds
        // the details.
        WriteResult(saveDir, "rolled-back", $"RENVOLOR {plan.ToVersion} didn't start, so RENVOLOR {plan.FromVersion} and the save game from before the update are back. See save/logs/update.log.");
        return 2;
    }

    /// <summary>How long to wait when a file's old name is still held open just after a process has been stopped.</summary>
    internal static TimeSpan LockedFileRetryDelay { get; set; } = TimeSpan.FromSeconds(1);

    /// <summary>
    /// Whether RENVOLOR can be updated at all: checks every planned file and the signed manifest before anything is changed.
    /// </summary>
    internal static void Preflight(UpdatePlan plan, UpdateTrust trust)
    {
        foreach (var file in plan.Copies)
        {
            var target = RenvolorUpdater.SafePath(plan.Root, file.Path) ?? throw new UpdateRefusedException("Unsafe path " + file.Path + ".");
            if (UpdatePaths.GoesThroughLink(plan.Root, target))
                throw new UpdateRefusedException(file.Path + " goes through a link out of the RENVOLOR folder.");
            // Staging files are named by lowercase hash, so two paths with the same content share
            // one staged file.
            var source = Path.Combine(plan.StagingFolder, file.Sha256.ToLowerInvariant());
            // The size is compared before hashing so a wrong file is refused without reading it
            // all.
            if (!File.Exists(source) || new FileInfo(source).Length != file.Size || !string.Equals(HashOf(source), file.Sha256, StringComparison.OrdinalIgnoreCase))
                throw new UpdateRefusedException("The downloaded " + file.Path + " changed after it was checked; nothing was replaced.");
        }
        foreach (var relative in plan.Removes)
        {
            var target = RenvolorUpdater.SafePath(plan.Root, relative) ?? throw new UpdateRefusedException("Unsafe path " + relative + ".");
            if (UpdatePaths.GoesThroughLink(plan.Root, target))
                throw new UpdateRefusedException(relative + " goes through a link out of the RENVOLOR folder.");
        }

        // An unsigned plan is accepted only when the installed RENVOLOR has no signature file, so a
        // signed install can never be replaced by an unsigned one.
        if (plan.NewManifestSignature is null)
        {
            if (File.Exists(Path.Combine(plan.Root, "manifest.json.sig")))
                throw new UpdateRefusedException("An unsigned update can't be installed over a signed RENVOLOR.");
            return;
        }
        var manifest = File.ReadAllBytes(plan.NewManifest ?? throw new UpdateRefusedException("The signed plan has no manifest."));
        var problem = trust.CheckSignature(manifest, File.ReadAllBytes(plan.NewManifestSignature));
        if (problem is not null)
            throw new UpdateRefusedException("The update can't be installed: " + problem + ".");
        if (ParsedManifest.TryParse(manifest, out var what) is not { } signed)
            throw new UpdateRefusedException("The update can't be installed: " + what + ".");
        // Without this, a manifest validly signed for another release could be installed under
        // this plan's version.
        if (signed.Version != plan.ToVersion)
            throw new UpdateRefusedException("The plan's version is not the signed one.");
        // A manifest that lists one path twice makes ToDictionary throw ArgumentException instead
        // of UpdateRefusedException.
        var byPath = signed.Files.ToDictionary(f => f.Path, StringComparer.Ordinal);
        foreach (var file in plan.Copies)
        {
            if (!byPath.TryGetValue(file.Path, out var inManifest)
                || !string.Equals(inManifest.Sha256, file.Sha256, StringComparison.OrdinalIgnoreCase)
                || inManifest.Size != file.Size || inManifest.Exec != file.Exec)
                throw new UpdateRefusedException(file.Path + " is not in the signed manifest as planned.");
        }
        // Ordinal comparison, like the lookup above: a removal differing only in case from a kept
        // path passes this check.
        if (plan.Removes.Any(byPath.ContainsKey))
            throw new UpdateRefusedException("The plan takes away a file the signed release keeps.");
    }

    /// <summary>
    /// Puts the planned files in place. Each file that is replaced or taken away is moved into the update's backup folder and journalled first, so a failure part way through is undone by putting
    /// every moved file back. Replacing a locked file (Windows keeps an executable locked while it runs) is retried a few times.
    /// </summary>
    /// <returns>The files that were moved (target path, backup path or null).</returns>
    /// <exception cref="UpdateRefusedException">Whether the update can be installed at all fails (a file or the manifest isn't as planned): nothing has been changed when this is thrown.</exception>
    internal static List<(string Target, string? Backup)> ApplyFiles(UpdatePlan plan, UpdateTrust trust, Action<string> log)
    {
        // Runs before the journal is created, so a refusal leaves no journal and no moved file
        // behind.
        Preflight(plan, trust);
        // The journal goes in the backup folder's parent. RecoverInterrupted only looks one level
        // below save/updates and only accepts backups under save/updates, so BackupFolder must sit
        // inside such a subfolder for recovery to work.
        var journalPath = Path.Combine(Path.GetDirectoryName(plan.BackupFolder)!, JournalFileName);
        Directory.CreateDirectory(Path.GetDirectoryName(journalPath)!);
        var moved = new List<(string Target, string? Backup)>();
        // AutoFlush puts each entry on disk before the move it describes happens.
        using var journal = new StreamWriter(journalPath, append: false) { AutoFlush = true };

        void Replace(string relative, string target, string? source)
        {
            var backup = File.Exists(target) ? Path.Combine(plan.BackupFolder, relative) : null;
            // Journalled before the move: after a crash between the two, the entry names a backup
            // that doesn't exist yet, and PutBack leaves that target alone.
            journal.WriteLine(JsonSerializer.Serialize(new JournalEntry(target, backup)));
            if (backup is not null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(backup)!);
                Retry(() => File.Move(target, backup, overwrite: true));
            }
            // Recorded before the copy, so a failed or partial copy is undone too: the backup
            // comes back, or the new file is deleted.
            moved.Add((target, backup));
            if (source is not null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(target)!);
                // Copy, not move: the staged file may still be needed for another path with the
                // same hash.
                Retry(() => File.Copy(source, target, overwrite: true));
            }
        }

        try
        {
            foreach (var file in plan.Copies)
            {
                var target = RenvolorUpdater.SafePath(plan.Root, file.Path)!;
                Replace(file.Path, target, Path.Combine(plan.StagingFolder, file.Sha256.ToLowerInvariant()));
                SetExecutable(target, file.Exec);
                // The hash is taken from the installed file, so a copy that went wrong is caught
                // here and undone.
                if (!string.Equals(HashOf(target), file.Sha256, StringComparison.OrdinalIgnoreCase))
                    throw new InvalidDataException(file.Path + " doesn't match its hash after it was put in place.");
            }
            foreach (var relative in plan.Removes)
            {
                var target = RenvolorUpdater.SafePath(plan.Root, relative);
                // Removals of files that are already gone need no entry.
                if (target is not null && File.Exists(target)) Replace(relative, target, null);
            }
            // The signed control files. The checks above have passed already.
            if (plan.NewManifest is { } manifest && File.Exists(manifest))
                Replace("manifest.json", Path.Combine(plan.Root, "manifest.json"), manifest);
            if (plan.NewManifestSignature is { } signature)
                Replace("manifest.json.sig", Path.Combine(plan.Root, "manifest.json.sig"), signature);

            // Done: what was taken aside stays in the update's backup folder.
            journal.Dispose();
            // The backups stay after this, so RunAsync can still go back with the returned list if
            // the new version won't start.
            File.Delete(journalPath);
            return moved;
        }
        catch (Exception ex)
        {
            log("Installing failed (" + ex.Message + "): putting the old files back.");
            journal.Dispose();
            PutBack(moved);
            // Only deleted once PutBack has succeeded; if PutBack throws, the journal stays for
            // RecoverInterrupted.
            File.Delete(journalPath);
            throw;
        }
    }

    /// <summary>Undoes an installation that was interrupted (the updater or the machine was shut down half way through).</summary>
    /// <returns>True if a journal was found and undone.</returns>
    public static bool RecoverInterrupted(string root)
    {
        var updatesDir = Path.Combine(root, "save", "updates");
        if (!Directory.Exists(updatesDir)) return false;
        var recovered = false;
        // The trailing separator keeps a sibling such as /srv/renvolor-old from passing as under
        // /srv/renvolor.
        var rootFull = Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        var backupsFull = Path.GetFullPath(updatesDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        foreach (var journalPath in Directory.EnumerateDirectories(updatesDir).Select(d => Path.Combine(d, JournalFileName)).Where(File.Exists))
        {
            // Only files that are RENVOLOR's own and not under save/: a journal that points somewhere else doesn't get to command this machine.
            var moved = new List<(string Target, string? Backup)>();
            foreach (var line in File.ReadAllLines(journalPath))
            {
                try
                {
                    if (JsonSerializer.Deserialize<JournalEntry>(line) is not { } entry) continue;
                    // The save/ check ignores case so a differently cased Save folder is excluded
                    // as well.
                    if (Path.GetFullPath(entry.Target).StartsWith(rootFull, StringComparison.Ordinal)
                        && !Path.GetFullPath(entry.Target).StartsWith(Path.Combine(rootFull, "save") + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)
                        && (entry.Backup is null || Path.GetFullPath(entry.Backup).StartsWith(backupsFull, StringComparison.Ordinal)))
                        moved.Add((entry.Target, entry.Backup));
                }
                catch (JsonException) { /* a partially written last line is the crash's own fault */ }
            }
            try
            {
                PutBack(moved);
                File.Delete(journalPath);
                var log = Path.Combine(root, "save", "logs", "update.log");
                Directory.CreateDirectory(Path.GetDirectoryName(log)!);
                File.AppendAllText(log, $"{ControlOperations.FormatSydneyTime(DateTimeOffset.UtcNow)} An update stopped half-way: {moved.Count} file(s) put back.{Environment.NewLine}");
                WriteResult(Path.Combine(root, "save"), "rolled-back", "An update stopped half-way and was undone: RENVOLOR runs the version from before it. See save/logs/update.log.");
                recovered = true;
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                // The files are still locked: the next start undoes it.
            }
        }
        return recovered;
    }

    /// <summary>Runs an IO operation, retrying a few times when the file is still locked by the process that is being replaced.</summary>
    private static void Retry(Action action)
    {
        // Five attempts with four sleeps between them: with the default 1 s delay, about 4 s of
        // waiting before the fifth failure is thrown.
        for (var attempt = 1; ; attempt++)
        {
            try { action(); return; }
            catch (Exception ex) when ((ex is IOException or UnauthorizedAccessException) && attempt < 5)
            {
                Thread.Sleep(LockedFileRetryDelay);
            }
        }
    }

    /// <summary>Sets or clears the execute permission of an installed file.</summary>
    private static void SetExecutable(string target, bool executable)
    {
        // Windows has no execute bit; the file's extension decides instead.
        if (OperatingSystem.IsWindows()) return;
        var mode = File.GetUnixFileMode(target);
        var exec = UnixFileMode.UserExecute | UnixFileMode.GroupExecute | UnixFileMode.OtherExecute;
        // Only the execute bits change, e.g. 0644 becomes 0755, and clearing turns 0755 back into
        // 0644.
        File.SetUnixFileMode(target, executable ? mode | exec : mode & ~exec);
    }

    /// <summary>The sha256 of the file at the path.</summary>
    private static string HashOf(string path)
    {
        using var file = File.OpenRead(path);
        // 64 lowercase hex digits; all comparisons of it ignore case anyway.
        return Convert.ToHexString(SHA256.HashData(file)).ToLowerInvariant();
    }

    /// <summary>Puts the moved files back: the backup (if any) over the target, or a newly added file away again.</summary>
    private static void PutBack(List<(string Target, string? Backup)> moved)
    {
        // Reverse order undoes the most recent change first.
        foreach (var (target, backup) in moved.AsEnumerable().Reverse())
        {
            // A missing backup means the move never happened or was already undone, so the target
            // is left as it is.
            if (backup is not null && File.Exists(backup)) Retry(() => File.Move(backup, target, overwrite: true));
            else if (backup is null && File.Exists(target)) Retry(() => File.Delete(target));
        }
    }

    /// <summary>Starts RENVOLOR again the way its own start did (the launcher's hidden start on Windows).</summary>
    private static void StartRenvolor(string root)
    {
        var starter = OperatingSystem.IsWindows()
            ? new ProcessStartInfo("wscript.exe") { ArgumentList = { Path.Combine(root, "launcher", "start-hidden.vbs") } }
            : new ProcessStartInfo(Path.Combine(root, "start-renvolor.sh"));
        starter.WorkingDirectory = root;
        starter.UseShellExecute = false;
        starter.CreateNoWindow = true;
        // Doesn't wait for RENVOLOR; readiness is checked over HTTP afterwards.
        Process.Start(starter);
    }

    /// <summary>Waits until the process stops (or until a few minutes pass).</summary>
    private static async Task WaitForExitAsync(int processId)
    {
        try
        {
            using var process = Process.GetProcessById(processId);
            using var timeout = new CancellationTokenSource(TimeSpan.FromMinutes(3));
            // After three minutes this gives up and the update goes ahead; the port wait follows.
            await process.WaitForExitAsync(timeout.Token).ConfigureAwait(false);
        }
        catch (Exception ex) when (ex is ArgumentException or InvalidOperationException or OperationCanceledException)
        {
            // Already stopped.
        }
    }

    /// <summary>Waits until nothing listens on the given ports any more (or until two minutes pass).</summary>
    private static async Task WaitForPortsFreeAsync(params int[] ports)
    {
        var until = DateTime.UtcNow.AddMinutes(2);
        while (DateTime.UtcNow < until && ports.Any(IsListening)) await Task.Delay(1000).ConfigureAwait(false);
    }

    private static bool IsListening(int port)
    {
        try
        {
            using var client = new TcpClient();
            // A refused or timed-out connection counts as not listening; Wait's AggregateException
            // is caught below.
            return client.ConnectAsync(IPAddress.Loopback, port).Wait(300) && client.Connected;
        }
        catch (Exception) { return false; }
    }

    /// <summary>Waits until RENVOLOR runs: its game server answers on its status page and its control page is up.</summary>
    private static async Task<bool> WaitForRenvolorAsync(int webPort, int adminPort)
    {
        using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        var until = DateTime.UtcNow + StartTimeout;
        while (DateTime.UtcNow < until)
        {
            // The delay comes first to give the process time to start; within StartTimeout that is
            // at most 100 rounds.
            await Task.Delay(3000).ConfigureAwait(false);
            try
            {
                // The game server must answer 2xx; the control page may answer anything below 500,
                // such as a login status.
                var game = await http.GetAsync($"http://127.0.0.1:{webPort}/health").ConfigureAwait(false);
                var control = await http.GetAsync($"http://127.0.0.1:{adminPort}/").ConfigureAwait(false);
                // Any answer below 500 means the control page is up.
                if (game.IsSuccessStatusCode && (int)control.StatusCode < 500) return true;
            }
            catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException) { /* still starting */ }
        }
        return false;
    }

    /// <summary>Asks RENVOLOR to stop through its control API and waits until the web port is free.</summary>
    private static async Task StopRenvolorAsync(int webPort, string saveDir)
    {
        using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        UpdaterHostToken.Add(http, saveDir);
        // A non-success status is not checked; the port wait below decides, for up to two minutes.
        try { await http.PostAsync($"http://127.0.0.1:{webPort}/api/control/shutdown", null).ConfigureAwait(false); }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException) { /* not running any more is just as good */ }
        await WaitForPortsFreeAsync(webPort).ConfigureAwait(false);
    }

    /// <summary>Restores a save-game backup by talking to the old RENVOLOR's control API, then starts the game server again. True when everything returned.</summary>
    private static async Task<bool> RestoreAsync(int webPort, string zip, string saveDir)
    {
        // Ten minutes, as restoring a save-game zip can take long.
        using var http = new HttpClient { Timeout = TimeSpan.FromMinutes(10) };
        UpdaterHostToken.Add(http, saveDir);
        try
        {
            using var restore = await http.PostAsJsonAsync($"http://127.0.0.1:{webPort}/api/control/restore", new { zipPath = zip }).ConfigureAwait(false);
            // The game server is only started after a successful restore.
            if (!restore.IsSuccessStatusCode) return false;
            using var start = await http.PostAsync($"http://127.0.0.1:{webPort}/api/control/start", null).ConfigureAwait(false);
            return start.IsSuccessStatusCode;
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException) { return false; }
    }

    /// <summary>Writes the result for the control page to find, in the updates folder.</summary>
    private static void WriteResult(string saveDir, string state, string message)
    {
        var folder = Path.Combine(saveDir, "updates");
        Directory.CreateDirectory(folder);
        // Overwritten each time, so the file always holds only the latest result.
        File.WriteAllText(Path.Combine(folder, "last.json"), JsonSerializer.Serialize(new
        {
            state,
            message,
            finished = DateTimeOffset.UtcNow
        }));
    }
}
