namespace RENVOLOR.GameLogic.PlugIns.Vip;

/// <summary>Checks the VIP configuration and quotes a purchase of one level's offer.</summary>
public sealed class VipRules(VipConfiguration configuration, VipStateStore store)
{
    /// <summary>The longest offer, in days.</summary>
    public const int MaxDays = 3650;

    /// <summary>The longest level name.</summary>
    public const int MaxNameLength = 120;

    /// <summary>
    /// Whether the levels can be sold: positive unique ids, bounded names, no negative bonuses, and
    /// offers of 1 to <see cref="MaxDays"/> days, each length once, at no negative price.
    /// </summary>
    public static bool ValidConfiguration(VipConfiguration? configuration)
        => configuration?.Levels is { } levels
           && levels.All(level => level is { Id: > 0, ExperiencePercent: >= 0, ZenPercent: >= 0, DailyCoins: >= 0, Offers: not null }
                                  && level.NameEn is { Length: > 0 and <= MaxNameLength }
                                  && level.NameVi is { Length: <= MaxNameLength }
                                  && level.Offers.All(offer => offer is { Days: > 0 and <= MaxDays, Price: >= 0 })
                                  && level.Offers.Select(offer => offer.Days).Distinct().Count() == level.Offers.Count)
           && levels.Select(level => level.Id).Distinct().Count() == levels.Count;

    /// <summary>
    /// Quotes the offer of <paramref name="days"/> days of level <paramref name="levelId"/>. An
    /// active membership is extended from its end; the plan keeps that end so a later change is
    /// noticed.
    /// </summary>
    public VipQuote Quote(string loginName, int levelId, int days, long balance, DateTime nowUtc)
    {
        if (!configuration.Enabled)
        {
            return new(VipRuleResult.Disabled);
        }

        if (string.IsNullOrWhiteSpace(loginName) || !ValidConfiguration(configuration)
            || configuration.Levels.SingleOrDefault(level => level.Id == levelId) is not { } level
            || level.Offers.SingleOrDefault(offer => offer.Days == days) is not { } offer)
        {
            return new(VipRuleResult.Invalid);
        }

        if (balance < offer.Price)
        {
            return new(VipRuleResult.InsufficientCoins);
        }

        var name = loginName.Trim().ToUpperInvariant();
        DateTime? previousUntil;
        lock (store.SyncRoot)
        {
            previousUntil = store.Data.Memberships.TryGetValue(name, out var membership) && membership.UntilUtc > nowUtc
                ? membership.UntilUtc
                : null;
        }

        var until = (previousUntil ?? nowUtc).AddDays(days);
        return new(VipRuleResult.Ok, new VipPurchasePlan(name, levelId, days, offer.Price, offer.CoinType, nowUtc, previousUntil, until));
    }
}
