/*
 * Handles test top-ups: a package catalogue, order creation for a game account, and a Stripe
 * webhook. Order creation checks that the provider is enabled, then verifies the login name and
 * password against the account's BCrypt hash before the store creates the order. Stripe orders not
 * yet credited return a checkout URL, while other orders return a summary. The checkout and store
 * services are looked up from the service provider on each property access.
 */
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace RENVOLOR.Web.AdminPanel.API;

[ApiController]
[Route("api/website/test-topup")]
[RequestSizeLimit(2 * 1024)]
[ResponseCache(NoStore = true, Location = ResponseCacheLocation.None)]
public sealed class WebsiteTestTopUpController(
        IServiceProvider services, IPersistenceContextProvider persistence,
        IDataSource<RENVOLOR.DataModel.Configuration.GameConfiguration> configurations) : ControllerBase
{
    /// <summary>
    /// Each access resolves the service anew, and the null-forgiving operator assumes both services
    /// are registered.
    /// </summary>
    private RENVOLOR.Web.AdminPanel.Services.WebsiteStripeTestCheckout Stripe =>
        (RENVOLOR.Web.AdminPanel.Services.WebsiteStripeTestCheckout)services.GetService(typeof(RENVOLOR.Web.AdminPanel.Services.WebsiteStripeTestCheckout))!; private RENVOLOR.Web.AdminPanel.Services.WebsiteTestTopUpStore Store =>
        (RENVOLOR.Web.AdminPanel.Services.WebsiteTestTopUpStore)services.GetService(typeof(RENVOLOR.Web.AdminPanel.Services.WebsiteTestTopUpStore))!;

    [AllowAnonymous]
    [HttpGet("catalogue")]
    public IActionResult Catalogue()
    {
        // Packages are listed only when at least one provider is enabled, otherwise an empty
        // array.
        var bank = Store.PublicSettings.BankSimulationEnabled;
        var card = Stripe.Enabled;
        return Ok(new { Presentation = bank || card, Bank = bank, Card = card, Packages = bank || card ? Store.Settings.Packages : [] });
    }

    [Authorize(AuthenticationSchemes = "Cookies,RENVOLOR.ApiKey", Policy = "Admin.AuthenticatedOperator")]
    [HttpPost("orders")]
    public async Task<IActionResult> CreateAsync([FromBody] TestTopUpOrderRequest request)
    {
        // Provider must be exactly "bank" or "stripe" (case-sensitive) and that provider must be
        // enabled. Anything else gets 403 "disabled".
        if ((request.Provider == "bank" && !Store.PublicSettings.BankSimulationEnabled)
            || (request.Provider == "stripe" && !Stripe.Enabled)
            || request.Provider is not ("bank" or "stripe"))
        {
            return StatusCode(StatusCodes.Status403Forbidden, new { Error = "disabled" });
        }
        // Login names must be 1–10 characters and passwords 1–20. Values outside these ranges get
        // the same 401 as wrong credentials.
        if (request.LoginName is not { Length: > 0 and <= 10 } || request.Password is not { Length: > 0 and <= 20 })
        {
            return Unauthorized(new { Error = "login" });
        }
        var cancellationToken = HttpContext.RequestAborted;
        var configuration = await configurations.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
        using var players = persistence.CreateNewPlayerContext(configuration);
        var account = await players.GetAccountByLoginNameAsync(request.LoginName, cancellationToken).ConfigureAwait(false);
        // Unknown, bot, banned or hash-less accounts and wrong passwords all return the identical
        // "login" error, so the response does not reveal which check failed.
        if (account is null || account.IsBot || account.State is AccountState.Banned or AccountState.TemporarilyBanned
                || string.IsNullOrEmpty(account.PasswordHash)
                || !BCrypt.Net.BCrypt.Verify(request.Password, account.PasswordHash, hashType: BCrypt.Net.HashType.SHA384))
        {
            return Unauthorized(new { Error = "login" });
        }
        // A null result from TryCreate means the store refused the operation or package, which is
        // reported as 400 "order".
        var order = Store.TryCreate(account.GetId(), request.OperationId, request.PackageId, request.Provider, Stripe.Enabled);
        if (order is null)
        {
            return BadRequest(new { Error = "order" });
        }
        // An already credited Stripe order skips checkout and falls through to the summary below.
        if (order.Provider == "stripe" && !order.CreditedAt.HasValue)
        {
            try
            {
                // A null session from the checkout service is reported like a failed call.
                if (await Stripe.CreateAsync(order, cancellationToken).ConfigureAwait(false) is not { } session)
                {
                    return BadRequest(new { Error = "checkout" });
                }
                return Ok(new { CheckoutUrl = session.AbsoluteUri });
            }
            catch (Exception exception) when (exception is HttpRequestException or OperationCanceledException or System.Text.Json.JsonException)
            {
                // Network, cancellation and JSON failures all become 400 "checkout". Other
                // exceptions propagate.
                return BadRequest(new { Error = "checkout" });
            }
        }
        return Ok(new { order.Id, order.Package.PriceVnd, order.Reference, Credited = order.CreditedAt.HasValue });
    }

    /// <summary>
    /// Anonymous because the caller authenticates with the signature header, which is passed to
    /// HandleWebhookAsync. The 128 KB limit replaces the class-wide 2 KB.
    /// </summary>
    [AllowAnonymous, HttpPost("stripe/webhook"), RequestSizeLimit(128 * 1024)]
    public async Task<IActionResult> StripeWebhookAsync()
    {
        var signature = Request.Headers["Stripe-Signature"].ToString();
        // Requires a non-empty signature header of at most 4096 characters before the body is
        // read.
        if (signature is not { Length: > 0 and <= 4096 })
        {
            return BadRequest();
        }
        // The body is buffered so the exact raw bytes can be passed on with the signature.
        using var buffer = new MemoryStream();
        await Request.Body.CopyToAsync(buffer, HttpContext.RequestAborted).ConfigureAwait(false);
        // Rechecks the size after copying in case the body was larger than the declared limit.
        if (buffer.Length > 128 * 1024)
        {
            return BadRequest();
        }
        var status = await Stripe.HandleWebhookAsync(buffer.ToArray(), signature, HttpContext.RequestAborted).ConfigureAwait(false);
        // Returns whatever status code the checkout service decided, unchanged.
        return StatusCode(status);
    }
}
