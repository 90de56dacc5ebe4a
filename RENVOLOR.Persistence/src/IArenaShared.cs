/*
 * Declares the arena state that servers share: point balances, ratings, schedules, owed guild XP,
 * presence, licences and cross-server whispers. Only the six point and rating members need an
 * implementation. Every other member has a default that does nothing or returns null or an empty
 * list, so a provider without shared storage can still satisfy the interface.
 */
namespace RENVOLOR.Persistence;

/// <summary>Arena data shared between servers: points, ratings, schedules, guild XP, presence and whispers.</summary>
public interface IArenaShared
{
    int AddPoints(string login, int points, int dailyCap, string dayKey);

    bool TrySpendPoints(string login, int points);

    void RefundPoints(string login, int points);

    int GetPoints(string login);

    void SetRating(string login, int rating);

    int? GetRating(string login);

    (Guid GuildId, string GuildName)? GuildOf(string login) => null;

    /// <summary>
    /// The default drops the schedule, so Schedules keeps returning an empty list unless both are
    /// overridden together.
    /// </summary>
    void PublishSchedule(string kind, string days, string times, DateTime? nextStartUtc)
    {
    }

    IReadOnlyList<ArenaScheduleEntry> Schedules() => Array.Empty<ArenaScheduleEntry>();

    void OweGuildXp(string reference, Guid guildId, string guildName, int xp, string reason)
    {
    }

    /// <summary>
    /// With the default OweGuildXp, owed XP is never recorded, so this default returning nothing is
    /// consistent.
    /// </summary>
    IReadOnlyList<(string Reference, Guid GuildId, string GuildName, int Xp, string Reason)> ClaimGuildXp(int max) =>
        Array.Empty<(string, Guid, string, int, string)>();

    /// <summary>
    /// With this and PublishLicensed left as no-ops, LicensedElsewhere and OnlineElsewhere also
    /// fall back to empty lists.
    /// </summary>
    void PublishOnline(string season, int serverId, IReadOnlyList<(string Login, string Character)> online)
    {
    }

    void PublishLicensed(string season, IReadOnlyCollection<string> logins)
    {
    }

    IReadOnlyList<string> LicensedElsewhere(string season) => Array.Empty<string>();

    IReadOnlyList<OnlinePresence> OnlineElsewhere(string season) => Array.Empty<OnlinePresence>();

    /// <summary>
    /// The default discards the whisper, which matches TakeCrossWhispers returning nothing by
    /// default.
    /// </summary>
    void SendCrossWhisper(string from, string fromSeason, string toSeason, string toCharacter, string text)
    {
    }

    IReadOnlyList<CrossWhisper> TakeCrossWhispers(string season) => Array.Empty<CrossWhisper>();
}
