using RENVOLOR.DataModel.Configuration;

using System.Text.Json;
using System.Text.Json.Serialization;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>Administrator-controlled coin amounts for the simulated bank.</summary>
internal sealed record TestCoinPackage(
    string Id,
    string EnglishName,
    string VietnameseName,
    int PriceVnd,
    int Coins,
    // the wallet this package credits when handed to the in-game shop
    CashShopCoinType CoinType);

/// <summary>Controlled simulation switch and honest self-test offers.</summary>
internal sealed record TestTopUpSettings(
    bool BankSimulationEnabled,
    int OrdersPerPlayerPerDay,
    TestCoinPackage[] Packages)
{
    /// <summary>
    /// Defaults: the simulation is off, the limit is 3 orders per player per day, and there are no
    /// packages.
    /// </summary>
    public static TestTopUpSettings Empty { get; } = new(false, 3, []);
}

/// <summary>One pending simulated payment owned by an account.</summary>
internal sealed record TestTopUpOrder(
    Guid Id,
    Guid AccountId,
    TestCoinPackage Package,
    DateTimeOffset CreatedAt,
    DateTimeOffset? CreditedAt = null,
    // which boundary carries it: the developer bank or a Stripe checkout
    string Provider = "bank",
    string? StripeSessionId = null,
    string? PaymentIntent = null)
{
    /// <summary>
    /// "N" formatting gives "TEST-ORDER-" plus 32 hex digits with no hyphens. The bank note must
    /// match this string exactly.
    /// </summary>
    public string Reference => $"TEST-ORDER-{Id:N}";
}
