/*
 * Reads and rewrites the Serilog section of the JSON file at FilePath. Every operation parses the
 * whole file and writes the whole tree back while holding one AsyncLock, so calls on this instance
 * never interleave a read with another write. LoadAsync maps MinimumLevel into a LoggingSettings,
 * whether it is a bare string or an object with Default and Override. The save methods check
 * levels against Levels before locking, then edit only their own part of the tree. Comments and
 * trailing commas are accepted when reading, but comments are lost on write because the parsed
 * tree is reserialized.
 */
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using RENVOLOR.Web.AdminPanel.Operations;
using Nito.AsyncEx;

namespace RENVOLOR.Web.AdminPanel.Services;

public class LoggingConfigurationService
{
    public static readonly string DefaultLevel = "Information";
    public static readonly string SectionName = "Serilog";
    private const string MinimumLevelKey = "MinimumLevel";
    private const string DefaultKey = "Default";
    private const string OverrideKey = "Override";
    private static readonly JsonDocumentOptions DocumentOptions = new() { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
    private static readonly JsonSerializerOptions SerializerOptions = new() { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    public static IReadOnlyList<string> Levels { get; } = ["Verbose", "Debug", "Information", "Warning", "Error", "Fatal"];
    /// <summary>
    /// Serializes calls on this instance only; a second instance pointing at the same path is not
    /// covered.
    /// </summary>
    private readonly AsyncLock _lock = new();

    public LoggingConfigurationService(string filePath) => FilePath = filePath;

    public string FilePath { get; }

    public async ValueTask<LoggingSettings> LoadAsync(CancellationToken cancellationToken = default)
    {
        using var _ = await _lock.LockAsync(cancellationToken).ConfigureAwait(false);
        var root = await ReadRootAsync(cancellationToken).ConfigureAwait(false);
        // A missing or non-object section is read as empty, so the defaults below apply.
        var section = root[SectionName] as JsonObject ?? new JsonObject();
        var settings = new LoggingSettings { SectionJson = section.ToJsonString(SerializerOptions) };

        // Any other shape, such as a missing key or an array, leaves DefaultLevel at Information.
        switch (section[MinimumLevelKey])
        {
            case JsonValue value:
                // NormalizeLevel turns "warning" into "Warning" and any unknown text into
                // "Information".
                settings.DefaultLevel = NormalizeLevel(value.ToString());
                break;
            case JsonObject minimum:
                settings.DefaultLevel = NormalizeLevel(minimum[DefaultKey]?.ToString());
                if (minimum[OverrideKey] is JsonObject overrides)
                {
                    // An override whose value is null also normalizes to Information.
                    settings.Overrides.AddRange(overrides.Select(o => new LogLevelOverride { Source = o.Key, Level = NormalizeLevel(o.Value?.ToString()) }));
                }
                break;
        }

        return settings;
    }

    public async ValueTask SaveMinimumLevelsAsync(string defaultLevel, IReadOnlyCollection<LogLevelOverride> overrides, CancellationToken cancellationToken = default)
    {
        if (!Levels.Contains(defaultLevel))
        {
            throw new ArgumentException($"Unknown log level '{defaultLevel}'.", nameof(defaultLevel));
        }

        // Levels are compared case-sensitively here, so "warning" is rejected even though
        // LoadAsync would accept it. These checks run before the lock, so a bad request never
        // reads or touches the file.
        if (overrides.FirstOrDefault(o => string.IsNullOrWhiteSpace(o.Source) || !Levels.Contains(o.Level)) is { } invalid)
        {
            throw new ArgumentException($"Invalid override '{invalid.Source}' with level '{invalid.Level}'.", nameof(overrides));
        }

        // Sources are compared after trimming, so " Microsoft" and "Microsoft" count as
        // duplicates.
        if (overrides.GroupBy(o => o.Source.Trim()).FirstOrDefault(g => g.Count() > 1) is { } duplicate)
        {
            throw new ArgumentException($"The source '{duplicate.Key}' is defined more than once.", nameof(overrides));
        }

        using var _ = await _lock.LockAsync(cancellationToken).ConfigureAwait(false);
        var root = await ReadRootAsync(cancellationToken).ConfigureAwait(false);
        var section = root[SectionName] as JsonObject;
        if (section is null)
        {
            section = [];
            root[SectionName] = section;
        }

        // The compact string form, e.g. "MinimumLevel": "Debug", is kept only when there are no
        // overrides. Otherwise it is converted to an object with Default and Override.
        if (section[MinimumLevelKey] is JsonValue && overrides.Count == 0)
        {
            section[MinimumLevelKey] = defaultLevel;
        }
        else
        {
            var minimum = section[MinimumLevelKey] as JsonObject;
            if (minimum is null)
            {
                minimum = [];
                section[MinimumLevelKey] = minimum;
            }
            minimum[DefaultKey] = defaultLevel;
            // The Override object is replaced wholesale, so sources not passed in are removed.
            // Other keys under MinimumLevel are kept.
            var overridesJson = new JsonObject();
            foreach (var @override in overrides)
            {
                overridesJson[@override.Source.Trim()] = @override.Level;
            }
            minimum[OverrideKey] = overridesJson;
        }

        await WriteRootAsync(root, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Parses before taking the lock, so invalid JSON or a non-object throws without touching the
    /// file. It then replaces the entire section.
    /// </summary>
    [NotExposedToAgents("Full logging sink configuration can contain credentials; MCP exposes minimum levels only.")]
    public async ValueTask SaveSectionAsync(string sectionJson, CancellationToken cancellationToken = default)
    {
        var section = ParseObject(sectionJson);
        using var _ = await _lock.LockAsync(cancellationToken).ConfigureAwait(false);
        var root = await ReadRootAsync(cancellationToken).ConfigureAwait(false);
        root[SectionName] = section;
        await WriteRootAsync(root, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Unlike SaveMinimumLevelsAsync, this leaves existing overrides untouched. It writes a bare
    /// string when MinimumLevel is not already an object.
    /// </summary>
    internal async ValueTask SaveDefaultLevelAsync(string level, CancellationToken cancellationToken)
    {
        if (!Levels.Contains(level))
        {
            throw new ArgumentException("Unknown logging level.", nameof(level));
        }

        using var scope = await _lock.LockAsync(cancellationToken).ConfigureAwait(false);
        var root = await ReadRootAsync(cancellationToken).ConfigureAwait(false);
        var section = root[SectionName] as JsonObject;
        if (section is null)
        {
            section = [];
            root[SectionName] = section;
        }
        if (section[MinimumLevelKey] is JsonObject minimum)
        {
            minimum[DefaultKey] = level;
        }
        else
        {
            section[MinimumLevelKey] = level;
        }
        await WriteRootAsync(root, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Returns the canonical casing from Levels, falling back to Information for null or unknown
    /// text.
    /// </summary>
    private static string NormalizeLevel(string? level) =>
        Levels.FirstOrDefault(l => string.Equals(l, level, StringComparison.OrdinalIgnoreCase)) ?? DefaultLevel;

    /// <summary>
    /// Input such as "null", an array or a number throws JsonException rather than returning null.
    /// </summary>
    private static JsonObject ParseObject(string json) =>
        JsonNode.Parse(json, documentOptions: DocumentOptions) as JsonObject ?? throw new JsonException("The JSON is not an object.");

    /// <summary>
    /// The file must already exist; a missing file throws instead of being created.
    /// </summary>
    private async ValueTask<JsonObject> ReadRootAsync(CancellationToken cancellationToken) => ParseObject(await File.ReadAllTextAsync(FilePath, cancellationToken).ConfigureAwait(false));

    private async ValueTask WriteRootAsync(JsonObject root, CancellationToken cancellationToken)
    {
        // Indented output with relaxed escaping, ending in a trailing newline.
        var json = root.ToJsonString(SerializerOptions) + Environment.NewLine;
        await File.WriteAllTextAsync(FilePath, json, cancellationToken).ConfigureAwait(false);
    }
}
