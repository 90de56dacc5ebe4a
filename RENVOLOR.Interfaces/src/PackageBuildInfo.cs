using System.Globalization;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace RENVOLOR.Interfaces;

/// <summary>
/// What the build workflows baked about themselves into <c>version.json</c>, read
/// back at runtime. <c>bot.exe --version</c> and the "Build revision:" line in
/// HelpText both come from here, so the build a user runs and the build they are
/// helping debug can be compared at a glance.
/// </summary>
/// <remarks>
/// Three shapes exist in the wild and all three have to print clearly:
/// <list type="bullet">
/// <item><c>metadata</c> — produced by the shipping workflows (schema v1): the full record here.</item>
/// <item><c>legacy</c> — a current-format <c>version.json</c> minted before buildMetadata
///     existed; the two old fields survive and the revision is reported as unknown.</item>
/// <item><c>unreadable</c>/<c>missing</c> — no usable file next to the exe.</item>
/// </list>
/// </remarks>
public sealed partial record PackageBuildInfo()
{
    /// <summary>The revision reported for a <c>version.json</c> that predates build metadata.</summary>
    public const string LegacyRevision = "Unknown (legacy package)";

    /// <summary>
    /// Stays null until the first capture and is only ever set through the CompareExchange below,
    /// so once set it never changes.
    /// </summary>
    private static PackageBuildInfo? running;

    /// <summary>Process-cached truth. Kind == missing outside a packaged build.</summary>
    public static PackageBuildInfo Running =>
        Volatile.Read(in running) ?? CaptureRunning(DefaultFolder());

    /// <summary>
    /// One of "missing", "legacy", "unreadable" or "metadata"; the Revision switch treats any other
    /// value like "missing".
    /// </summary>
    public string Kind { get; init; } = "missing";
    public string? Version { get; init; }
    public string? BuildStamp { get; init; }
    public string? BuildId { get; init; }
    public string? CommitSha { get; init; }
    public string? ShortSha { get; init; }
    public string? BuiltAtUtc { get; init; }

    /// <summary>
    /// Tri-state on purpose: true/false are knowledge, null is "not recorded"
    /// (an unverified or pre-tree-state package). Never collapse name-only into false.
    /// </summary>
    public bool? Dirty { get; init; }

    public string? RevisionState { get; init; }
    public string? Source { get; init; }
    public string? PackageTarget { get; init; }
    public string? Platform { get; init; }
    public string? Architecture { get; init; }
    public string? CiRunId { get; init; }
    public string? CiRunAttempt { get; init; }
    public string? CiEventSha { get; init; }
    public string? CiPullRequestHeadSha { get; init; }

    /// <summary>
    /// The human line that replaces "Unknown" for users who read the build version.
    /// </summary>
    public string Revision => Kind switch
    {
        "metadata" when RevisionState == "unverified" =>
            $"UNVERIFIED (built without git) · built {BuiltAtUtc} · {Source}",
        "metadata" =>
            $"{ShortSha}{(Dirty == true ? " (DIRTY)" : string.Empty)} · built {BuiltAtUtc} · {Source}",
        "legacy" => LegacyRevision,
        "unreadable" => "Unknown (version.json can't be read)",
        _ => "Unknown (no version.json: not a packaged build)",
    };

    /// <summary>The <c>--version</c> / HelpText line.</summary>
    public string BuildLine => $"Build revision: {Revision}";

    /// <summary>
    /// Where a packaged build publishes its truth: the package root, one level
    /// above the entry exe.
    /// </summary>
    public static string DefaultFolder() =>
        Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, ".."));

    /// <summary>
    /// Captures <paramref name="folder"/>'s version.json for the rest of the
    /// process, first caller wins. Race-safe (Interlocked) because several
    /// threads may ask at once.
    /// </summary>
    public static PackageBuildInfo CaptureRunning(string folder)
    {
        // Under contention Read can run more than once, but only the first non-null result is
        // stored. Later results are dropped, even ones read from a different folder.
        Interlocked.CompareExchange(ref running, Read(folder), null);
        // Returns the stored winner rather than this call's own read, so every caller sees the
        // same instance.
        return running!;
    }

    /// <summary>
    /// Effects at the edge: a file that will not read is simply not a packaged build.
    /// </summary>
    public static PackageBuildInfo Read(string folder)
    {
        // Only the exception types filtered below become "unreadable". Any other exception reaches
        // the caller.
        try
        {
            string file = Path.Combine(folder, "version.json");
            // A missing file yields the default Kind, "missing".
            if (!File.Exists(file))
                return new PackageBuildInfo();
            FileInfo size = new(file);
            // Files over 1 MiB (1,048,576 bytes) are never loaded and read as "unreadable".
            return size.Length <= 1_048_576 ? Parse(File.ReadAllText(file)) : new PackageBuildInfo { Kind = "unreadable" };
        }
        catch (Exception exception) when (exception is IOException or UnauthorizedAccessException or ArgumentException or NotSupportedException)
        {
            return new PackageBuildInfo { Kind = "unreadable" };
        }
    }

    /// <summary>Pure; malformed JSON reads as unreadable.</summary>
    public static PackageBuildInfo Parse(string versionJson)
    {
        // Empty or whitespace-only text counts as "unreadable", the same as malformed JSON.
        if (string.IsNullOrWhiteSpace(versionJson))
            return new PackageBuildInfo { Kind = "unreadable" };
        try
        {
            using JsonDocument document = JsonDocument.Parse(versionJson);
            JsonElement root = document.RootElement;
            // A root array or scalar is not a version record.
            if (root.ValueKind != JsonValueKind.Object)
                return new PackageBuildInfo { Kind = "unreadable" };
            string? holder = Text(root, "version");
            string? stamp = Text(root, "build");
            // Only an absent or explicit-null buildMetadata counts as legacy. Any other value must
            // pass FromMetadata, so a string or array here reads as "unreadable" while keeping
            // version and build.
            if (!root.TryGetProperty("buildMetadata", out JsonElement metadata) ||
                metadata.ValueKind == JsonValueKind.Null)
                return new PackageBuildInfo { Kind = "legacy", Version = holder, BuildStamp = stamp };
            return FromMetadata(metadata, holder, stamp)
                ?? new PackageBuildInfo { Kind = "unreadable", Version = holder, BuildStamp = stamp };
        }
        catch (JsonException)
        {
            return new PackageBuildInfo { Kind = "unreadable" };
        }
    }

    /// <summary>
    /// Validates the v1 envelope. Not a field splat: a git-less package has no
    /// commit, a non-git workspace has no dirty bit, and recording them as empty
    /// strings or false would be a lie.
    /// The result is also revalidated as a whole — a record no construction of its
    /// own could have produced (short sha off the front of the commit, unverified WITH
    /// a sha, a dirty bit that contradicts the state, an unknown source) is not 'a known packaged
    /// build': it is a packaged build of unknown origin, and it reads as unreadable.
    /// </summary>
    public static PackageBuildInfo? FromMetadata(JsonElement meta, string? version, string? stamp)
    {
        // schemaVersion must be an integer of at least 1, so 0, 1.5 and "1" are all rejected.
        // Higher versions are accepted and read with the v1 rules.
        if (meta.ValueKind != JsonValueKind.Object ||
            !meta.TryGetProperty("schemaVersion", out JsonElement schema) ||
            schema.ValueKind != JsonValueKind.Number ||
            !schema.TryGetInt32(out int schemaVersion) ||
            schemaVersion < 1)
            return null;
        string? state = Text(meta, "revisionState");
        string? commit = Text(meta, "commitSha");
        string? shortSha = Text(meta, "shortSha");
        string? built = Text(meta, "builtAtUtc");
        string? source = Text(meta, "source");
        // A non-boolean dirty value, such as the string "true", becomes null. Under "clean" or
        // "dirty" that then fails the truthfulness check.
        bool? dirty = meta.TryGetProperty("dirty", out JsonElement dirtyElement) &&
                      dirtyElement.ValueKind is JsonValueKind.True or JsonValueKind.False
                          ? dirtyElement.GetBoolean()
                          : null;
        // For clean/dirty states, commit must be 40 lowercase hex characters and shortSha a
        // non-empty prefix of it, e.g. "1a2b3c4" for "1a2b3c4…". dirty must equal state ==
        // "dirty". For "unverified", shortSha is not checked.
        bool truthful = state switch
        {
            "clean" or "dirty" => commit is not null && ShaPattern().IsMatch(commit) &&
                shortSha is not null && commit.StartsWith(shortSha, StringComparison.Ordinal) && dirty == (state == "dirty"),
            "unverified" => commit is null && dirty is null,
            _ => false,
        };
        // AssumeUniversal reads an offsetless time as UTC. The original string is what gets stored
        // and printed, not the parsed value.
        if (!truthful || built is null || !DateTimeOffset.TryParse(
                built, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out _) ||
            source is not ("local" or "ci"))
            return null;
        // Optional fields that are missing, non-string, empty or over 200 characters are stored as
        // null.
        return new PackageBuildInfo
        {
            Kind = "metadata",
            Version = version,
            BuildStamp = stamp,
            BuildId = Text(meta, "buildId"),
            CommitSha = commit,
            ShortSha = shortSha,
            BuiltAtUtc = built,
            Dirty = dirty,
            RevisionState = state,
            Source = source,
            PackageTarget = Text(meta, "packageTarget"),
            Platform = Text(meta, "platform"),
            Architecture = Text(meta, "architecture"),
            CiRunId = Text(meta, "ciRunId"),
            CiRunAttempt = Text(meta, "ciRunAttempt"),
            CiEventSha = Text(meta, "ciEventSha"),
            CiPullRequestHeadSha = Text(meta, "ciPullRequestHeadSha"),
        };
    }

    /// <summary>
    /// The multi-line clipboard form (long SHA, build ID, timestamps, target) for a
    /// <paramref name="label"/> like "Running build" or "Update cache". Purely built
    /// from the record's own strings — no file paths.
    /// </summary>
    public string CopyText(string label)
    {
        StringBuilder text = new();
        text.Append(label).Append(": RENVOLOR ").Append(Version ?? "?").Append('\n');
        text.Append("  ").Append(BuildLine).Append('\n');
        // Records without metadata print only the label line and the build line.
        if (Kind != "metadata")
            return text.ToString();
        text.Append("  Commit: ").Append(CommitSha ?? "none (built without git)").Append('\n');
        // A null BuildId appends nothing, so the line prints with an empty value.
        text.Append("  Build id: ").Append(BuildId).Append('\n');
        text.Append("  Built (UTC): ").Append(BuiltAtUtc).Append('\n');
        text.Append("  State: ").Append(RevisionState).Append(", source: ").Append(Source);
        // The attempt is printed whenever a run id exists, even if it is null.
        if (CiRunId is not null)
            text.Append(" (run ").Append(CiRunId).Append(", attempt ").Append(CiRunAttempt).Append(')');
        text.Append('\n');
        text.Append("  Target: ").Append(PackageTarget).Append(" (").Append(Platform)
            .Append(", ").Append(Architecture).Append(")\n");
        if (CiEventSha is not null)
            text.Append("  CI event commit: ").Append(CiEventSha).Append('\n');
        if (CiPullRequestHeadSha is not null)
            text.Append("  Pull request head: ").Append(CiPullRequestHeadSha).Append('\n');
        return text.ToString();
    }

    /// <summary>A non-empty string property of at most 200 characters, or null.</summary>
    private static string? Text(JsonElement element, string name) =>
        element.TryGetProperty(name, out JsonElement value) && value.ValueKind == JsonValueKind.String
            && value.GetString() is { Length: > 0 and <= 200 } text
            ? text : null;

    /// <summary>
    /// Lowercase only: an uppercase or abbreviated commit fails validation.
    /// </summary>
    [GeneratedRegex("^[0-9a-f]{40}$")]
    private static partial Regex ShaPattern();
}
