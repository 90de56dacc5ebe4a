namespace RENVOLOR.GameLogic.PlugIns;

using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text.Json;
using RENVOLOR.Interfaces;

/// <summary>
/// Where the server keeps its own files, and where the files of an older version live,
/// from which it takes over.
/// </summary>
/// <remarks>
/// The save folder of the server used to be inside the folder of the program. The save
/// folder is now somewhere else, and the folders of the program only hold the old
/// files: the first start with the new folder copies each file of the old folders into
/// the new one and keeps the original where it was. A marker file records the move, so
/// the next starts do nothing.
/// </remarks>
public sealed class RenvolorSaveFolder
{
    /// <summary>The folder, inside the new one, where copies of the files of an older version go.</summary>
    public const string OldDirectoryName = "old";

    /// <summary>The file of the worlds.</summary>
    public const string WorldsFileName = "renvolor-worlds.json";

    /// <summary>The sub-folder of the save folder with the closed seasons.</summary>
    public const string ArchivesDirectoryName = "archives";

    /// <summary>The older layout: the files go in this folder under the program.</summary>
    private const string ProgramSaveName = "save";

    /// <summary>Windows doesn't mind about the casing of the folders, Linux and macOS do.</summary>
    private static readonly StringComparison PathComparison = OperatingSystem.IsWindows()
        ? StringComparison.OrdinalIgnoreCase
        : StringComparison.Ordinal;

    /// <summary>The default save folder, created on first use.</summary>
    private static readonly System.Lazy<RenvolorSaveFolder> DefaultFolder = new(CreateDefault);

    /// <summary>
    /// The folder where the files go: by default the folder of the host settings.
    /// </summary>
    public string Directory { get; }

    /// <summary>
    /// The folders older versions may have used, in the order where the first one
    /// wins. The save folder and the folders inside it are left out. By default these
    /// are the folder of the executable and the current folder.
    /// </summary>
    public IReadOnlyList<string> ProgramFolders { get; }

    /// <summary>
    /// The folder relative paths are resolved against.
    /// </summary>
    public string RelativeTo { get; }

    /// <summary>The default save folder: the one of the server standalone and the one of the tools that run it for themselves.</summary>
    [SuppressMessage(
        "Design",
        "RS0030:Do not use banned APIs",
        Justification = "Standalone local filesystem location, not game data access.")]
    public static RenvolorSaveFolder Default => DefaultFolder.Value;

    public RenvolorSaveFolder(
        string directory,
        System.Collections.Generic.IEnumerable<string> programFolders,
        string relativeTo)
    {
        this.Directory = Normalize(directory);
        this.RelativeTo = Normalize(relativeTo);
        // Program folders equal to or inside the save folder are dropped, so the folder never
        // takes files from itself. Distinct follows the same casing rule as the paths: "/app" and
        // "/APP" count once on Windows only.
        this.ProgramFolders = [.. programFolders.Select(Normalize).Where(p => !Same(p, this.Directory) && !IsUnder(p, this.Directory)).Distinct(PathComparison == StringComparison.OrdinalIgnoreCase ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal)];
    }

    /// <summary>
    /// The same path when it's already inside the folder, and otherwise the file of
    /// the same name inside it when the path points into an older folder, so that the
    /// paths of a save made with an older layout keep working. Any other path is
    /// returned as it is.
    /// </summary>
    public string MapPath(string path)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(path);
        var trimmedPath = path.Trim();
        var pathIsRooted = Path.IsPathRooted(trimmedPath);
        // Relative paths resolve against RelativeTo, not the current folder of the process. For
        // example, "x.json" with RelativeTo "/srv" gives "/srv/x.json".
        var target = Path.GetFullPath(trimmedPath, this.RelativeTo);
        // A path already under the save folder is returned unchanged, so mapping a mapped path
        // gives the same path back.
        if (IsUnder(target, this.Directory))
        {
            return target;
        }

        var fileName = Path.GetFileName(target);
        var directory = Path.GetDirectoryName(target) ?? string.Empty;

        // A file in the "save" folder of an older program folder is the file of the same
        // relative path in the new one.
        foreach (var program in this.ProgramFolders)
        {
            var programSave = Path.Combine(program, ProgramSaveName);
            if (IsUnder(target, programSave))
            {
                // For example, with program "/app", "/app/save/s9/renvolor-state.json" maps to
                // "<Directory>/s9/renvolor-state.json".
                return Path.Combine(this.Directory, Path.GetRelativePath(programSave, target));
            }

            // Only files directly in the program folder go further. Deeper paths are left to the
            // next program folder, or returned as they are.
            if (!Same(directory, program))
            {
                continue;
            }

            // A relative path, a state file or the worlds file in an older folder goes to the new
            // folder; any other absolute path isn't moved.
            if (!pathIsRooted || IsStateFileName(fileName) || string.Equals(fileName, WorldsFileName, PathComparison))
            {
                // Only the file name is kept: "/app/renvolor-state.json" becomes
                // "<Directory>/renvolor-state.json".
                return Path.Combine(this.Directory, fileName);
            }
        }

        return target;
    }

    private static RenvolorSaveFolder CreateDefault()
    {
        var baseDirectory = AppContext.BaseDirectory;
        // When the settings path has no folder part, the save folder falls back to "save" under
        // the executable folder.
        var directory = Path.GetDirectoryName(HostSettingsStore.ResolveDefaultPath(baseDirectory))
            ?? Path.Combine(baseDirectory, ProgramSaveName);
        var currentDirectory = System.IO.Directory.GetCurrentDirectory();
        // The executable folder is listed first. Its files reach the target first, and the same
        // file from the current folder is then only merged into it.
        return new RenvolorSaveFolder(directory, [baseDirectory, currentDirectory], currentDirectory);
    }

    /// <summary>Returns whether a file name is the state file or any name of the legacy ones.</summary>
    private static bool IsStateFileName(string fileName)
    {
        return string.Equals(fileName, "renvolor-state.json", StringComparison.OrdinalIgnoreCase)
            || RenvolorStateStore.IsLegacyFileName(fileName);
    }

    /// <summary>Takes off the "save" folder from a relative path, so that it's written again from the save folder.</summary>
    private static string StripProgramSave(string relative)
    {
        var prefix = ProgramSaveName + System.IO.Path.DirectorySeparatorChar;
        // Only a leading "save" plus separator is cut: "save/x.json" becomes "x.json", while
        // "s9/renvolor-state.json" stays as it is.
        return relative.StartsWith(prefix, PathComparison) ? relative[prefix.Length..] : relative;
    }

    private static string Normalize(string path)
    {
        // GetFullPath resolves ".." segments, and trimming the trailing separator makes "/app/"
        // and "/app" compare equal.
        return Path.TrimEndingDirectorySeparator(Path.GetFullPath(path));
    }

    private static bool Same(string a, string b)
    {
        return string.Equals(Normalize(a), Normalize(b), PathComparison);
    }

    private static bool IsUnder(string path, string directory)
    {
        // The separator is appended so that "/app/save2" isn't counted as inside "/app/save". A
        // folder isn't under itself.
        var prefix = Normalize(directory) + Path.DirectorySeparatorChar;
        return path.StartsWith(prefix, PathComparison);
    }

    /// <summary>
    /// Copies the files of the old program folders into the save folder, unless the
    /// marker of the season shows that this was already done.
    /// </summary>
    /// <param name="season">The season of the host settings.</param>
    /// <param name="nowUtc">When the move is recorded in the mark file.</param>
    /// <returns>What it did, in a fixed order, for the log of the first start.</returns>
    /// <remarks>
    /// The marker is only written when at least one file was taken and none failed, so
    /// a start that couldn't take every file tries again on the next start. Archives
    /// already in the save folder are kept; state files already there are merged.
    /// </remarks>
    public IReadOnlyList<string> MoveOldStateFiles(string season, DateTime nowUtc)
    {
        var log = new List<string>();
        var marker = this.MarkerPath(season);
        // An existing marker skips everything, even old files that appeared after it was written.
        if (File.Exists(marker))
        {
            return log;
        }

        var taken = new List<MovedFile>();
        var hadFailures = false;
        foreach (var program in this.ProgramFolders)
        {
            foreach (var old in this.FindOldFiles(program, season))
            {
                var (source, relative, isArchive) = old;
                // The target is the relative path without its "save" prefix. The old copy keeps
                // the full relative path under "old/<last name of the program folder>", e.g.
                // "old/app/save/x.json". Program folders with the same last name share that
                // folder, and MakeUniquePath keeps their copies apart.
                var target = Path.Combine(this.Directory, StripProgramSave(relative));
                var oldCopy = Path.Combine(this.Directory, OldDirectoryName, Path.GetFileName(program), relative);
                try
                {
                    if (isArchive)
                    {
                        CopyArchive(source, target, log);
                    }
                    else
                    {
                        TakeOne(source, target, oldCopy, log);
                    }

                    // An archive kept because of a name clash still counts as taken.
                    taken.Add(new MovedFile(source, target));
                }
                catch (Exception e) when (e is IOException or UnauthorizedAccessException)
                {
                    // A file that couldn't be read, parsed or copied is tried again on the
                    // next start: the marker isn't written then.
                    hadFailures = true;
                    log.Add($"Couldn't take {source} into {target} ({e.Message}); the next start tries again.");
                }
            }
        }

        // No file went in, or one of them couldn't be taken: the marker isn't written, so
        // the next start looks at the old folders again.
        if (taken.Count == 0 || hadFailures)
        {
            // On a retry, files that were already copied are found at their target and merged, and
            // their old copies get numbered names.
            return log;
        }

        WriteMarker(marker, nowUtc, taken);
        log.Add($"The copies in the server folder ({string.Join(", ", taken.Select(t => t.Source))}) are no longer used; they stay there for an older version. Marker: {marker}.");
        return log;
    }

    /// <summary>Where the marker that keeps a later start from copying the files again is written.</summary>
    public string MarkerPath(string season)
    {
        // The seasons "s9" and "arena" have a marker of their own; every other season
        // shares one.
        var fileName = season == "s9" || season == "arena"
            ? "server-moved-" + season + ".json"
            : "server-moved.json";
        // The marker lives in the "old" folder next to the copies. The season names are compared
        // case-sensitively, so "S9" uses the shared marker.
        return Path.Combine(this.Directory, OldDirectoryName, fileName);
    }

    /// <summary>
    /// The same path when no file is there, or otherwise the first free path of the
    /// name with ".1", ".2" and so on before the extension, and a name with a new
    /// <see cref="Guid"/> when all of those are taken.
    /// </summary>
    internal static string MakeUniquePath(string path)
    {
        if (!File.Exists(path))
        {
            return path;
        }

        var folder = Path.GetDirectoryName(path) ?? string.Empty;
        var name = Path.GetFileNameWithoutExtension(path);
        var extension = Path.GetExtension(path);
        // Numbered names are tried from 1 up to 9999: if "x.json" is taken, then "x.1.json", then
        // "x.2.json". A name without an extension gives "x.1".
        for (var i = 1; i < 10000; i++)
        {
            var candidate = Path.Combine(folder, $"{name}.{i}{extension}");
            if (!File.Exists(candidate))
            {
                return candidate;
            }
        }

        // The GUID name is used without checking whether it exists.
        return Path.Combine(folder, $"{name}.{Guid.NewGuid():N}{extension}");
    }

    private static void CopyToOld(string source, string oldCopy)
    {
        System.IO.Directory.CreateDirectory(Path.GetDirectoryName(oldCopy)!);
        // File.Copy doesn't overwrite. A file appearing after the check throws IOException, which
        // counts as a failure for this file.
        File.Copy(source, MakeUniquePath(oldCopy));
    }

    /// <summary>
    /// A closed season, copied as it is from one folder into the other under its own
    /// name. A season of the same name already in the save folder is left where it is,
    /// and the other one stays in the folder of the program for an older version.
    /// </summary>
    private static void CopyArchive(string source, string target, List<string> log)
    {
        // On a name clash the target is kept, and the source still counts as taken.
        if (File.Exists(target))
        {
            log.Add($"Kept {target}; {source} has the same name.");
            return;
        }

        System.IO.Directory.CreateDirectory(Path.GetDirectoryName(target)!);
        File.Copy(source, target);
        log.Add($"Copied {source} to {target}.");
    }

    /// <summary>
    /// Records the files one run copied, with the time in the UTC format and in the
    /// time zone of the server, so that whoever opens the file without the logs knows
    /// when it was done. The record is written first in a file of its own and then
    /// renamed, so a power cut can't leave a marker that isn't JSON.
    /// </summary>
    private static void WriteMarker(string marker, DateTime nowUtc, List<MovedFile> taken)
    {
        // nowUtc has to be UTC already: SpecifyKind only relabels the kind and doesn't convert the
        // ticks.
        var whenUtc = DateTime.SpecifyKind(nowUtc, DateTimeKind.Utc);
        var whenLocal = RenvolorStateStore.ToTimeZone(whenUtc, RenvolorStateStore.ResolveTimeZone(null));
        var record = new
        {
            When = whenUtc.ToString("O", CultureInfo.InvariantCulture),
            WhenInServerTimeZone = whenLocal.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
            Copies = taken.Select(t => new { From = t.Source, To = t.Target }).ToArray(),
        };

        System.IO.Directory.CreateDirectory(Path.GetDirectoryName(marker)!);
        var temporaryFile = marker + ".tmp";
        File.WriteAllText(temporaryFile, JsonSerializer.Serialize(record, new JsonSerializerOptions { WriteIndented = true }));
        // The rename replaces any existing marker. A ".tmp" file left by an earlier cut is
        // overwritten by WriteAllText.
        File.Move(temporaryFile, marker, overwrite: true);
    }

    /// <summary>
    /// The files of an old folder, in this order: the state files in the program folder,
    /// then the JSON files of its "save" folder and then its archives, in order of name.
    /// </summary>
    /// <param name="program">An old program folder.</param>
    /// <param name="season">The season chosen by the user: "s9", "arena" or "normal".</param>
    private IEnumerable<(string Source, string Relative, bool IsArchive)> FindOldFiles(string program, string season)
    {
        // The seasons "s9" and "arena" keep their state file in a folder of their own and
        // have no archives here.
        var secondary = season == "s9" || season == "arena";
        // For "s9", only "s9/renvolor-state.json" in the program folder is looked for. The
        // relative name keeps "s9/", so the target is "<Directory>/s9/renvolor-state.json".
        var stateNames = secondary ? [Path.Combine(season, "renvolor-state.json")] : new[] { "renvolor-state.json", WorldsFileName };
        foreach (var name in stateNames)
        {
            var path = Path.Combine(program, name);
            if (File.Exists(path))
            {
                yield return (path, name, false);
            }
        }

        var programSave = Path.Combine(program, ProgramSaveName);
        // When this program's "save" folder is the save folder itself, only the state files at the
        // top are taken.
        if (Same(programSave, this.Directory))
        {
            yield break;
        }

        // A folder that contains the save folder can't be taken: copying the files would
        // copy it into itself.
        if (IsUnder(this.Directory, programSave))
        {
            yield break;
        }

        var saveFolder = secondary ? Path.Combine(programSave, season) : programSave;
        if (!System.IO.Directory.Exists(saveFolder))
        {
            yield break;
        }

        // Only top-level .json files are taken, in ordinal name order, so the log and the marker
        // list come in the same order on every system.
        foreach (var file in System.IO.Directory.GetFiles(saveFolder, "*.json", SearchOption.TopDirectoryOnly).Order(StringComparer.Ordinal))
        {
            yield return (file, Path.GetRelativePath(program, file), false);
        }

        var archives = Path.Combine(programSave, ArchivesDirectoryName);
        if (secondary || !System.IO.Directory.Exists(archives))
        {
            yield break;
        }

        // Archives are taken whatever their extension.
        foreach (var file in System.IO.Directory.GetFiles(archives, "*", SearchOption.TopDirectoryOnly).Order(StringComparer.Ordinal))
        {
            yield return (file, Path.GetRelativePath(program, file), true);
        }
    }

    /// <summary>
    /// Takes a state file into the save folder: first copies it under the old folder,
    /// then copies it to the target when there's no file there. When there is one, the
    /// sections that only the old file has are added to the target; sections both have
    /// keep the target's content and are logged as identical or in conflict. Files that
    /// aren't state files to merge are only copied under the old folder.
    /// </summary>
    private void TakeOne(string source, string target, string oldCopy, List<string> log)
    {
        // The old copy is made before anything else, so it exists even when the merge then fails.
        CopyToOld(source, oldCopy);

        if (!File.Exists(target))
        {
            System.IO.Directory.CreateDirectory(Path.GetDirectoryName(target)!);
            File.Copy(source, target);
            log.Add($"Copied {source} to {target} (and to {oldCopy}).");
            return;
        }

        // Two files that can't be read stop here, with nothing merged.
        var storySections = RenvolorStateStore.TryReadSections(source, out var storyFailed);
        var targetSections = RenvolorStateStore.TryReadSections(target, out var targetFailed);
        // A read failure throws IOException, so the caller counts the file as failed and no marker
        // is written.
        if (storyFailed || targetFailed)
        {
            throw new IOException($"Could not parse state file while merging {source} into {target}.");
        }

        // When either side has no sections, the target stays as it is and only the old copy holds
        // the source.
        if (storySections is null || targetSections is null)
        {
            log.Add($"Kept {target}; {source} is not a state file to merge, so it was only copied to {oldCopy}.");
            return;
        }

        var sectionsToAdd = storySections
            .Where(s => !targetSections.ContainsKey(s.Key))
            .ToDictionary(s => s.Key, s => s.Value, StringComparer.Ordinal);
        foreach (var compared in storySections.Keys.Where(targetSections.ContainsKey).Order(StringComparer.Ordinal))
        {
            // Sections are compared as serialized JSON text, and are equal only when that text
            // matches exactly.
            var storyJson = JsonSerializer.Serialize(storySections[compared]);
            var targetJson = JsonSerializer.Serialize(targetSections[compared]);
            var same = string.Equals(storyJson, targetJson, StringComparison.Ordinal);
            log.Add(same
                ? $"Section '{compared}': kept {target} (identical to {source})."
                : $"Section '{compared}': kept the one of {target} (conflict with {source}; copy saved to {oldCopy}).");
        }

        // The sections only the old file has go into the target.
        if (sectionsToAdd.Count > 0)
        {
            // Only sections absent from the target are passed in, so no content of the target is
            // replaced.
            new RenvolorStateStore(target).AddMissingSections(sectionsToAdd, false);
            foreach (var added in sectionsToAdd.Keys.Order(StringComparer.Ordinal))
            {
                log.Add($"Section '{added}': taken from {source} into {target}.");
            }
        }

        log.Add($"Merged {source} into {target} (and copied it to {oldCopy}).");
    }

    private sealed record MovedFile(string Source, string Target);
}
