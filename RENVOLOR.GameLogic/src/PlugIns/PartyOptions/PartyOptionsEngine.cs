/*
 * Keeps party advertisements in memory, keyed by leader name, and answers join requests against
 * them. SetAdvertisement and RemoveAdvertisement change the shared dictionary and then rewrite the
 * full public snapshot list through the store. In that list, passwords are replaced by a
 * HasPassword flag. FindByPassword searches all ads for a typed password, while PlanSpotJoin looks
 * up one named leader. Both check the enabled flags, reject players already in a party, clamp the
 * supplied password the same way stored passwords are clamped, and end with a shared eligibility
 * check that sets the out match only on Ok.
 */
using System.Collections.Concurrent;

namespace RENVOLOR.GameLogic.PlugIns.PartyOptions;

/// <summary>In-memory party advertisement engine with snapshot persistence and public ad lookup API.</summary>
public sealed class PartyOptionsEngine {
    /// <summary>
    /// Keys are trimmed leader names compared ignoring case, so "LEADER" and "leader " address the
    /// same advertisement.
    /// </summary>
    private readonly ConcurrentDictionary<string, PartyAdvertisement> _ads =
        new(StringComparer.OrdinalIgnoreCase);

    public PartyOptionsEngine(PartyOptionsConfiguration configuration, PartyOptionsStore store, bool enabled) {
        Configuration = configuration;
        Store = store;
        Enabled = enabled;
    }

    public PartyOptionsConfiguration Configuration { get; }

    public PartyOptionsStore Store { get; }

    /// <summary>Whether the plug-in is enabled for this world configuration.</summary>
    public bool Enabled { get; }

    /// <summary>Publishes or replaces an advertisement; password is truncated to <see cref="PartyOptionsConfiguration.MaxPasswordLength"/>.</summary>
    public void SetAdvertisement(PartyAdvertisement ad) {
        // Blank leader names are dropped without storing anything or flushing the snapshot.
        if (string.IsNullOrWhiteSpace(ad.LeaderName))
            return;

        // Truncation changes the caller's object: with MaxPasswordLength 8, "abcdefghij" is stored
        // as "abcdefgh", which matches how typed passwords are clamped later.
        if (!string.IsNullOrEmpty(ad.Password) && ad.Password.Length > Configuration.MaxPasswordLength)
            ad.Password = ad.Password[..Configuration.MaxPasswordLength];

        // Replaces any existing ad under the same key; the stored LeaderName property keeps its
        // original spacing, since only the key is trimmed.
        _ads[ad.LeaderName.Trim()] = ad;
        FlushPublicSnapshot();
    }

    /// <summary>Removes the advertisement for the given leader if present.</summary>
    public bool RemoveAdvertisement(string leaderName) {
        if (string.IsNullOrWhiteSpace(leaderName))
            return false;

        // The store is written only when an advertisement was actually removed.
        bool removed = _ads.TryRemove(leaderName.Trim(), out _);
        if (removed)
            FlushPublicSnapshot();
        return removed;
    }

    /// <summary>Ordered list (most recent first) of active advertisements.</summary>
    public IReadOnlyList<PartyAdvertisement> ListAdvertisements() =>
        [.. _ads.Values.OrderByDescending(a => a.UpdatedAtUtc)];

    /// <summary>Gets an advertisement by leader name for server-side spot party plans.</summary>
    public PartyAdvertisement? GetAdvertisement(string leaderName) =>
        string.IsNullOrWhiteSpace(leaderName) || !_ads.TryGetValue(leaderName.Trim(), out PartyAdvertisement? ad) ? null : ad;

    /// <summary>Finds an advertisement matching the given password and the player's eligibility.</summary>
    public PartyJoinCheckResult FindByPassword(string password, int playerLevel, bool hasParty, out PartyAdvertisement? match) {
        match = null;
        if (!Enabled || !Configuration.AllowPasswordJoin)
            return PartyJoinCheckResult.Disabled;

        if (hasParty)
            return PartyJoinCheckResult.AlreadyInParty;

        // A null or whitespace password becomes empty and returns NotFound before any search.
        string trimmed = ClampPassword(password?.Trim() ?? string.Empty);
        if (trimmed.Length == 0)
            return PartyJoinCheckResult.NotFound;

        // Ordinal comparison makes passwords case-sensitive. If several ads share a password, the
        // one taken follows dictionary enumeration order, not UpdatedAtUtc.
        PartyAdvertisement? first = _ads.Values.FirstOrDefault(a =>
            !string.IsNullOrEmpty(a.Password) && string.Equals(a.Password, trimmed, StringComparison.Ordinal));

        if (first is null)
            return PartyJoinCheckResult.NotFound;

        // The ad was picked by this same password, so its password check passes here; fullness and
        // level decide the result.
        PartyJoinCheckResult result = CheckEligibility(first, playerLevel, trimmed);
        if (result == PartyJoinCheckResult.Ok)
            match = first;
        return result;
    }

    /// <summary>Finds the advertisement eligible for the given player at the given hunting spot (password optional).</summary>
    public PartyJoinCheckResult PlanSpotJoin(string leaderName, string? password, int playerLevel, bool hasParty, out PartyAdvertisement? match) {
        match = null;

        // Typed passwords need AllowPasswordJoin; automatic spot grouping needs AllowAutoSpotParty.
        bool hasTypedPassword = !string.IsNullOrWhiteSpace(password?.Trim());

        // A whitespace-only password counts as none, so AllowAutoSpotParty rather than
        // AllowPasswordJoin governs that request.
        if (!Enabled || (hasTypedPassword ? !Configuration.AllowPasswordJoin : !Configuration.AllowAutoSpotParty))
            return PartyJoinCheckResult.Disabled;

        if (hasParty)
            return PartyJoinCheckResult.AlreadyInParty;

        PartyAdvertisement? ad = GetAdvertisement(leaderName);
        if (ad is null)
            return PartyJoinCheckResult.NotFound;

        // Without a typed password the supplied value is empty, so an ad with a password returns
        // WrongPassword, while an open ad can be joined.
        PartyJoinCheckResult result = CheckEligibility(ad, playerLevel, ClampPassword(password?.Trim() ?? string.Empty));
        if (result == PartyJoinCheckResult.Ok)
            match = ad;
        return result;
    }

    /// <summary>
    /// Cuts input to MaxPasswordLength characters so typed text compares equal to passwords
    /// shortened in SetAdvertisement.
    /// </summary>
    private string ClampPassword(string text) =>
        text.Length > Configuration.MaxPasswordLength ? text[..Configuration.MaxPasswordLength] : text;

    private static PartyJoinCheckResult CheckEligibility(PartyAdvertisement ad, int playerLevel, string suppliedPassword) {
        // Checks run in this order, so a full party reports PartyFull even when level and password
        // would also fail; for example, MemberCount 5 with MaxSize 5 gives PartyFull.
        if (ad.MemberCount >= ad.MaxSize)
            return PartyJoinCheckResult.PartyFull;

        // MaxLevel 0 disables the upper bound: with MinLevel 50 and MaxLevel 0, level 400 passes
        // and level 49 fails.
        if (playerLevel < ad.MinLevel || (ad.MaxLevel > 0 && playerLevel > ad.MaxLevel))
            return PartyJoinCheckResult.LevelOutOfRange;

        if (!string.IsNullOrEmpty(ad.Password) && !string.Equals(ad.Password, suppliedPassword, StringComparison.Ordinal))
            return PartyJoinCheckResult.WrongPassword;

        return PartyJoinCheckResult.Ok;
    }

    private void FlushPublicSnapshot() {
        // Builds the public copies most recent first; the password itself is never copied, only
        // whether one is set.
        var snapshots = _ads.Values
            .OrderByDescending(a => a.UpdatedAtUtc)
            .Select(a => new PartyAdSnapshot {
                LeaderName = a.LeaderName,
                MapName = a.MapName,
                SpotName = a.SpotName,
                MinLevel = a.MinLevel,
                MaxLevel = a.MaxLevel,
                HasPassword = !string.IsNullOrEmpty(a.Password),
                MemberCount = a.MemberCount,
                MaxSize = a.MaxSize,
                UpdatedAtUtc = a.UpdatedAtUtc,
            })
            .ToList();

        // The whole list goes to the store on every change, not just the changed ad.
        Store.SaveAds(snapshots);
    }
}
