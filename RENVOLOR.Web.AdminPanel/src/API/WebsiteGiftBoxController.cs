/*
 * Serves a website gift-box API: it checks a login name and password against the stored account,
 * then either returns one page of the account's gift letters or redeems one letter. It also
 * resolves the caller's address, taking it from a header only when the direct peer is loopback. A
 * state request authenticates in one player context and replies from that context without
 * reserving anything. A collect request reserves the account on the login server and authenticates
 * again in a fresh context. It then has the collector apply and save the letter, writes an
 * activity entry on success, and replies from the fresh context. The reservation is released in
 * the finally block on every collect path.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text.Json;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.ActivityLog;
using RENVOLOR.GameLogic.PlugIns.GiftBox;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>
/// Reads the client address; a loopback proxy may name the client address in a header.
/// </summary>
public static class WebsiteGiftCodeAddress
{
    /// <summary>
    /// IPv4-mapped addresses are returned in their IPv4 form.
    /// </summary>
    public static string? Read(HttpContext context)
    {
        // A missing remote address, for example on a non-network transport, gives null rather than
        // a header value.
        IPAddress? remote = context.Connection.RemoteIpAddress;
        if (remote is null) return null;

        IPAddress address = remote.IsIPv4MappedToIPv6 ? remote.MapToIPv4() : remote;
        // The header is honoured only for loopback peers; an absent or unparsable header falls
        // back to the peer address itself.
        if (IPAddress.IsLoopback(address)
            && IPAddress.TryParse(
                context.Request.Headers["X-RENVOLOR-Client-Address"].ToString(),
                out IPAddress? forwarded))
        {
            return (forwarded.IsIPv4MappedToIPv6 ? forwarded.MapToIPv4() : forwarded).ToString();
        }

        return address.ToString();
    }
}

/// <summary>
/// An account request for the website's gift letters.
/// </summary>
public sealed record WebsiteGiftBoxRequest(
    string LoginName,
    string Password,
    int Offset = 0,
    Guid? LetterId = null,
    Guid? CharacterId = null,
    string Language = "en");

/// <summary>
/// Website-account gift-box API. The controller is a thin authentication and
/// transport adapter: the shared GameLogic dispatcher owns the
/// save-row model, so a state request remains read-only.
/// </summary>
[ApiController, Route("api/website/account/gift-box")]
[Authorize(AuthenticationSchemes = "Cookies,RENVOLOR.ApiKey", Policy = "Admin.AuthenticatedOperator")]
[RequestSizeLimit(2 * 1024)] // Credentials, an offset, identifiers, and language.
public sealed class WebsiteGiftBoxController : ControllerBase
{
    private readonly IPersistenceContextProvider persistence;
    private readonly IDataSource<GameConfiguration> configurations;
    private readonly ILoginServer loginServer;
    private readonly ILogger<WebsiteGiftBoxController> logger;
    /// <summary>
    /// Supplies both the collection time and the reply timestamp; it defaults to the system clock.
    /// </summary>
    private readonly TimeProvider _clock;
    /// <summary>
    /// Records whether a backend was supplied, which later decides whether an activity entry is
    /// written.
    /// </summary>
    private readonly IRenvolorPlayerStateRowBackend? _injectedRows;
    /// <summary>
    /// Cache for Rows; it starts as the injected backend or null, in which case the registry fills
    /// it on first access.
    /// </summary>
    private IRenvolorPlayerStateRowBackend? _rows;

    public WebsiteGiftBoxController(
        IPersistenceContextProvider persistence,
        IDataSource<GameConfiguration> configurations,
        ILoginServer loginServer,
        ILogger<WebsiteGiftBoxController> logger,
        IRenvolorPlayerStateRowBackend? rows = null,
        TimeProvider? clock = null)
    {
        this.persistence = persistence;
        this.configurations = configurations;
        this.loginServer = loginServer;
        this.logger = logger;
        _clock = clock ?? TimeProvider.System;
        _injectedRows = rows;
        _rows = rows;
    }

    /// <summary>
    /// The account-state backend is opened lazily, on first use.
    /// </summary>
    private IRenvolorPlayerStateRowBackend Rows => _rows ??= RenvolorPlayerStateRowStoreRegistry.GetBackend(
        Path.Combine(AppContext.BaseDirectory, "save", "renvolor-state.json"));

    /// <summary>Page the raw account's gift box without changing the save.</summary>
    [HttpPost("state")]
    public Task<IActionResult> StateAsync([FromBody] WebsiteGiftBoxRequest request)
        => HandleAsync(request, collect: false);

    /// <summary>
    /// Redeem one letter through the gift collector while the account is
    /// reserved. An online account is refused without claiming.
    /// </summary>
    [HttpPost("collect")]
    public Task<IActionResult> CollectAsync([FromBody] WebsiteGiftBoxRequest request)
        => HandleAsync(request, collect: true);

    /// <summary>Verify an account and its current password. A request with an
    /// out-of-range login name or password is denied without a lookup.</summary>
    private static async ValueTask<Account?> AuthenticateAsync(
        IPlayerContext context,
        WebsiteGiftBoxRequest request,
        CancellationToken token)
    {
        string? login = request.LoginName;
        string? password = request.Password;
        // Example: an 11-character login or a 21-character password returns null before the
        // database is queried.
        if (login is not { Length: > 0 and <= 10 }
            || password is not { Length: > 0 and <= 20 })
        {
            return null;
        }

        Account? account = await context.GetAccountByLoginNameAsync(login, token).ConfigureAwait(false);
        // Bots, disabled or banned accounts, and accounts without a stored hash all fail here,
        // whatever the password.
        if (account is { IsBot: false, State: not (AccountState.Disabled or AccountState.Banned) }
            && !string.IsNullOrEmpty(account.PasswordHash)
            && BCrypt.Net.BCrypt.Verify(
                password, account.PasswordHash, false, BCrypt.Net.HashType.SHA384))
        {
            return account;
        }

        return null;
    }

    private async Task<IActionResult> HandleAsync(WebsiteGiftBoxRequest request, bool collect)
    {
        // Responses carry per-account state, so clients and proxies are told not to store them.
        Response.Headers.CacheControl = "no-store";
        // The collect flag becomes the action name, so the same validation covers both endpoints.
        var selection = new GiftBoxRequest(
            collect ? "collect" : "state",
            request.Offset,
            request.LetterId,
            request.CharacterId,
            request.Language);
        if (!selection.IsValid)
        {
            return BadRequest(new { error = "gift_box_request" });
        }

        // The request is cancelled after 30 seconds or when the client disconnects.
        using var deadline = CancellationTokenSource.CreateLinkedTokenSource(HttpContext.RequestAborted);
        // Linking to RequestAborted lets a client disconnect cancel every awaited step below,
        // including the reservation wait.
        deadline.CancelAfter(TimeSpan.FromSeconds(30));
        CancellationToken token = deadline.Token;
        // A random reservation token in 256..int.MaxValue.
        int reservation = RandomNumberGenerator.GetInt32(256, int.MaxValue);
        // Stays null for state requests, so the finally block only releases when a collect reached
        // the reservation step.
        string? login = null;
        try
        {
            GameConfiguration game = await configurations
                .GetOwnerAsync(Guid.Empty, token)
                .ConfigureAwait(false);
            // Reading Rows here opens the backend on first use for both actions.
            var box = new GiftBoxDispatch(Rows);
            using (IPlayerContext initial = persistence.CreateNewPlayerContext(game))
            {
                Account? account = await AuthenticateAsync(initial, request, token).ConfigureAwait(false);
                if (account is null) return Unauthorized(new { error = "login" });
                // The state path replies from the initial context and never reserves, so nothing
                // is saved.
                if (!collect) return await ReplyAsync(box, game, initial, account, selection).ConfigureAwait(false);
                // This is set before the reservation attempt, so the finally block also calls
                // release when the attempt returns false or is cancelled.
                login = account.LoginName;

                // WaitAsync stops the wait at the deadline; the resulting cancellation exception
                // reaches the general catch and becomes a 503.
                if (!await loginServer.TryReserveAccountAsync(login, reservation).AsTask().WaitAsync(token).ConfigureAwait(false))
                {
                    // A refused reservation still gets the current page, with status "Online", and
                    // no letter is claimed.
                    return await ReplyAsync(box, game, initial, account, selection, "Online").ConfigureAwait(false);
                }

                // The collection is applied and saved in its own context.
                using IPlayerContext context = persistence.CreateNewPlayerContext(game);
                // Authenticating again in the new context loads the account that will be changed
                // and saved, and checks the password once more.
                Account? current = await AuthenticateAsync(context, request, token).ConfigureAwait(false);
                // A different account id under the same login is rejected, so the reserved login
                // and the changed account match.
                if (current is null || current.GetId() != account.GetId()) return Unauthorized(new { error = "login" });
                // An expired deadline stops here, before settings are read or anything is
                // collected.
                token.ThrowIfCancellationRequested();
                // Only the active flag is used; it is handed to the collector.
                var (_, cashShopActive, _) = await PlugInSettings.ReadStoredAsync<CashShopSettings>(
                    persistence, typeof(CashShopFeaturePlugIn), token).ConfigureAwait(false);
                var collection = new GiftBoxCollection(box, game, logger, cashShopActive);

                DateTime now = _clock.GetUtcNow().UtcDateTime;
                // If either identifier is null, .Value throws and the catch turns it into a 503.
                // The save delegate lets the collector decide when the context is written.
                GiftBoxCollectionResult result = await collection.CollectAsync(
                    context, current, selection.LetterId!.Value, selection.CharacterId!.Value, now,
                    () => context.SaveChangesAsync(token)).ConfigureAwait(false);
                // With an injected row store, no activity log entry is written.
                if (_injectedRows is null && result.Status == "Applied" && result.Receipt is not null)
                {
                    try
                    {
                        var r = result.Receipt;
                        // If the receipt's character is not on the account, the name is empty.
                        string characterName = current.Characters.FirstOrDefault(c => c.GetId() == r.CharacterId)?.Name ?? string.Empty;
                        // The details JSON records the source, letter, coin amount and type, zen
                        // and item count, not the item ids themselves.
                        string details = JsonSerializer.Serialize(new
                        {
                            source = "gift-box-collect", actor = "website", letterId = r.LetterId,
                            coins = r.Coins, coinType = r.CoinType.ToString(), zen = r.Zen, itemCount = r.ItemIds.Count
                        });
                        // The log is opened on the same save path as the default row backend.
                        var activityLog = RENVOLOR.GameLogic.PlugIns.ActivityLog.ActivityLogStore.Open(
                            Path.Combine(AppContext.BaseDirectory, "save", "renvolor-state.json"));
                        activityLog.Append(new RENVOLOR.GameLogic.PlugIns.ActivityLog.ActivityLogEntry
                        {
                            TimestampUtc = now, Kind = RENVOLOR.GameLogic.PlugIns.ActivityLog.ActivityKind.Grant,
                            Account = current.LoginName, Character = characterName,
                            ItemSummary = r.TitleEn, Details = details,
                        }, 30);
                    }
                    catch
                    {
                        // Best-effort logging: the applied collection already returned its receipt.
                    }
                }
                // The reply is built from the context that performed the collection, carrying the
                // collector's status.
                return await ReplyAsync(box, game, context, current, selection, result.Status).ConfigureAwait(false);
            }
        }
        catch (Exception exception)
        {
            // Every failure, including timeouts and save errors, is logged with its exception but
            // answered with one fixed error code.
            logger.LogError(exception, "The own-account gift collection could not be confirmed.");
            return StatusCode(StatusCodes.Status503ServiceUnavailable, new { error = "gift_box_unavailable" });
        }
        finally
        {
            if (login is not null)
            {
                try
                {
                    // Release uses the same random token that was passed to the reservation.
                    await loginServer.ReleaseAccountReservationAsync(login, reservation).ConfigureAwait(false);
                }
                catch (Exception exception)
                {
                    // A failed release is logged and swallowed, so it cannot replace the response
                    // already chosen.
                    logger.LogError(exception, "The gift collection lease needs its normal timeout recovery.");
                }
            }
        }
    }

    private async Task<IActionResult> ReplyAsync(
        GiftBoxDispatch box,
        GameConfiguration game,
        IPlayerContext context,
        Account account,
        GiftBoxRequest request,
        string? status = null)
    {
        // The state writer renders the page; status is null for a plain state request and adds the
        // outcome otherwise.
        string payload = await GiftBoxStateWriter.WriteAsync(
            box, game, context, account, request, _clock.GetUtcNow().UtcDateTime, status).ConfigureAwait(false);
        return Content(payload, "application/json");
    }
}
