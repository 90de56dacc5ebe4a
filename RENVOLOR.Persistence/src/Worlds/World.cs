/*
 * Holds the settings of one game world and a flat summary shape for public display.
 * WorldDefinition keeps rates, English and Vietnamese names and an optional opening instant stored
 * in UTC. ParseSydneyToUtc turns entered text into that instant, IsOpenAt checks it against a
 * given time, and FormatOpeningSydney renders it back in Sydney time. WorldPublicSummary repeats
 * many of these fields and adds player and capacity totals; nothing here fills it.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace RENVOLOR.Persistence.Worlds;

public sealed class WorldDefinition
{
    /// <summary>
    /// Resolved once when the type is first used; parsing and formatting both depend on it.
    /// </summary>
    private static readonly TimeZoneInfo SydneyZone = ResolveSydneyZone();

    public string WorldId { get; set; } = "main";
    public string NameEn { get; set; } = "World 1";
    public string NameVi { get; set; } = "Thế giới 1";
    public string DatabaseName { get; set; } = "renvolor_world_1";
    public List<int> ServerIds { get; set; } = [];
    /// <summary>
    /// Written to JSON as the enum member name, not as a number.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter<WorldSeason>))]
    public WorldSeason Season { get; set; }
    public double ExperienceMultiplier { get; set; } = 1.0;
    public double MasterExperienceMultiplier { get; set; } = 1.0;
    public double DropMultiplier { get; set; } = 1.0;
    public double ZenMultiplier { get; set; } = 1.0;
    public string EventPresetEn { get; set; } = "Standard schedule";
    public string EventPresetVi { get; set; } = "Lịch chuẩn";
    public string ServerChoiceTextEn { get; set; } = string.Empty;
    public string ServerChoiceTextVi { get; set; } = string.Empty;
    public bool IsRunning { get; set; } = true;
    public string? TemplateSourceWorldId { get; set; }
    public WorldTemplateMode TemplateMode { get; set; }
    public DateTimeOffset? OpeningDateUtc { get; set; }
    public bool TransferEnabled { get; set; }
    public bool IsDefault { get; set; }
    public int CachedOnlinePlayers { get; set; }
    public DateTimeOffset CreatedAtUtc { get; set; } = DateTimeOffset.UtcNow;
    public string DatabaseConnectionString { get; set; } = string.Empty;

    public static DateTimeOffset? ParseSydneyToUtc(string? sydneyText)
    {
        if (string.IsNullOrWhiteSpace(sydneyText))
            return null;
        string text = sydneyText.Trim();
        string[] formats = ["yyyy-MM-ddTHH:mm", "yyyy-MM-dd HH:mm", "yyyy-MM-dd HH:mm:ss", "o"];
        // AssumeUniversal would read plain text as UTC, so this branch is taken only when the text
        // itself ends in Z or contains a '+'.
        if (DateTimeOffset.TryParseExact(text, formats, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var dto)
            && (text.EndsWith("Z", StringComparison.OrdinalIgnoreCase) || text.Contains('+', StringComparison.Ordinal)))
        {
            return dto.ToUniversalTime();
        }

        // Any other text is read as Sydney wall-clock time. Unparseable text throws
        // FormatException, so only null or blank input returns null.
        if (!DateTime.TryParseExact(text, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var local))
            throw new FormatException("Expected Sydney time in yyyy-MM-dd HH:mm or yyyy-MM-ddTHH:mm format.");
        // ConvertTimeToUtc rejects a Local or Utc kind whose zone differs from the source zone, so
        // the kind is cleared first.
        var unspecified = DateTime.SpecifyKind(local, DateTimeKind.Unspecified);
        return new DateTimeOffset(TimeZoneInfo.ConvertTimeToUtc(unspecified, SydneyZone), TimeSpan.Zero);
    }

    /// <summary>
    /// A world with no opening date counts as open. Otherwise it is open from the opening instant
    /// onward, including that exact instant.
    /// </summary>
    public bool IsOpenAt(DateTimeOffset utcNow) =>
        OpeningDateUtc is not { } opening || utcNow >= opening;

    public string FormatOpeningSydney()
    {
        if (OpeningDateUtc is not { } opening)
            return string.Empty;
        // Converting to Sydney's offset gives the wall-clock time there, including any
        // daylight-saving shift.
        var local = TimeZoneInfo.ConvertTime(opening, SydneyZone);
        return $"{local.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture)} Sydney";
    }

    /// <summary>
    /// The IANA id is tried first and the Windows id as a fallback. If neither is found, the
    /// exception escapes the static initializer.
    /// </summary>
    private static TimeZoneInfo ResolveSydneyZone()
    {
        try
        {
            return TimeZoneInfo.FindSystemTimeZoneById("Australia/Sydney");
        }
        catch (TimeZoneNotFoundException)
        {
            return TimeZoneInfo.FindSystemTimeZoneById("AUS Eastern Standard Time");
        }
    }
}

public sealed class WorldPublicSummary
{
    public string WorldId { get; set; } = string.Empty;
    public string NameEn { get; set; } = string.Empty;
    public string NameVi { get; set; } = string.Empty;
    public string Season { get; set; } = "s6";
    public string SeasonBadge { get; set; } = "S6.3";
    public bool IsRunning { get; set; }
    public bool IsOpen { get; set; }
    public DateTimeOffset? OpeningDateUtc { get; set; }
    public string OpeningDateSydney { get; set; } = string.Empty;
    public bool TransferEnabled { get; set; }
    public double ExperienceMultiplier { get; set; } = 1.0;
    public double MasterExperienceMultiplier { get; set; } = 1.0;
    public double DropMultiplier { get; set; } = 1.0;
    public double ZenMultiplier { get; set; } = 1.0;
    public string EventPresetEn { get; set; } = string.Empty;
    public string EventPresetVi { get; set; } = string.Empty;
    public string ServerChoiceTextEn { get; set; } = string.Empty;
    public string ServerChoiceTextVi { get; set; } = string.Empty;
    public int TotalPlayers { get; set; }
    public int TotalCapacity { get; set; }
    public List<WorldServerEntry> Servers { get; set; } = [];
}
