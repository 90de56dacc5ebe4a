using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.PlugIns.Vip;

/// <summary>
/// The outcome of a wallet purchase or removal: a <see cref="VipWalletFailure"/> status, the rule
/// that refused it, and the membership that is active after an applied purchase.
/// </summary>
public sealed record VipWalletResult(string Status, VipRuleResult? Rule = null, VipMembership? Membership = null);

/// <summary>The statuses of a <see cref="VipWalletResult"/>.</summary>
public static class VipWalletFailure
{
    /// <summary>The operation is committed.</summary>
    public const string Applied = "Applied";

    /// <summary>Refused by a rule; a retry with the same operation id is refused the same way.</summary>
    public const string Refused = "Refused";

    /// <summary>The operation id was used for another request, or the VIP state can't be explained.</summary>
    public const string Conflict = "Conflict";

    /// <summary>The outcome isn't confirmed yet; retry with the same operation id.</summary>
    public const string Pending = "Pending";

    /// <summary>The offer the client saw no longer matches the quote.</summary>
    public const string PriceChanged = "PriceChanged";
}

/// <summary>The rules' verdict on a VIP purchase.</summary>
public enum VipRuleResult
{
    Ok,
    Disabled,
    Invalid,
    InsufficientCoins,
    PriceChanged,
}

/// <summary>A purchase as quoted and held until it is paid or refused.</summary>
public sealed record VipWalletIntent(
    Guid AccountId,
    Guid OperationId,
    VipPurchasePlan Plan,
    VipMembership Membership,
    int ExperiencePercent,
    int ZenPercent,
    string NameEn,
    string NameVi,
    List<Guid> PreviousGrantIds,
    int DailyCoins,
    CashShopCoinType DailyCoinType,
    VipAdministrativeGrant? Administration);

/// <summary>The proof stored as the reason of the debit row: the intent and the three grants it created.</summary>
public sealed record VipWalletReceipt(string Kind, VipWalletIntent Intent, List<Guid> GrantIds);
