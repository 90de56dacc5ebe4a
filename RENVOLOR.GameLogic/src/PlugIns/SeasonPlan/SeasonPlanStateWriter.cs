/*
 * Builds the client-facing season plan as one JSON string. It evaluates conditions when the engine
 * is enabled, copies the stored state under the store lock, and then works out feature flags and
 * per-stage progress from that copy. It serializes the result and escapes any remaining non-ASCII.
 */
using System.Text.Encodings.Web;
using System.Text.Json;

namespace RENVOLOR.GameLogic.PlugIns.SeasonPlan;

/// <summary>
/// Builds the public season plan state as JSON for the client display,
/// ASCII-escaped so the text holds <c>\uXXXX</c> escapes rather than raw
/// non-ASCII characters.
/// </summary>
public static class SeasonPlanStateWriter
{
    /// <summary>
    /// The default encoder already escapes HTML-sensitive and most non-ASCII characters, and
    /// compact output keeps the payload small.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        Encoder = JavaScriptEncoder.Default,
        WriteIndented = false
    };

    public static string WritePublic(SeasonPlanEngine engine, DateTime utcNow)
    {
        // Evaluate first so a stage that just crossed its gate is reported
        // unlocked in the same write.
        if (engine.Enabled)
        {
            engine.EvaluateConditions(utcNow);
        }

        // The copies are made inside Store.Read while its lock is held, so the stage loop below
        // works on one consistent view. Only level values are kept, because character names are
        // never reported.
        var snap = engine.Store.Read(d => (
            Unlocked: new Dictionary<string, DateTime>(d.UnlockedStages,
                StringComparer.OrdinalIgnoreCase),
            Reasons: new Dictionary<string, string>(d.UnlockReasons,
                StringComparer.OrdinalIgnoreCase),
            Bosses: new Dictionary<string, int>(d.BossKills, StringComparer.OrdinalIgnoreCase),
            Levels: d.CharacterLevels.Values.ToList()));

        // One entry per SeasonFeatureGate member, keyed by the member's name, so renaming a member
        // changes the JSON key clients read.
        var features = Enum.GetValues<SeasonFeatureGate>()
            .ToDictionary(g => g.ToString(), g => engine.IsFeatureUnlocked(g, utcNow));

        var stages = engine.Configuration.Stages.Select(s =>
        {
            // When the stage is not unlocked, at is default and is never used.
            var unlocked = snap.Unlocked.TryGetValue(s.Id, out var at);
            snap.Reasons.TryGetValue(s.Id, out var reason);
            // A blank RequiredBossId, or a boss with no recorded kills, yields 0. Ids are trimmed
            // before lookup and matched case-insensitively.
            var bossKills = !string.IsNullOrWhiteSpace(s.RequiredBossId)
                            && snap.Bosses.TryGetValue(s.RequiredBossId.Trim(), out var k)
                ? k
                : 0;
            // With levels [50, 120, 200] and RequiredPlayerLevel 100 this gives 2. A requirement
            // of 0 reports 0, not the character count.
            var playersLevel = s.RequiredPlayerLevel > 0
                ? snap.Levels.Count(l => l >= s.RequiredPlayerLevel)
                : 0;

            // These property names become the JSON keys verbatim. unlockAtUnixMs is when the stage
            // actually unlocked, while unlockAtUtcMs is its configured date gate, and both are
            // null when absent.
            return new
            {
                id = s.Id,
                nameEn = s.NameEn,
                nameVi = s.NameVi,
                descriptionEn = s.DescriptionEn,
                descriptionVi = s.DescriptionVi,
                unlocks = s.Unlocks.Select(u => u.ToString()).ToList(),
                unlocked,
                unlockAtUnixMs = unlocked ? (long?)ToMs(at) : null,
                unlockReason = reason ?? string.Empty,
                unlockAtUtcMs = s.UnlockAtUtc is { } at2 ? (long?)ToMs(at2) : null,
                requiredBossId = s.RequiredBossId,
                requiredBossKills = s.RequiredBossKills,
                bossKills,
                requiredPlayerLevel = s.RequiredPlayerLevel,
                requiredPlayersCount = s.RequiredPlayersCount,
                playersLevel,
                maxBoxLevel = s.MaxBoxLevel
            };
        }).ToList();

        var json = JsonSerializer.Serialize(new
        {
            schemaVersion = 1,
            enabled = engine.Enabled,
            utcNow = ToMs(utcNow),
            maxBoxLevel = engine.GetCurrentMaxBoxLevel(utcNow),
            features,
            stages
        }, JsonOptions);

        return EscapeNonAscii(json);
    }

    /// <summary>
    /// Forcing Utc kind means an Unspecified or Local value is read as UTC without shifting, so the
    /// Unix epoch maps to 0.
    /// </summary>
    private static long ToMs(DateTime utc)
        => new DateTimeOffset(DateTime.SpecifyKind(utc, DateTimeKind.Utc)).ToUnixTimeMilliseconds();

    /// <summary>
    /// Escapes every non-ASCII UTF-16 code unit as <c>\uXXXX</c>.
    /// </summary>
    private static string EscapeNonAscii(string json)
    {
        var sb = new System.Text.StringBuilder(json.Length);
        foreach (var ch in json)
        {
            if (ch <= 0x7F) sb.Append(ch);
            else sb.Append("\\u").Append(((int)ch).ToString("x4"));
        }

        return sb.ToString();
    }
}
