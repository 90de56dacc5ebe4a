// STAND-IN, not a Stripe client: Stripe is an outside payment service. Nothing here talks to it; no
// checkout session is ever opened, so nothing is paid through it. It keeps what it was asked to open,
// so a caller can read back what would have been sent.
using System.Collections.Concurrent;

namespace RENVOLOR.Stripe;

/// <summary>A checkout session the website asks for: one coin package of one order.</summary>
/// <param name="ClientReferenceId">The order the session pays.</param>
/// <param name="ProductName">The package name shown on the payment page.</param>
/// <param name="AmountVnd">The price, in VND.</param>
/// <param name="SuccessUrl">Where the player returns after paying.</param>
/// <param name="CancelUrl">Where the player returns after cancelling.</param>
public sealed record StripeCheckoutRequest(string ClientReferenceId, string ProductName, long AmountVnd, Uri SuccessUrl, Uri CancelUrl);

/// <summary>An opened checkout session.</summary>
/// <param name="Id">The session id Stripe gives.</param>
/// <param name="Url">The payment page.</param>
public sealed record StripeCheckoutSession(string Id, Uri Url);

/// <summary>Opens Stripe checkout sessions; the stand-in opens none.</summary>
public sealed class StripeCheckoutClient
{
    private readonly ConcurrentQueue<StripeCheckoutRequest> _requests = new();

    /// <summary>Gets the sessions asked for so far, oldest first.</summary>
    public IReadOnlyCollection<StripeCheckoutRequest> Requests => _requests.ToArray();

    /// <summary>Asks for a checkout session; the stand-in records the request and answers that none was opened.</summary>
    public Task<StripeCheckoutSession?> CreateSessionAsync(string apiKey, StripeCheckoutRequest request, CancellationToken cancellationToken)
    {
        _requests.Enqueue(request);
        return Task.FromResult<StripeCheckoutSession?>(null);
    }
}
