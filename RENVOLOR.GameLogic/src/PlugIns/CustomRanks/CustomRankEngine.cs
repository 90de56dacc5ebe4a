/*
 * Decides which configured tiers a character has unlocked and which one is active. Qualifies tests
 * one tier against the subject's stats and the stored achievement keys. GetUnlockedTiers filters
 * and orders the configured tiers with it. ResolveActiveTier and TrySelectRank both build on that
 * ordered list, and the manual pick lives in the shared store.
 */
namespace RENVOLOR.GameLogic.PlugIns.CustomRanks;

/// <summary>
/// Resolves unlocked rank tiers and selection.
/// </summary>
public sealed class CustomRankEngine
{
    private readonly CustomRankConfiguration _config;
    private readonly CustomRankStore _store;

    public CustomRankEngine(CustomRankConfiguration config, CustomRankStore store)
    {
        _config = config;
        _store = store;
    }

    /// <summary>Tier qualifies when every configured minimum is satisfied.</summary>
    public static bool Qualifies(CustomRankTierConfig tier, CustomRankSubject subject,
        CustomRankCharacterRecord? record)
    {
        // A disabled or blank-id tier never unlocks, and a blank id also could not be matched by a
        // selection.
        if (!tier.Enabled || string.IsNullOrWhiteSpace(tier.Id))
            return false;
        // A minimum of zero or less switches that check off. For example, veteran (MinLevel 350,
        // MinResets 1) fails for a level 400 character with 0 resets.
        if (tier.MinLevel > 0 && subject.Level < tier.MinLevel)
            return false;
        if (tier.MinMasterLevel > 0 && subject.MasterLevel < tier.MinMasterLevel)
            return false;
        if (tier.MinResets > 0 && subject.Resets < tier.MinResets)
            return false;
        if (tier.MinVipLevel > 0 && subject.VipLevel < tier.MinVipLevel)
            return false;
        if (tier.MinMissionsClaimed > 0 && subject.MissionsClaimed < tier.MinMissionsClaimed)
            return false;
        if (tier.MinArenaRating > 0 && subject.ArenaRating < tier.MinArenaRating)
            return false;
        // The key is trimmed and compared ignoring case. With no stored record, a tier that needs
        // a key fails.
        if (!string.IsNullOrWhiteSpace(tier.RequiredAchievementKey)) {
            var required = tier.RequiredAchievementKey.Trim();
            if (record is null || !record.AchievementKeys.Any(k =>
                    string.Equals(k, required, StringComparison.OrdinalIgnoreCase)))
                return false;
        }

        return true;
    }

    /// <summary>Unlocked enabled tiers sorted by descending Priority (ties by Id).</summary>
    public IReadOnlyList<CustomRankTierConfig> GetUnlockedTiers(CustomRankSubject subject)
    {
        var record = _store.GetCharacter(subject.CharacterName);
        // A null tier list counts as empty. Ties on priority are broken by id ignoring case, so
        // "Alpha" sorts before "beta" and index 0 is always the top tier.
        return (_config.Tiers ?? new List<CustomRankTierConfig>())
            .Where(t => Qualifies(t, subject, record))
            .OrderByDescending(t => t.Priority)
            .ThenBy(t => t.Id, StringComparer.OrdinalIgnoreCase)
            .ToList();
    }

    /// <summary>
    /// Manual pick when unlocked; otherwise the highest-priority unlocked tier.
    /// </summary>
    public CustomRankTierConfig? ResolveActiveTier(CustomRankSubject subject)
    {
        var unlocked = GetUnlockedTiers(subject);
        // With nothing unlocked there is no active tier, even if a pick is stored.
        if (unlocked.Count == 0)
            return null;
        var record = _store.GetCharacter(subject.CharacterName);
        // A stored pick that is no longer unlocked is skipped but not cleared, so it applies again
        // once the tier unlocks.
        if (record is not null
            && !string.IsNullOrWhiteSpace(record.SelectedRankId)) {
            var picked = unlocked.FirstOrDefault(t =>
                string.Equals(t.Id, record.SelectedRankId, StringComparison.OrdinalIgnoreCase));
            if (picked is not null)
                return picked;
        }

        return unlocked[0];
    }

    /// <summary>Selects an unlocked rank by id; an empty id or "auto" clears the manual pick.</summary>
    public bool TrySelectRank(CustomRankSubject subject, string rankId, out string errorEn, out string errorVi)
    {
        // A null id counts as empty, which clears the pick, just like "auto".
        var clean = (rankId ?? string.Empty).Trim();
        if (clean.Length == 0 || string.Equals(clean, "auto", StringComparison.OrdinalIgnoreCase)) {
            _store.SetSelection(subject.CharacterName, string.Empty);
            errorEn = string.Empty;
            errorVi = string.Empty;
            return true;
        }

        // Only currently unlocked tiers can be picked. The tier's own Id is stored, not the
        // caller's spelling.
        var tier = GetUnlockedTiers(subject)
            .FirstOrDefault(t => string.Equals(t.Id, clean, StringComparison.OrdinalIgnoreCase));
        // The out messages are filled before the check so the failure path returns them, and they
        // are reset on success.
        errorEn = "Rank '" + clean + "' is locked or unknown.";
        errorVi = "Danh hiệu '" + clean + "' chưa được mở khóa hoặc không tồn tại.";
        if (tier is null)
            return false;
        _store.SetSelection(subject.CharacterName, tier.Id);
        errorEn = string.Empty;
        errorVi = string.Empty;
        return true;
    }
}
