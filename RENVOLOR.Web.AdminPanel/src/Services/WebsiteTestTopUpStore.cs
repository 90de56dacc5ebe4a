using System.Text.Json;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Interfaces;
using RENVOLOR.Web.AdminPanel.Operations;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>
/// Store for the test top-up feature.
/// Keeps the coin packages and the top-up orders, paid through the simulated bank transfer or through Stripe, in the persistent state file.
/// </summary>
/// <param name="state">Persistent <see cref="RenvolorStateStore"/> the settings and orders are kept in.</param>
/// <param name="audit">Optional demo gate - <c>IsDemo</c> makes the whole feature available.</param>
/// <param name="time">Clock for order stamps; the system clock when omitted.</param>
/// <param name="resolveTimeZone">Time zone of the host day; the host's configured zone when omitted.</param>
internal sealed class WebsiteTestTopUpStore(RenvolorStateStore state, AdminAuditSettings? audit = null, TimeProvider? time = null, Func<TimeZoneInfo>? resolveTimeZone = null)
{
    private const string SettingsSection = "websiteTestTopUp";
    private const string OrdersSection = "websiteTestTopUpOrders";
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);
    private readonly RenvolorStateStore _state = state;
    private readonly AdminAuditSettings? _audit = audit;
    /// <summary>
    /// One lock guards every read-modify-write of the state sections, so two concurrent requests
    /// cannot both read the same orders and have one write drop the other's change.
    /// </summary>
    private readonly object _gate = new();
    private readonly TimeProvider _time = time ?? TimeProvider.System;
    private readonly Func<TimeZoneInfo> _resolveTimeZone = resolveTimeZone ?? new Func<TimeZoneInfo>(HostSettings.CurrentTimeZone);

    /// <summary>True only on a demo host.</summary>
    public bool CanRun => _audit is { IsDemo: true };

    /// <summary>On-disk JSON file (next to the other state files).</summary>
    public string StatePath => _state.FilePath;

    /// <summary>
    /// Read from the state file on every access. Empty when the section has never been saved.
    /// </summary>
    public TestTopUpSettings Settings =>
        _state.ReadSection<TestTopUpSettings>(SettingsSection, JsonOptions) ?? TestTopUpSettings.Empty;

    /// <summary>
    /// Outside Demo, or while the bank simulation is off, callers only ever see the empty settings.
    /// </summary>
    public TestTopUpSettings PublicSettings => !CanRun || !Settings.BankSimulationEnabled ? TestTopUpSettings.Empty : Settings;

    public void SaveSettings(TestTopUpSettings settings)
    {
        ArgumentNullException.ThrowIfNull(settings);
        // Accepted ranges: 1-10 orders per player per day, at most 24 packages (a null list fails
        // here), ids of 1-32 ASCII letters, digits or hyphens, unique by ordinal comparison,
        // non-blank names up to 100 characters, a price of 1-99,999,999 VND, 1-1,000,000 coins,
        // and a defined coin type.
        if (settings.OrdersPerPlayerPerDay is < 1 or > 10 || settings.Packages is not { Length: <= 24 }
            || settings.Packages.Any(p => p is null || p.Id is not { Length: > 0 and <= 32 } || p.Id.Any(c => !char.IsAsciiLetterOrDigit(c) && c != '-')
                || string.IsNullOrWhiteSpace(p.EnglishName) || p.EnglishName.Length > 100 || string.IsNullOrWhiteSpace(p.VietnameseName)
                || p.VietnameseName.Length > 100 || p.PriceVnd is < 1 or > 99_999_999 || p.Coins is < 1 or > 1_000_000
                || !Enum.IsDefined(p.CoinType))
            || settings.Packages.Select(p => p.Id).Distinct(StringComparer.Ordinal).Count() != settings.Packages.Length)
            throw new ArgumentException("Invalid test top-up settings.", nameof(settings));
        // Takes the same lock as the order writes.
        lock (_gate) _state.WriteSection(SettingsSection, settings, JsonOptions);
    }

    /// <summary>
    /// Creates a pending order. <paramref name="operation"/> - the form's idempotency token:
    /// a retried POST (connection back-off, double-click) returns the same order.
    /// Refused outside Demo, when the chosen provider is not enabled, for the wrong account, for an unknown package, or once the player's
    /// daily cap is reached; idempotency outranks the cap (an existing operation always returns).
    /// </summary>
    public TestTopUpOrder? TryCreate(Guid account, Guid operation, string packageId, string provider = "bank", bool stripeEnabled = false)
    {
        // Empty ids are refused before any state is read.
        if (account == Guid.Empty || operation == Guid.Empty)
            return null;
        lock (_gate)
        {
            var settings = Settings;
            // Only "bank" (with the simulation on) and "stripe" (with the caller's flag) are
            // accepted. Any other provider string is refused.
            if (!CanRun || !(provider == "bank" && settings.BankSimulationEnabled) && !(provider == "stripe" && stripeEnabled))
                return null;
            var orders = ReadOrders();
            // An existing token is checked before the package and the cap. It returns the stored
            // order, even if its package has since been removed from the settings, but only for
            // the same account, package and provider. A reused token with a different request gets
            // null.
            if (orders.TryGetValue(operation, out var existing))
                return existing.AccountId == account && existing.Package.Id == packageId && existing.Provider == provider
                    ? existing : null;
            var package = settings.Packages.FirstOrDefault(p => p.Id == packageId);
            var now = _time.GetUtcNow();
            var timeZone = _resolveTimeZone();
            // The cap counts host days. At UTC+7, an order at 18:00 UTC counts on the next day.
            // Stored stamps are converted with the current zone, so changing the zone regroups
            // past orders.
            var today = HostDay(now, timeZone);
            // Every order of the account that day counts, whatever its provider or credit state.
            if (package is null || orders.Values.Count(o => o.AccountId == account && HostDay(o.CreatedAt, timeZone) == today) >= settings.OrdersPerPlayerPerDay)
                return null;
            // The order keeps its own copy of the package, so later edits to the settings do not
            // change it.
            var order = new TestTopUpOrder(operation, account, package, now, Provider: provider);
            orders[operation] = order;
            _state.WriteSection(OrdersSection, orders, JsonOptions);
            return order;
        }
    }

    /// <summary>The order by id (null outside Demo or unknown).</summary>
    public TestTopUpOrder? Find(Guid id) =>
        CanRun ? ReadOrders().GetValueOrDefault(id) : null;

    /// <summary>The most recent orders (newest first, at most 50).</summary>
    public TestTopUpOrder[] Recent() =>
        !CanRun ? [] : ReadOrders().Values.OrderByDescending(o => o.CreatedAt).Take(50).ToArray();

    public bool BindStripeSession(Guid id, string session)
    {
        lock (_gate)
        {
            var orders = ReadOrders();
            // Binding checks neither the Demo gate nor the settings.
            if (!orders.TryGetValue(id, out var order) || order.Provider != "stripe") return false;
            // The first session wins. Binding the same one again succeeds, a different one fails.
            if (order.StripeSessionId is not null) return order.StripeSessionId == session;
            orders[id] = order with { StripeSessionId = session };
            _state.WriteSection(OrdersSection, orders, JsonOptions);
            return true;
        }
    }

    public bool BindStripePayment(Guid id, string intent)
    {
        lock (_gate)
        {
            var orders = ReadOrders();
            // A payment intent needs a bound session first and may belong to one order only.
            if (!orders.TryGetValue(id, out var order) || order.Provider != "stripe" || order.StripeSessionId is null
                || orders.Values.Any(other => other.Id != id && other.PaymentIntent == intent)) return false;
            if (order.PaymentIntent is not null) return order.PaymentIntent == intent;
            orders[id] = order with { PaymentIntent = intent };
            _state.WriteSection(OrdersSection, orders, JsonOptions);
            return true;
        }
    }

    /// <summary>Flagged Stripe test payments: the payment intent and the reason it was flagged.</summary>
    public IReadOnlyDictionary<string, string> StripeFlags() =>
        _state.ReadSection<Dictionary<string, string>>("websiteStripeTestFlags", JsonOptions) ?? new(StringComparer.Ordinal);

    public void FlagStripePayment(string intent, string reason)
    {
        lock (_gate)
        {
            // The first reason recorded for an intent is kept. Later flags for it change nothing.
            var flags = new Dictionary<string, string>(StripeFlags(), StringComparer.Ordinal);
            if (flags.TryAdd(intent, reason)) _state.WriteSection("websiteStripeTestFlags", flags, JsonOptions);
        }
    }

    /// <summary>Marks an order credited (written once). Silently ignores unknown ids.</summary>
    public void MarkCredited(Guid id)
    {
        lock (_gate)
        {
            var orders = ReadOrders();
            // The credit stamp is written once. A repeated call keeps the first time.
            if (!orders.TryGetValue(id, out var order) || order.CreditedAt is not null)
                return;
            orders[id] = order with { CreditedAt = _time.GetUtcNow() };
            _state.WriteSection(OrdersSection, orders, JsonOptions);
        }
    }

    /// <summary>Calendar day of a moment in the given time zone.</summary>
    private static DateOnly HostDay(DateTimeOffset stamp, TimeZoneInfo zone) =>

        DateOnly.FromDateTime(TimeZoneInfo.ConvertTime(stamp, zone).DateTime);

    /// <summary>
    /// An absent section reads as no orders.
    /// </summary>
    private Dictionary<Guid, TestTopUpOrder> ReadOrders() =>
        _state.ReadSection<Dictionary<Guid, TestTopUpOrder>>(OrdersSection, JsonOptions) ?? [];
}
