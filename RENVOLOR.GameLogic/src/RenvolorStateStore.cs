/*
 * Keeps one JSON document of named sections per resolved file path and shares a single store for
 * each path. Open maps a configured path to the season's state file and lazily builds the store;
 * building it loads the file, falls back to the ".bak" copy, imports legacy per-feature files as
 * sections and moves them into an "old" folder. All reads and writes go through one lock over an
 * in-memory map of cloned JSON elements. Every change rewrites the whole file through a temporary
 * file, a backup copy and a replace. Time zone helpers resolve a configured zone with fixed
 * fallbacks.
 */
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Serialization;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Interfaces;

namespace RENVOLOR.GameLogic;

/// <summary>
/// Owns the single versioned JSON document used by privacy-safe RENVOLOR state.
/// Legacy sidecar reads are retained so old deployments migrate automatically on first use.
/// </summary>
public sealed class RenvolorStateStore
{
    public const string StateFileName = "renvolor-state.json";
    public const string OldDirectoryName = "old";

    private static readonly JsonSerializerOptions DocumentJsonOptions = new() { WriteIndented = false };
    /// <summary>
    /// On Windows, paths differing only in letter case map to the same shared store; elsewhere they
    /// are distinct keys.
    /// </summary>
    private static readonly StringComparer PathComparer = OperatingSystem.IsWindows()
        ? StringComparer.OrdinalIgnoreCase
        : StringComparer.Ordinal;
    /// <summary>
    /// One Lazy per resolved path; ExecutionAndPublication makes concurrent Open calls for the same
    /// path build the store only once.
    /// </summary>
    private static readonly ConcurrentDictionary<string, Lazy<RenvolorStateStore>> Shared = new(PathComparer);
    /// <summary>
    /// Maps each legacy sidecar file name, case-insensitively, to the section it is imported into;
    /// ResolveStateFilePath also redirects these names to the state file.
    /// </summary>
    private static readonly IReadOnlyDictionary<string, string> LegacyFileToSection = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
    {
        ["account-safety.json"] = "accountSafety",
        ["offline-whispers.json"] = "offlineWhispers",
        ["community.json"] = "community",
        ["custom-ranks-state.json"] = "customRanks",
        ["event-alerts-state.json"] = "eventAlerts",
        ["gift-codes.json"] = "giftCodes",
        ["guilds.json"] = "guilds",
        ["renvolor-s6-events.json"] = "s6Events",
        ["renvolor-s9-events.json"] = "s9Events",
        ["missions.json"] = "missions",
        ["onboarding.json"] = "onboarding",
        ["resets.json"] = "resets",
        ["top-races.json"] = "topRaces",
        ["topup-milestones.json"] = "topUpMilestones",
        ["world-bosses.json"] = "worldBosses",
    };

    private readonly string _filePath;
    /// <summary>
    /// When set and the file isn't the unified state file, a root without "sections" loads into
    /// this one section, and saving writes that section's raw JSON instead of the versioned
    /// document.
    /// </summary>
    private readonly string _legacySectionKey;
    private readonly object _lock = new();
    /// <summary>
    /// Values are cloned elements so they outlive the JsonDocument they came from; every access
    /// happens under _lock.
    /// </summary>
    private readonly Dictionary<string, JsonElement> _sections = new(StringComparer.Ordinal);

    public RenvolorStateStore(string filePath, string? legacySectionKey = null)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(filePath);
        _filePath = Path.GetFullPath(filePath);
        _legacySectionKey = legacySectionKey;
        // The constructor does file I/O and may save, so it can throw, for example when the path
        // is a directory.
        LoadAndMigrate();
    }

    public string FilePath => _filePath;
    public string BackupFilePath => _filePath + ".bak";
    /// <summary>
    /// Exposes the store's lock so callers can group several reads and writes; Monitor locks are
    /// reentrant, so the store's own methods still work inside it.
    /// </summary>
    public object SyncRoot => _lock;

    public static string? ResolveStateFilePath(string? filePath) =>
        ResolveStateFilePath(filePath, RenvolorSaveFolder.Default, RenvolorSeasonInstance.Current);

    /// <summary>
    /// Maps any state-file configuration to the single logical state database for a season slot.
    /// </summary>
    public static string? ResolveStateFilePath(string? filePath, RenvolorSaveFolder saveFolder, string season)
    {
        ArgumentNullException.ThrowIfNull(saveFolder);
        // A blank configuration yields null, which Open passes through as "no store".
        if (string.IsNullOrWhiteSpace(filePath)) return null;
        var logical = saveFolder.MapPath(filePath);
        string fileName = Path.GetFileName(logical);
        // A legacy or state file name is replaced by the state file in the same directory. For
        // example "data/guilds.json" becomes "data/renvolor-state.json" before the season mapping
        // is applied.
        if (string.Equals(fileName, StateFileName, StringComparison.OrdinalIgnoreCase)
            || LegacyFileToSection.ContainsKey(fileName))
        {
            string? dir = Path.GetDirectoryName(logical);
            return RenvolorSeasonInstance.SaveFileFor(season, string.IsNullOrEmpty(dir) ? StateFileName : Path.Combine(dir, StateFileName));
        }
        // Other file names keep their name and only get the season mapping, so "data/custom.json"
        // is not redirected to the state file.
        return RenvolorSeasonInstance.SaveFileFor(season, logical);
    }

    public static bool IsLegacyFileName(string fileName) => LegacyFileToSection.ContainsKey(fileName);

    public static IReadOnlyDictionary<string, JsonElement>? TryReadSections(string path) =>
        TryReadSections(path, out _);

    /// <summary>
    /// Reads sections without creating or caching a store. A null result with parseOrReadError
    /// false means an empty file or a root lacking a "sections" object; a missing file throws an
    /// IOException subtype, so it sets the flag.
    /// </summary>
    public static IReadOnlyDictionary<string, JsonElement>? TryReadSections(string path, out bool parseOrReadError)
    {
        parseOrReadError = false;
        try
        {
            byte[] bytes = File.ReadAllBytes(path);
            if (bytes.Length == 0) return null;
            using JsonDocument doc = JsonDocument.Parse(bytes);
            if (doc.RootElement.ValueKind != JsonValueKind.Object
                || !doc.RootElement.TryGetProperty("sections", out JsonElement sections)
                || sections.ValueKind != JsonValueKind.Object)
            {
                return null;
            }
            // Values are cloned because the document is disposed when the method returns.
            return sections.EnumerateObject().ToDictionary(
                p => p.Name,
                p => p.Value.Clone(),
                StringComparer.Ordinal);
        }
        catch (Exception ex) when (ex is IOException or JsonException or UnauthorizedAccessException)
        {
            parseOrReadError = true;
            return null;
        }
    }

    public static RenvolorStateStore? Open(string? filePath, string? legacySectionKey = null)
    {
        string? path = ResolveStateFilePath(filePath);
        if (path is null) return null;
        // The factory's parameter is the resolved path; legacySectionKey comes from the first
        // caller for a path, and later calls get that existing store regardless of the key they
        // pass.
        var lazy = Shared.GetOrAdd(path, _ => new Lazy<RenvolorStateStore>(() => new RenvolorStateStore(_, legacySectionKey), LazyThreadSafetyMode.ExecutionAndPublication));
        try { return lazy.Value; }
        catch
        {
            // A failed construction is dropped from the map so a later open can try again.
            Shared.TryRemove(new KeyValuePair<string, Lazy<RenvolorStateStore>>(path, lazy));
            throw;
        }
    }

    public static TimeZoneInfo ResolveTimeZone(string? timeZoneId)
    {
        // An explicit id wins; otherwise the host settings file supplies one, and a blank result
        // skips straight to the fixed fallbacks.
        string? configured = string.IsNullOrWhiteSpace(timeZoneId)
            ? HostSettingsStore.TryLoad(HostSettingsStore.ResolveDefaultPath(AppContext.BaseDirectory))?.TimeZoneId
            : timeZoneId;
        // Candidates are tried in order: the trimmed configured id, then an IANA id and a Windows
        // id for the same zone, so either naming system resolves.
        foreach (var candidate in string.IsNullOrWhiteSpace(configured)
            ? new[] { "Australia/Sydney", "AUS Eastern Standard Time" }
            : new[] { configured.Trim(), "Australia/Sydney", "AUS Eastern Standard Time" })
        {
            try
            {
                return TimeZoneInfo.FindSystemTimeZoneById(candidate);
            }
            catch (TimeZoneNotFoundException) { }
            catch (InvalidTimeZoneException) { }
        }
        // UTC is returned only when no candidate is found on this system.
        return TimeZoneInfo.Utc;
    }

    /// <summary>
    /// SpecifyKind treats the input as UTC even if its Kind is Local or Unspecified;
    /// ConvertTimeFromUtc throws for a Local kind.
    /// </summary>
    public static DateTime ToTimeZone(DateTime utc, TimeZoneInfo zone) => TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), zone);

    public T? ReadSection<T>(string sectionKey, JsonSerializerOptions options)
    {
        lock (_lock)
        {
            // A missing section or JSON that doesn't fit T yields default, so callers such as
            // ReadMetadata fall back with "?? new()".
            if (!_sections.TryGetValue(sectionKey, out JsonElement section)) return default;
            try { return JsonSerializer.Deserialize<T>(section, options); }
            catch (JsonException) { return default; }
        }
    }

    public void WriteSection<T>(string sectionKey, T value, JsonSerializerOptions options)
    {
        lock (_lock)
        {
            bool hadPrevious = _sections.TryGetValue(sectionKey, out JsonElement previous);
            // Memory is updated first and then saved; if the save throws, the previous value, or
            // its absence, is restored.
            _sections[sectionKey] = JsonSerializer.SerializeToElement(value, options);
            try { SaveLocked(); }
            catch
            {
                if (hadPrevious) _sections[sectionKey] = previous;
                else _sections.Remove(sectionKey);
                throw;
            }
        }
    }

    /// <summary>
    /// Inserts sections from previously saved state data without overwriting a module's current
    /// runtime writes. Callers must invoke this only while the state database is reserved for
    /// restore; the lock below protects it from a concurrently flushed current module write.
    /// </summary>
    public IReadOnlyList<string> AddMissingSections(IReadOnlyDictionary<string, JsonElement> sections, bool overwriteExisting = false)
    {
        ArgumentNullException.ThrowIfNull(sections);
        lock (_lock)
        {
            // added is the returned list of inserted or overwritten keys; addedNow holds only keys
            // that didn't exist before, so a failed save can drop them again.
            var added = new List<string>();
            var addedNow = new List<string>();
            foreach (var (key, value) in sections)
            {
                if (_sections.TryAdd(key, value.Clone()))
                {
                    addedNow.Add(key);
                    added.Add(key);
                }
                else if (overwriteExisting)
                {
                    _sections[key] = value.Clone();
                    added.Add(key);
                }
            }
            // Example: incoming {a, b}, store has a, overwriteExisting false: only b is inserted,
            // the file is saved once, and ["b"] is returned; with nothing added there is no write.
            if (added.Count > 0)
            {
                try { SaveLocked(); }
                catch
                {
                    addedNow.ForEach(key => _sections.Remove(key));
                    throw;
                }
            }
            return added;
        }
    }

    public bool HasSection(string sectionKey)
    {
        lock (_lock) return _sections.ContainsKey(sectionKey);
    }

    public void RemoveSection(string sectionKey)
    {
        lock (_lock)
        {
            // The file is rewritten only when the section actually existed.
            if (_sections.Remove(sectionKey)) SaveLocked();
        }
    }

    private static void TryCopyQuietly(string sourcePath, string destinationPath)
    {
        try { File.Copy(sourcePath, destinationPath, overwrite: true); }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException) { }
    }

    private void LoadAndMigrate()
    {
        lock (_lock)
        {
            _sections.Clear();
            // If the primary is missing, empty, unparsable or unusable, a readable existing
            // primary is first kept as ".broken", then the backup is tried and, if it loads,
            // copied over the primary; if both fail the store starts empty.
            if (!TryLoadFile(_filePath, _legacySectionKey, out bool loadedFromLegacyFormat))
            {
                if (File.Exists(_filePath)) TryCopyQuietly(_filePath, _filePath + ".broken");
                if (TryLoadFile(BackupFilePath, _legacySectionKey, out loadedFromLegacyFormat))
                    TryCopyQuietly(BackupFilePath, _filePath);
            }
            // Loading from the legacy format or importing any legacy file triggers an immediate
            // save.
            bool changed = loadedFromLegacyFormat;
            // Legacy sidecars are imported only into the unified state file, never into a
            // custom-named file.
            if (string.Equals(Path.GetFileName(_filePath), StateFileName, StringComparison.OrdinalIgnoreCase))
                changed |= MigrateLegacyFilesLocked();
            if (changed) SaveLocked();
        }
    }

    private bool TryLoadFile(string path, string? legacySectionKey, out bool loadedFromLegacyFormat)
    {
        loadedFromLegacyFormat = false;
        if (!File.Exists(path)) return false;
        try
        {
            byte[] bytes = File.ReadAllBytes(path);
            if (bytes.Length == 0) return false;
            using JsonDocument doc = JsonDocument.Parse(bytes);
            var root = doc.RootElement;
            if (root.ValueKind == JsonValueKind.Object
                && root.TryGetProperty("sections", out JsonElement sections)
                && sections.ValueKind == JsonValueKind.Object)
            {
                foreach (JsonProperty property in sections.EnumerateObject())
                    _sections[property.Name] = property.Value.Clone();
                return true;
            }
            if (!string.IsNullOrEmpty(legacySectionKey))
            {
                _sections[legacySectionKey] = root.Clone();
                loadedFromLegacyFormat = true;
                return true;
            }
            return false;
        }
        catch (Exception ex) when (ex is IOException or JsonException or UnauthorizedAccessException) { return false; }
    }

    private bool MigrateLegacyFilesLocked()
    {
        string? directory = Path.GetDirectoryName(_filePath);
        // Import and moving happen only when the state file's directory exists.
        if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory)) return false;
        bool importedAny = false;
        string oldDirectory = Path.Combine(directory, OldDirectoryName);
        var eligible = new List<(string Source, string Destination)>();
        foreach (var (fileName, section) in LegacyFileToSection)
        {
            string source = Path.Combine(directory, fileName);
            if (!File.Exists(source)) continue;
            try
            {
                // An existing section wins: the sidecar is not read again, yet it is still moved
                // to "old".
                if (!_sections.ContainsKey(section))
                {
                    byte[] bytes = File.ReadAllBytes(source);
                    // An empty sidecar imports nothing but is still eligible to be moved.
                    if (bytes.Length > 0)
                    {
                        using JsonDocument doc = JsonDocument.Parse(bytes);
                        _sections[section] = doc.RootElement.Clone();
                        importedAny = true;
                    }
                }
                eligible.Add((source, Path.Combine(oldDirectory, fileName)));
            }
            catch (Exception ex) when (ex is IOException or JsonException or UnauthorizedAccessException) { }
        }
        // Imported sections are saved before any source file is moved away.
        if (importedAny) SaveLocked();
        if (eligible.Count > 0)
        {
            Directory.CreateDirectory(oldDirectory);
            foreach (var (source, destination) in eligible)
            {
                // The destination goes through MakeUniquePath with overwrite false; a failed move
                // leaves the sidecar where it was.
                try { File.Move(source, RenvolorSaveFolder.MakeUniquePath(destination), overwrite: false); }
                catch (Exception ex) when (ex is IOException or UnauthorizedAccessException) { }
            }
        }
        return importedAny;
    }

    private void SaveLocked()
    {
        string? directory = Path.GetDirectoryName(_filePath);
        if (!string.IsNullOrEmpty(directory)) Directory.CreateDirectory(directory);
        byte[] json;
        // The versioned document is written for the unified file or when no legacy key is set;
        // otherwise only the legacy section, or "{}" when it's absent.
        if (string.Equals(Path.GetFileName(_filePath), StateFileName, StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(_legacySectionKey))
        {
            var document = new StateDocument { Version = 1, Sections = _sections };
            json = JsonSerializer.SerializeToUtf8Bytes(document, DocumentJsonOptions);
        }
        else
        {
            json = _sections.TryGetValue(_legacySectionKey, out JsonElement value)
                ? JsonSerializer.SerializeToUtf8Bytes(value, DocumentJsonOptions)
                : "{}"u8.ToArray();
        }
        // Checked before any temporary file is created, so a directory at the path fails early.
        if (Directory.Exists(_filePath)) throw new IOException($"Unified state path '{_filePath}' is a directory.");

        // A unique name beside the target keeps the final move a rename within the same directory.
        string temporaryPath = $"{_filePath}.{Guid.NewGuid():N}.tmp";
        try
        {
            // WriteThrough and Flush(true) push the bytes to disk before the file is swapped in.
            using (var temporary = new FileStream(temporaryPath, FileMode.Create, FileAccess.Write, FileShare.None, 4096, FileOptions.WriteThrough))
            {
                temporary.Write(json);
                temporary.Flush(flushToDisk: true);
            }
            // Preserve the last proven write in .bak before replacing the primary. This also covers
            // an in-place primary repair after corruption, where no normal load-time copy had occurred.
            if (File.Exists(_filePath)) File.Copy(_filePath, BackupFilePath, overwrite: true);
            File.Move(temporaryPath, _filePath, overwrite: true);
            // On the first save no primary existed yet, so the backup is created from the newly
            // written file.
            if (!File.Exists(BackupFilePath)) File.Copy(_filePath, BackupFilePath, overwrite: true);
        }
        finally
        {
            // A temporary file remains only if writing or moving failed; a failed delete is
            // ignored.
            if (File.Exists(temporaryPath))
            {
                try { File.Delete(temporaryPath); }
                catch (IOException) { }
            }
        }
    }

    /// <summary>
    /// Serialized as {"version":1,"sections":{...}}; SaveLocked hands it the live section map,
    /// which is safe because serialization runs under the lock.
    /// </summary>
    private sealed class StateDocument
    {
        [JsonPropertyName("version")] public int Version { get; set; } = 1;
        [JsonPropertyName("sections")] public Dictionary<string, JsonElement> Sections { get; set; } = new(StringComparer.Ordinal);
    }
}
