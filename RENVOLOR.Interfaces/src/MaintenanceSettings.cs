/*
 * Reads and writes maintenance and crash-restart settings kept in host-settings.json, a file
 * shared with other host state. Load starts from the property defaults and reads the "Maintenance"
 * (or "maintenance") section, or the root object if neither key exists. It overlays each key it
 * finds, matching names case-insensitively and clamping integers to the same ranges Clamp
 * enforces. Save re-reads the file so other top-level keys survive, clamps the settings and
 * replaces only the Maintenance section. It then writes to a temp file and moves that over the
 * original.
 */
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace RENVOLOR.Interfaces;

/// <summary>
/// Persisted under the same save folder as host-settings.json (shared host state).
/// </summary>
public sealed class MaintenanceSettings
{
    /// <summary>
    /// These initialisers are the values used when the file, the section or a key is missing or
    /// unreadable; the setters themselves do no range checks, which only Load and Clamp apply.
    /// </summary>
    public int MaxLogDays { get; set; } = 14;
    public int MaxLogTotalMb { get; set; } = 200;
    public int MaxLogFileMb { get; set; } = 10;
    public int DbLogRetentionDays { get; set; } = 90;
    public bool AutoBackupEnabled { get; set; } = true;
    public int AutoBackupHourSydney { get; set; } = 4;
    public int BackupKeepDaily { get; set; } = 7;
    public int BackupKeepWeekly { get; set; } = 4;
    public int BackupKeepMonthly { get; set; } = 3;
    public int VacuumIntervalHours { get; set; } = 24;
    public int LowDiskWarningMb { get; set; } = 2048;

    /// <summary>
    /// When true, reopen the GUI if its process exits unexpectedly, up to
    /// <see cref="MaxCrashRestartsPerHour"/> times per rolling hour.
    /// </summary>
    public bool AutoRestartOnCrash { get; set; } = true;

    /// <summary>Rolling one-hour cap on crash restarts.</summary>
    public int MaxCrashRestartsPerHour { get; set; } = 5;

    /// <summary>Seconds to wait after an unexpected exit before relaunching the GUI.</summary>
    public int CrashRestartDelaySeconds { get; set; } = 3;

    /// <summary>Optional Discord webhook override for crash notices. Blank = default channel.</summary>
    public string CrashDiscordWebhookUrl { get; set; } = string.Empty;

    private static readonly JsonSerializerOptions WriteOptions = new() { WriteIndented = true };

    public static MaintenanceSettings Load(string saveDirectory)
    {
        var path = Path.Combine(saveDirectory, "host-settings.json");
        var s = new MaintenanceSettings();
        if (!File.Exists(path))
            return s;

        try
        {
            var root = JsonNode.Parse(File.ReadAllText(path)) as JsonObject;
            // The `??` chain falls through only on null, so a Maintenance key holding a non-object
            // value is not replaced by the root, and the defaults are kept. A root that is not an
            // object (e.g. an array) gives null here, so nothing is read.
            var sectionNode = root?["Maintenance"] ?? root?["maintenance"] ?? root;
            if (sectionNode is JsonObject sec)
            {
                // Each read passes the current default as its fallback, so a key that is absent or
                // has the wrong JSON type keeps its default. An out-of-range number is pulled to
                // the nearest bound instead, e.g. MaxLogDays 5000 becomes 3650 and 0 becomes 1.
                s.MaxLogDays = ReadInt(sec, nameof(MaxLogDays), s.MaxLogDays, 1, 3650);
                s.MaxLogTotalMb = ReadInt(sec, nameof(MaxLogTotalMb), s.MaxLogTotalMb, 10, 100_000);
                s.MaxLogFileMb = ReadInt(sec, nameof(MaxLogFileMb), s.MaxLogFileMb, 1, 1024);
                s.DbLogRetentionDays = ReadInt(sec, nameof(DbLogRetentionDays), s.DbLogRetentionDays, 1, 3650);
                s.AutoBackupEnabled = ReadBool(sec, nameof(AutoBackupEnabled), s.AutoBackupEnabled);
                s.AutoBackupHourSydney = ReadInt(sec, nameof(AutoBackupHourSydney), s.AutoBackupHourSydney, 0, 23);
                s.BackupKeepDaily = ReadInt(sec, nameof(BackupKeepDaily), s.BackupKeepDaily, 1, 365);
                s.BackupKeepWeekly = ReadInt(sec, nameof(BackupKeepWeekly), s.BackupKeepWeekly, 0, 104);
                s.BackupKeepMonthly = ReadInt(sec, nameof(BackupKeepMonthly), s.BackupKeepMonthly, 0, 120);
                s.VacuumIntervalHours = ReadInt(sec, nameof(VacuumIntervalHours), s.VacuumIntervalHours, 1, 720);
                s.LowDiskWarningMb = ReadInt(sec, nameof(LowDiskWarningMb), s.LowDiskWarningMb, 64, 1_000_000);
                s.AutoRestartOnCrash = ReadBool(sec, nameof(AutoRestartOnCrash), s.AutoRestartOnCrash);
                s.MaxCrashRestartsPerHour = ReadInt(sec, nameof(MaxCrashRestartsPerHour), s.MaxCrashRestartsPerHour, 1, 60);
                s.CrashRestartDelaySeconds = ReadInt(sec, nameof(CrashRestartDelaySeconds), s.CrashRestartDelaySeconds, 1, 300);
                s.CrashDiscordWebhookUrl = ReadString(sec, nameof(CrashDiscordWebhookUrl), s.CrashDiscordWebhookUrl);
            }
        }
        catch (Exception ex) when (ex is IOException or JsonException)
        {
            // Missing or corrupt shared settings should not block startup.
        }

        return s;
    }

    public static void Save(string saveDirectory, MaintenanceSettings settings)
    {
        Directory.CreateDirectory(saveDirectory);
        var path = Path.Combine(saveDirectory, "host-settings.json");

        JsonObject root;
        if (File.Exists(path))
        {
            try
            {
                // A file that parses to something other than an object, or fails to parse, is
                // replaced by a new root, so the other keys in that file are lost on this save;
                // IOException is not caught here and reaches the caller.
                root = JsonNode.Parse(File.ReadAllText(path)) as JsonObject ?? new JsonObject();
            }
            catch (JsonException)
            {
                root = new JsonObject();
            }
        }
        else
        {
            root = new JsonObject();
        }

        // Clamp changes the caller's instance in place, so after Save it holds the clamped values
        // that were written.
        settings.Clamp();
        // SerializeToNode writes the public properties under their C# names, which are the names
        // Load looks up with nameof, so a saved file loads back to the same values.
        root["Maintenance"] = JsonSerializer.SerializeToNode(settings);

        // Writing the full text to a sibling file and then moving it over the target means the
        // target file is never left half-written.
        var tmp = path + ".tmp";
        File.WriteAllText(tmp, root.ToJsonString(WriteOptions));
        File.Move(tmp, path, overwrite: true);
    }

    public void Clamp()
    {
        MaxLogDays = Math.Clamp(MaxLogDays, 1, 3650);
        MaxLogTotalMb = Math.Clamp(MaxLogTotalMb, 10, 100_000);
        MaxLogFileMb = Math.Clamp(MaxLogFileMb, 1, 1024);
        DbLogRetentionDays = Math.Clamp(DbLogRetentionDays, 1, 3650);
        AutoBackupHourSydney = Math.Clamp(AutoBackupHourSydney, 0, 23);
        BackupKeepDaily = Math.Clamp(BackupKeepDaily, 1, 365);
        BackupKeepWeekly = Math.Clamp(BackupKeepWeekly, 0, 104);
        BackupKeepMonthly = Math.Clamp(BackupKeepMonthly, 0, 120);
        VacuumIntervalHours = Math.Clamp(VacuumIntervalHours, 1, 720);
        LowDiskWarningMb = Math.Clamp(LowDiskWarningMb, 64, 1_000_000);
        MaxCrashRestartsPerHour = Math.Clamp(MaxCrashRestartsPerHour, 1, 60);
        CrashRestartDelaySeconds = Math.Clamp(CrashRestartDelaySeconds, 1, 300);
        CrashDiscordWebhookUrl = (CrashDiscordWebhookUrl ?? string.Empty).Trim();
    }

    private static string ReadString(JsonObject o, string name, string fallback)
    {
        if (!TryGetCaseInsensitive(o, name, out var node) || node is null)
            return fallback;
        // A JSON null or missing key gives the fallback; a string value is trimmed, matching what
        // Clamp does to the webhook URL.
        return node.AsValue().TryGetValue<string>(out var s) ? (s ?? string.Empty).Trim() : fallback;
    }

    private static int ReadInt(JsonObject o, string name, int fallback, int min, int max)
    {
        if (!TryGetCaseInsensitive(o, name, out var node) || node is null)
            return fallback;
        return node.AsValue().TryGetValue<int>(out var v) ? Math.Clamp(v, min, max) : fallback;
    }

    private static bool ReadBool(JsonObject o, string name, bool fallback)
    {
        if (!TryGetCaseInsensitive(o, name, out var node) || node is null)
            return fallback;
        return node.AsValue().TryGetValue<bool>(out var v) ? v : fallback;
    }

    /// <summary>
    /// A linear scan is needed because the JsonObject indexer matches keys by exact case. If two
    /// keys differ only in case, the first one in document order wins.
    /// </summary>
    private static bool TryGetCaseInsensitive(JsonObject o, string name, out JsonNode? node)
    {
        foreach (var kv in o)
        {
            if (string.Equals(kv.Key, name, StringComparison.OrdinalIgnoreCase))
            {
                node = kv.Value;
                return true;
            }
        }

        node = null;
        return false;
    }
}
