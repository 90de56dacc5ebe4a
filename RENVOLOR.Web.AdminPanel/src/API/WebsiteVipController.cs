/*
 * Handles an account holder's own VIP state read, VIP purchase and daily coin claim. All three
 * POST routes feed one handler and differ only by an action name. The handler loads the game
 * configuration and the stored VIP plugin settings, builds a wallet, and checks the login and
 * password before answering a state read directly. Purchase and daily then take the game's account
 * reservation under a random number, re-authenticate in a fresh player context, and do their work
 * there. The reservation is released in the finally block, and every reply after login goes
 * through ReplyAsync so the body keeps one shape.
 */
using System.Security.Cryptography;
using RENVOLOR.Persistence;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.GameLogic.PlugIns.Vip;
using RENVOLOR.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>Website VIP portal. The password reaches the website runtime only as a request value.</summary>
[ApiController]
[Route("api/website/account/vip")]
[Authorize(AuthenticationSchemes = "Cookies,RENVOLOR.ApiKey", Policy = "Admin.AuthenticatedOperator")]
[RequestSizeLimit(2_048)]
public sealed class WebsiteVipController(
    IPersistenceContextProvider persistence,
    IDataSource<GameConfiguration> configurations,
    ILoginServer loginServer,
    ILogger<WebsiteVipController> logger,
    VipStateStore? state = null,
    TimeProvider? clock = null) : ControllerBase
{
    /// <summary>
    /// Tests can inject a store and a clock; otherwise the host store and the system clock are
    /// used.
    /// </summary>
    private readonly VipStateStore _state = state ?? VipStateStore.OpenHost();
    private readonly TimeProvider _clock = clock ?? TimeProvider.System;

    [HttpPost("state")]
    public Task<IActionResult> StateAsync([FromBody] WebsiteVipRequest request) =>
        HandleAsync(request, "state");

    [HttpPost("purchase")]
    public Task<IActionResult> PurchaseAsync([FromBody] WebsiteVipRequest request) =>
        HandleAsync(request, "purchase");

    [HttpPost("daily")]
    public Task<IActionResult> DailyAsync([FromBody] WebsiteVipRequest request) =>
        HandleAsync(request, "daily");

    private static async ValueTask<Account?> AuthenticateAsync(IPlayerContext context, WebsiteVipRequest request, CancellationToken cancellationToken)
    {
        // Length limits reject an empty name, a name over 10 characters, or a password over 20
        // before any account lookup runs.
        if (request.LoginName is not { Length: > 0 and <= 10 }
            || request.Password is not { Length: > 0 and <= 20 })
            return null;

        var account = await context.GetAccountByLoginNameAsync(request.LoginName, cancellationToken).ConfigureAwait(false);

        // Bots, banned or blocked accounts and accounts with no stored hash return null just like
        // a wrong password, so callers only see the one "login" error.
        if (account is not { IsBot: false, State: not AccountState.Banned and not AccountState.Blocked }
            || string.IsNullOrEmpty(account.PasswordHash))
            return null;

        return BCrypt.Net.BCrypt.Verify(request.Password, account.PasswordHash, false, BCrypt.Net.HashType.SHA384)
            ? account
            : null;
    }

    private async Task<IActionResult> HandleAsync(WebsiteVipRequest request, string action)
    {
        Response.Headers.CacheControl = "no-store";
        // An unextensible foreign operation should not keep an ASP.NET worker
        // inside the same local-account reservation as the game.
        using var deadline = CancellationTokenSource.CreateLinkedTokenSource(HttpContext.RequestAborted);
        // The 30-second limit also covers the reservation wait; when it fires, the cancellation
        // lands in the catch below and the client gets 503.
        deadline.CancelAfter(TimeSpan.FromSeconds(30));
        var cancellationToken = deadline.Token;
        // The release in finally names this same number, drawn from 256 up to int.MaxValue minus
        // one.
        var reservation = RandomNumberGenerator.GetInt32(256, int.MaxValue);
        string? login = null;

        try
        {
            var game = await configurations.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
            var stored = await PlugInSettings.ReadStoredAsync<VipConfiguration>(
                persistence, typeof(VipPlugIn), cancellationToken).ConfigureAwait(false);
            var configuration = stored.Options ?? new VipConfiguration();

            // An inactive plugin keeps its stored options but is treated as disabled for the
            // wallet and the reply.
            if (!stored.IsActive)
                configuration.Enabled = false;

            var wallet = new VipWallet(configuration, _state, game, logger);

            using var initial = persistence.CreateNewPlayerContext(game);
            var account = await AuthenticateAsync(initial, request, cancellationToken).ConfigureAwait(false);

            if (account is null)
                return Unauthorized(new { error = "login" });

            // A state read takes no reservation and answers from the first context.
            if (action == "state")
                return await ReplyAsync(configuration, wallet, initial, account, request.OperationId).ConfigureAwait(false);

            // Only purchase needs a non-empty operation id and an offer token of exactly 64 hex
            // digits; bad input gets 400 before any reservation.
            if (action == "purchase" && (request.OperationId is not { } operation || operation == Guid.Empty ||
                request.OfferToken is not { Length: 64 } grant || !grant.All(Uri.IsHexDigit)))
                return BadRequest(new { error = "vip_request" });

            // Because login is set before the reservation attempt, finally sends a release from
            // here on. If the game holds the account, the reply is the normal state body with
            // status Online.
            login = account.LoginName;

            // The account-connection reservation is the same game-owned critical section.
            if (!await loginServer.TryReserveAccountAsync(login, reservation)
                    .AsTask().WaitAsync(cancellationToken).ConfigureAwait(false))
                return await ReplyAsync(configuration, wallet, initial, account, request.OperationId, "Online").ConfigureAwait(false);

            // Re-authenticating inside the reservation returns 401 if the password changed or the
            // login now resolves to another account.
            using var owned = persistence.CreateNewPlayerContext(game);
            var current = await AuthenticateAsync(owned, request, cancellationToken).ConfigureAwait(false);

            if (current is null || current.GetId() != account.GetId())
                return Unauthorized(new { error = "login" });

            var nowUtc = _clock.GetUtcNow().UtcDateTime;

            if (action == "purchase")
            {
                // Pending coins are applied and saved first; if that fails, no purchase is tried
                // and the reply carries status Pending.
                if (!await VipPendingCoins.ApplyAsync(owned, current, nowUtc,
                        async () => await ((IContext)owned).SaveChangesAsync(cancellationToken).ConfigureAwait(false)).ConfigureAwait(false))
                    return await ReplyAsync(configuration, wallet, owned, current, request.OperationId, "Pending").ConfigureAwait(false);

                // OperationId cannot be null here because the purchase check rejected it.
                var result = await wallet.PurchaseAsync(owned, current, request.OperationId.Value, request.LevelId, request.Days, nowUtc,
                    async () => await ((IContext)owned).SaveChangesAsync(cancellationToken).ConfigureAwait(false), request.OfferToken, cancellationToken).ConfigureAwait(false);

                return await ReplyAsync(configuration, wallet, owned, current, request.OperationId, result.Status, result.Rule).ConfigureAwait(false);
            }

            var eventStored = await PlugInSettings.ReadStoredAsync<CashShopSettings>(
                persistence, typeof(CashShopFeaturePlugIn), cancellationToken).ConfigureAwait(false);
            var daily = await new VipDailyCoins(persistence, game, wallet, _state, logger,
                eventStored.IsActive).ClaimAsync(owned, current, nowUtc, cancellationToken).ConfigureAwait(false);

            // A failed drain is logged rather than surfaced over a credit that has already published.
            if (daily.Status is "DailyApplied" or "AlreadyClaimed")
            {
                try
                {
                    await VipPendingCoins.ApplyAsync(owned, current, nowUtc,
                        async () => await ((IContext)owned).SaveChangesAsync(cancellationToken).ConfigureAwait(false)).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    logger.LogWarning(ex, "VIP daily credit is durable and awaits normal account coin application.");
                }
            }

            return await ReplyAsync(configuration, wallet, owned, current, null, daily.Status).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "The own-account VIP operation could not be confirmed.");
            // Any failure, including the deadline, becomes 503 vip_unavailable; finally still runs
            // after it.
            return StatusCode(503, new { error = "vip_unavailable" });
        }
        finally
        {
            if (login is not null)
            {
                // A failed release is only logged, so it cannot replace the response already
                // chosen.
                try { await loginServer.ReleaseAccountReservationAsync(login, reservation).ConfigureAwait(false); }
                catch (Exception ex) { logger.LogError(ex, "The VIP account reservation needs its normal timeout recovery."); }
            }
        }
    }

    private async Task<IActionResult> ReplyAsync(VipConfiguration configuration, VipWallet wallet, IPlayerContext context,
        Account account, Guid? operation, string? status = null, VipRuleResult? rule = null)
    {
        // One body shape for state, purchase, and daily: the client parses
        // a single record rather than a daily-only one.
        var json = await VipStateWriter.WriteAsync(configuration, _state, wallet, context, account, _clock.GetUtcNow().UtcDateTime,
            operation, status, rule).ConfigureAwait(false);

        return Content(json, "application/json");
    }
}

/// <summary>The website's credentials and the VIP operation.</summary>
public sealed record WebsiteVipRequest(string LoginName, string Password, Guid? OperationId = null,
    int LevelId = 0, int Days = 0, string? OfferToken = null);
