using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace RENVOLOR.GameLogic.PlugIns.Marriage;

public static class MarriageStateWriter
{
    /// <remarks>
    /// Serialized with System.Text.Json rather than hand-built strings, so every
    /// string in the payload is escaped correctly, not just quotes/newlines.
    /// </remarks>
    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        Encoder = JavaScriptEncoder.Default,
        WriteIndented = false,
    };

    /// <summary>
    /// Passes no character name or action, so Player and ActionResult serialize as null and only
    /// engine-wide data is filled.
    /// </summary>
    public static string WritePublic(
        MarriageEngine engine,
        DateTime utcNow) =>
        WriteInternal(engine, characterName: null, bonusActiveNow: false, utcNow, actionResult: null, messageEn: null, messageVi: null);

    /// <summary>
    /// A blank or whitespace name skips the per-player lookups. Player is still written for any
    /// non-null name, so an empty name yields an unmarried player with no proposals.
    /// </summary>
    public static string WritePlayerState(
        MarriageEngine engine,
        string? characterName,
        bool bonusActiveNow,
        DateTime utcNow,
        string? actionResult = null,
        string? messageEn = null,
        string? messageVi = null) =>
        WriteInternal(engine, characterName, bonusActiveNow, utcNow, actionResult, messageEn, messageVi);

    private static string WriteInternal(
        MarriageEngine engine,
        string? characterName,
        bool bonusActiveNow,
        DateTime utcNow,
        string? actionResult,
        string? messageEn,
        string? messageVi)
    {
        MarriageConfiguration configuration = engine.Configuration;
        IReadOnlyList<MarriageCoupleEntry> allCouples = engine.AllCouples();

        MarriageCoupleEntry? myCouple = null;
        string? partner = null;
        PendingMarriageProposal? incoming = null;
        PendingMarriageProposal? outgoing = null;
        if (!string.IsNullOrWhiteSpace(characterName))
        {
            myCouple = engine.GetCoupleOf(characterName);
            // The partner is whichever side of the couple is not this character, compared
            // case-insensitively. If the name matches PartnerAName, PartnerBName is returned;
            // otherwise PartnerAName is.
            partner = myCouple is null
                ? null
                : string.Equals(myCouple.PartnerAName, characterName, StringComparison.OrdinalIgnoreCase)
                    ? myCouple.PartnerBName
                    : myCouple.PartnerAName;
            incoming = engine.GetIncomingProposal(characterName, utcNow);
            outgoing = engine.GetOutgoingProposal(characterName, utcNow);
        }

        // Each configured default title gets {spouse} replaced by the partner's name, so
        // "{spouse}'s love" becomes "B's love". With no partner, the title is empty.
        string defaultTitleEn = partner is null
            ? string.Empty
            : configuration.DefaultTitleEn.Replace("{spouse}", partner, StringComparison.Ordinal);
        string defaultTitleVi = partner is null
            ? string.Empty
            : configuration.DefaultTitleVi.Replace("{spouse}", partner, StringComparison.Ordinal);
        // A non-blank custom title overrides both language defaults, so TitleEn and TitleVi are
        // then identical.
        string titleEn = string.IsNullOrWhiteSpace(myCouple?.CustomTitle) ? defaultTitleEn : myCouple!.CustomTitle!;
        string titleVi = string.IsNullOrWhiteSpace(myCouple?.CustomTitle) ? defaultTitleVi : myCouple!.CustomTitle!;

        // Couples keeps only the first 100 entries from AllCouples. Days counts the whole days
        // since marriage, floored and clamped at zero, so 2.9 days gives 2 and a marriage date
        // after utcNow gives 0.
        var payload = new
        {
            Version = 1,
            Enabled = engine.Enabled,
            ServerTimeMs = ToMs(utcNow),
            Config = new
            {
                MinimumLevel = configuration.MinimumLevel,
                RequireCeremonyLocation = configuration.RequireCeremonyLocation,
                CeremonyMapNumber = configuration.CeremonyMapNumber,
                CeremonyX = configuration.CeremonyX,
                CeremonyY = configuration.CeremonyY,
                CeremonyRadius = configuration.CeremonyRadius,
                CeremonyZenCost = configuration.CeremonyZenCost,
                AllowCustomTitle = configuration.AllowCustomTitle,
                CoupleExpBonusPercent = configuration.CoupleExpBonusPercent,
                CoupleDefenseBonus = configuration.CoupleDefenseBonus,
                DivorceZenFee = configuration.DivorceZenFee,
                RemarryCooldownHours = configuration.RemarryCooldownHours,
                AllowSpouseWarp = configuration.AllowSpouseWarp,
            },
            Player = characterName is null
                ? null
                : new
                {
                    Name = characterName,
                    IsMarried = myCouple is not null,
                    Partner = partner,
                    TitleEn = titleEn,
                    TitleVi = titleVi,
                    CustomTitle = myCouple?.CustomTitle ?? string.Empty,
                    MarriedAt = myCouple is null ? 0 : ToMs(myCouple.MarriedAtUtc),
                    Defending = bonusActiveNow,
                    IncomingProposer = incoming?.ProposerName,
                    OutgoingTarget = outgoing?.TargetName,
                },
            Couples = allCouples
                .Take(100)
                .Select(c => new
                {
                    Id = c.Id,
                    PartnerA = c.PartnerAName,
                    PartnerB = c.PartnerBName,
                    CustomTitle = c.CustomTitle,
                    MarriedAt = ToMs(c.MarriedAtUtc),
                    Days = Math.Max(0, (int)Math.Floor((utcNow - c.MarriedAtUtc).TotalDays)),
                })
                .ToList(),
            ActionResult = actionResult is null
                ? null
                : new
                {
                    Key = actionResult,
                    MessageEn = messageEn,
                    MessageVi = messageVi,
                },
        };

        // Escaping runs on the finished JSON, so any character above U+007F that the encoder left
        // as-is still ends up as an escape.
        return EscapeNonAscii(JsonSerializer.Serialize(payload, JsonOptions));
    }

    /// <summary>
    /// The value is stamped as UTC whatever its Kind, so a Local or Unspecified DateTime is read as
    /// UTC rather than shifted before it is converted to Unix milliseconds.
    /// </summary>
    private static long ToMs(DateTime utc) =>
        new DateTimeOffset(DateTime.SpecifyKind(utc, DateTimeKind.Utc)).ToUnixTimeMilliseconds();

    /// <remarks>
    /// Every character above U+007F is escaped to \uXXXX so the result stays pure ASCII.
    /// </remarks>
    private static string EscapeNonAscii(string json)
    {
        // Capacity starts at the input length; each escaped character adds five more characters to
        // the output.
        var builder = new StringBuilder(json.Length);
        foreach (char ch in json)
        {
            if (ch <= 0x7F)
            {
                builder.Append(ch);
            }
            else
            {
                builder.Append("\\u");
                builder.Append(((int)ch).ToString("x4"));
            }
        }

        return builder.ToString();
    }
}
