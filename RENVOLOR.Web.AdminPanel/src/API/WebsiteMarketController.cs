/*
 * Serves the Item Market to the website: an anonymous snapshot of listings, plus account state,
 * buying and canceling for a caller who also sends a login name and password. Each request builds
 * a fresh MarketEngine from the active market plug-in settings, and every endpoint refuses when
 * that configuration is missing or does not allow the website. A purchase is serialized per login.
 * It reserves the account on the login server, makes sure the buyer is not in game, then claims
 * the listing, debits the buyer, pays the seller and finalizes, restoring the listing on any early
 * exit. Responses are hand-built JSON with a "v":1 envelope and coin balances that include pending
 * grants.
 */
using System.Collections.Concurrent;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.GameLogic.PlugIns.ItemMarket;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Security.Cryptography;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>
/// Item Market endpoints for the website: the public snapshot, the account
/// state, and buying or canceling listings.
/// </summary>
[ApiController]
[Route("api/website/market")]
public sealed class WebsiteMarketController : ControllerBase
{
    private readonly IPersistenceContextProvider _persistence;
    private readonly IDataSource<GameConfiguration> _gameConfigurationSource;
    private readonly IServerProvider _serverProvider;
    private readonly ILogger<WebsiteMarketController> _logger;
    /// <summary>
    /// Optional. When it is null, BuyAsync skips the reservation step and only the in-process
    /// game-server check keeps an online buyer out.
    /// </summary>
    private readonly ILoginServer? _loginServer;
    private readonly CashShopCoinService _coinService;
    /// <summary>
    /// Keyed by the upper-invariant login name, so logins that differ only in case share one gate.
    /// Static, so it is shared by every controller instance rather than living per request.
    /// </summary>
    private static readonly ConcurrentDictionary<string, SemaphoreSlim> PurchaseGates =
        new(StringComparer.Ordinal);

    public WebsiteMarketController(
        IPersistenceContextProvider persistence,
        IDataSource<GameConfiguration> gameConfigurationSource,
        IServerProvider serverProvider,
        ILogger<WebsiteMarketController> logger,
        ILoginServer? loginServer = null)
    {
        _persistence = persistence;
        _gameConfigurationSource = gameConfigurationSource;
        _serverProvider = serverProvider;
        _logger = logger;
        _loginServer = loginServer;
        // Built from the same persistence and configuration source as the rest of the controller;
        // used here only to pay sellers.
        _coinService = new CashShopCoinService(_persistence, _gameConfigurationSource);
    }

    [HttpGet]
    [AllowAnonymous]
    public async Task<IActionResult> GetAsync()
    {
        // The snapshot reflects live listings and expiry times, so it must not be cached.
        Response.Headers.CacheControl = "no-store";

        var cancellationToken = HttpContext.RequestAborted;
        var engine = await EngineAsync(cancellationToken).ConfigureAwait(false);

        // The pattern fails both when there is no engine (no active configuration) and when
        // AllowWebsite is false.
        if (engine?.Configuration is not { AllowWebsite: true })
        {
            // Keeps the same versioned envelope, so the client can tell a disabled market from an
            // error.
            return Content("{\"v\":1,\"enabled\":false}", "application/json");
        }

        // Due listings are expired before serializing, so the snapshot does not show listings
        // whose time has run out.
        engine.ExpireDueListings(DateTime.UtcNow);
        return Content(
            MarketStateWriter.WritePublic(engine, DateTime.UtcNow),
            "application/json");
    }

    [HttpPost("account")]
    [Authorize(
        AuthenticationSchemes = "Cookies,RENVOLOR.ApiKey",
        Policy = "Admin.AuthenticatedOperator")]
    public async Task<IActionResult> AccountAsync([FromBody] MarketAccountRequest request)
    {
        var cancellationToken = HttpContext.RequestAborted;
        var engine = await EngineAsync(cancellationToken).ConfigureAwait(false);

        if (engine?.Configuration is not { AllowWebsite: true })
        {
            return StatusCode(StatusCodes.Status403Forbidden, new { error = "off" });
        }

        // The null-forgiving operator below assumes the game configuration owner exists.
        var server = await _gameConfigurationSource.GetOwnerAsync(Guid.Empty, cancellationToken)
            .ConfigureAwait(false);
        // One player context per request. BuyLockedAsync later modifies and saves the Account
        // entity loaded from this same context.
        using var context = _persistence.CreateNewPlayerContext(server!);
        // These body credentials are checked on top of the cookie or API-key authorization, so the
        // authorized caller acts for the named game account.
        var account = await AuthenticateAsync(
            context,
            request.LoginName,
            request.Password,
            cancellationToken).ConfigureAwait(false);

        if (account is null)
        {
            return Unauthorized(new { error = "login" });
        }

        engine.ExpireDueListings(DateTime.UtcNow);
        var coins = await GetEffectiveCoinsAsync(context, account, cancellationToken)
            .ConfigureAwait(false);
        // Coins sent next to the state are effective balances that already include pending grants
        // (see GetEffectiveCoinsAsync).
        var state = MarketStateWriter.WriteAccountState(engine, account.LoginName, null, DateTime.UtcNow);
        // Doubled braces are literal braces in the interpolated string. The state is inserted raw
        // because the writer already returns JSON.
        return Content(
            $"{{\"v\":1,\"state\":{state},\"coins\":{{\"wCoinC\":{coins.Cash},\"wCoinP\":{coins.Premium},\"goblinPoints\":{coins.Goblin}}}}}",
            "application/json");
    }

    [HttpPost("buy")]
    [Authorize(
        AuthenticationSchemes = "Cookies,RENVOLOR.ApiKey",
        Policy = "Admin.AuthenticatedOperator")]
    public async Task<IActionResult> BuyAsync([FromBody] MarketActionRequest request)
    {
        var cancellationToken = HttpContext.RequestAborted;
        var engine = await EngineAsync(cancellationToken).ConfigureAwait(false);

        if (engine?.Configuration is not { AllowWebsite: true })
        {
            return StatusCode(StatusCodes.Status403Forbidden, new { error = "off" });
        }

        var server = await _gameConfigurationSource.GetOwnerAsync(Guid.Empty, cancellationToken)
            .ConfigureAwait(false);
        using var context = _persistence.CreateNewPlayerContext(server!);
        var account = await AuthenticateAsync(
            context,
            request.LoginName,
            request.Password,
            cancellationToken).ConfigureAwait(false);

        if (account is null)
        {
            return Unauthorized(new { error = "login" });
        }
        // Checked after authentication, so bad credentials give 401 before a missing listing id
        // gives 400.
        if (string.IsNullOrWhiteSpace(request.ListingId))
        {
            return BadRequest(new { error = "listing" });
        }

        // Without buyer access the 403 carries the fee and its coin type, so the client can show
        // what access costs.
        if (!engine.HasBuyerAccess(account.LoginName))
        {
            return StatusCode(StatusCodes.Status403Forbidden, new
            {
                error = "access",
                access = engine.Configuration.BuyerAccessFee,
                coin = engine.Configuration.AccessFeeCoinType.ToString()
            });
        }

        // Per-buyer gate first, then the reservation on the login server.
        var gate = PurchaseGates.GetOrAdd(
            account.LoginName.ToUpperInvariant(), static _ => new SemaphoreSlim(1, 1));
        // If the wait is canceled it throws before the try block, so the finally never releases a
        // gate that was not acquired.
        await gate.WaitAsync(cancellationToken).ConfigureAwait(false);
        // A random token for this request, from 256 up to int.MaxValue - 1. The same value is
        // passed to the release, so only this request's reservation is freed.
        var reservation = RandomNumberGenerator.GetInt32(256, int.MaxValue);
        // Tracks whether the finally must release the login-server reservation.
        var reserved = false;
        try
        {
            if (_loginServer is not null)
            {
                // First check: the account is refused if it is already logged in, before anything
                // is reserved.
                var snapshot = await _loginServer.GetSnapshotAsync().ConfigureAwait(false);
                if (snapshot?.ContainsKey(account.LoginName) == true)
                {
                    return Conflict(new { error = "online" });
                }

                // The ValueTask is turned into a Task so WaitAsync can stop waiting when the
                // request is aborted.
                reserved = await _loginServer.TryReserveAccountAsync(
                    account.LoginName,
                    reservation).AsTask().WaitAsync(cancellationToken).ConfigureAwait(false);
                if (!reserved)
                {
                    return Conflict(new { error = "online" });
                }

                // Second check after reserving closes the window in which a login could slip in
                // between the first snapshot and the reservation.
                var confirmed = await _loginServer.GetSnapshotAsync().ConfigureAwait(false);
                if (confirmed?.ContainsKey(account.LoginName) == true)
                {
                    return Conflict(new { error = "online" });
                }
            }

            // Also scans the in-process game servers, which is the only online check when no login
            // server is present.
            if (await FindOnlinePlayerAsync(account.LoginName).ConfigureAwait(false) is not null)
            {
                return Conflict(new { error = "online" });
            }

            // Runs while both the per-login gate and the reservation are held.
            return await BuyLockedAsync(engine, context, account, request.ListingId, cancellationToken)
                .ConfigureAwait(false);
        }
        finally
        {
            // Released only if it was taken, with the same token it was taken with.
            if (reserved)
            {
                await _loginServer!.ReleaseAccountReservationAsync(
                        account.LoginName,
                        reservation).ConfigureAwait(false);
            }

            // The gate is released last, after the reservation, in reverse order of acquisition.
            gate.Release();
        }
    }

    /// <summary>
    /// Does the purchase after BuyAsync has locked the buyer. It claims the listing first so no
    /// other buyer can take it, then does all coin work. The finally block puts the listing back on
    /// sale for every path that does not reach FinalizePurchase, including exceptions such as
    /// overflow.
    /// </summary>
    private async Task<IActionResult> BuyLockedAsync(
        MarketEngine engine,
        IPlayerContext context,
        Account account,
        string listingId,
        CancellationToken cancellationToken)
    {
        // Atomically take the listing before any coin moves.
        var claim = engine.TryClaimForBuy(
            account.LoginName,
            listingId,
            DateTime.UtcNow);

        // A failed claim reports "own" only when the buyer is the seller; every other claim result
        // is reported as "sold".
        if (claim.Result != MarketClaimResult.Claimed || claim.Listing is null)
        {
            var claimResult = claim.Result == MarketClaimResult.CannotBuyOwnListing
                ? "own"
                : "sold";
            return await ActionResponseAsync(
                engine,
                context,
                account,
                claimResult,
                null,
                null,
                cancellationToken).ConfigureAwait(false);
        }

        // Non-null here, because of the check above.
        var listing = claim.Listing;

        // From here on, any failure or refusal must return the listing to sale
        // (see RestoreClaimedListing).
        var finalized = false;
        try
        {
            // Zen falls to the Goblin arm of ToCoinType, but the Zen check below returns before
            // this value is used.
            var coinType = ToCoinType(listing.Currency);

            // Zen listings are bought in the game client (F6) only.
            if (listing.Currency == MarketCurrency.Zen)
            {
                // Returning inside the try runs the finally, which restores the claimed listing.
                return await ActionResponseAsync(
                    engine,
                    context,
                    account,
                    "zenGameOnly",
                    "Zen listings must be bought in-game (F6).",
                    "Vật phẩm bán bằng Zen chỉ có thể mua trong game (F6).",
                    cancellationToken).ConfigureAwait(false);
            }
            var now = DateTime.UtcNow;

            // Fulfil the pending coin grants of this coin type first, then
            // compare the effective balance against the price.
            var pendingGrants = (await context.GetPendingCashShopCoinGrantsAsync(account.GetId(), cancellationToken)
                    .ConfigureAwait(false))
                .Where(g => g.CoinType == coinType)
                .ToList();
            // Read from the loaded Account entity. The buyer was just confirmed offline, so no
            // in-game copy of the balance is involved.
            var currentCoins = GetAccountCoins(account, coinType);
            // Pending grants count toward the price. Example: balance 100 with pending +50 and -20
            // gives 130, so a price of 120 passes. A negative sum clamps to 0.
            var effective = Math.Max(
                0L,
                currentCoins + pendingGrants.Sum(g => g.Amount));
            // Compared as long, so this check cannot overflow even near int.MaxValue.
            if (effective < listing.Price)
            {
                return await ActionResponseAsync(
                    engine,
                    context,
                    account,
                    "InsufficientFunds",
                    $"Not enough {listing.Currency} ({listing.Price:N0} needed).",
                    $"Không đủ {listing.Currency} (cần {listing.Price:N0}).",
                    cancellationToken).ConfigureAwait(false);
            }

            // Same sum minus the price, done in checked int arithmetic. Example: 100 + 30 - 120 =
            // 10. A result outside the int range throws, and the finally restores the listing.
            var newCoins = checked(currentCoins + pendingGrants.Sum(g => g.Amount) - listing.Price);
            SetAccountCoins(account, coinType, newCoins);
            // Their amounts are now part of the stored balance, so they are marked applied in the
            // same save. Otherwise they would be added again later.
            foreach (var grant in pendingGrants)
            {
                grant.AppliedAt = now;
            }

            // Receipt only: the balance is what the row below settles.
            var receipt = context.CreateNew<CashShopCoinGrant>();
            receipt.AccountId = account.GetId();
            receipt.CoinType = coinType;
            receipt.Amount = -listing.Price;
            receipt.Reason = CashShopBalanceReceipt.Describe(CashShopBalanceReason.MarketPurchase, null);
            receipt.Reference = "market-buy:" + listing.Id;
            receipt.GrantedBy = "RENVOLOR Item Market";
            receipt.CreatedAt = now;
            receipt.AppliedAt = now;

            // A failed save reports PaymentFailed. The listing is still restored by the finally
            // because finalized is false.
            if (!await context.SaveChangesAsync(cancellationToken).ConfigureAwait(false))
            {
                return await ActionResponseAsync(
                    engine,
                    context,
                    account,
                    "PaymentFailed",
                    "Could not deduct coins; purchase rolled back.",
                    "Không thể trừ coin; giao dịch đã hoàn tác.",
                    cancellationToken).ConfigureAwait(false);
            }

            // Pay the seller the net amount of the claim.
            if (claim.NetAmount > 0)
            {
                // Set only when the coin service reports the seller as paid.
                var sellerPaid = false;
                try
                {
                    // CancellationToken.None keeps an aborted request from leaving the buyer
                    // debited while the seller is unpaid.
                    var (status, _) = await _coinService.GrantAsync(
                        listing.SellerLogin,
                        coinType,
                        claim.NetAmount,
                        CashShopBalanceReceipt.Describe(CashShopBalanceReason.MarketSale, null),
                        "market:" + listing.Id,
                        "RENVOLOR Item Market",
                        CancellationToken.None).ConfigureAwait(false);
                    // AlreadyGranted also counts as paid, so a grant that already exists for this
                    // reference is not treated as a failure.
                    sellerPaid = status is CashShopCoinGrantStatus.Created
                        or CashShopCoinGrantStatus.AlreadyGranted;

                    if (!sellerPaid)
                    {
                        _logger.LogError(
                            "Item Market (website): the seller {Seller} was not paid {Amount} {Coin} for listing {ListingId} ({Status}); rolling back buyer debit.",
                            listing.SellerLogin,
                            claim.NetAmount,
                            coinType,
                            listing.Id,
                            status);
                    }
                }
                catch (Exception ex)
                {
                    // An exception is handled like a refused grant: logged, then rolled back
                    // below.
                    _logger.LogError(
                        ex,
                        "Item Market (website): the seller {Seller} was not paid for listing {ListingId}; rolling back buyer debit.",
                        listing.SellerLogin,
                        listing.Id);
                }

                if (!sellerPaid)
                {
                    // Adds the price back onto the debited balance. Example: 10 + 120 = 130, the
                    // same as the balance plus pending grants before the purchase. The pending
                    // grants stay marked applied, because their amounts remain in the balance.
                    SetAccountCoins(account, coinType, checked(GetAccountCoins(account, coinType) + listing.Price));
                    // Remove the paired receipt so the ledger shows no money
                    // lost.
                    await context.DeleteAsync(receipt).ConfigureAwait(false);
                    // Uses CancellationToken.None so the compensating save is not skipped if the
                    // request was aborted.
                    await context.SaveChangesAsync(CancellationToken.None).ConfigureAwait(false);
                    return await ActionResponseAsync(
                        engine,
                        context,
                        account,
                        "PaymentFailed",
                        "Could not pay seller; purchase rolled back.",
                        "Không thể trả coin cho người bán; giao dịch đã hoàn tác.",
                        cancellationToken).ConfigureAwait(false);
                }
            }

            // Once the purchase is finalized, the flag below stops the finally from putting the
            // listing back on sale.
            engine.FinalizePurchase(account.LoginName, claim, "website", now, true, false);
            finalized = true;

            _logger.LogInformation(
                "Item Market (website): {Buyer} bought {Item} ({ListingId}) from {Seller} for {Price} {Currency}.",
                account.LoginName,
                listing.Item.NameEn,
                listing.Id,
                listing.SellerLogin,
                listing.Price,
                listing.Currency);

            // If the buyer or seller is in game, their pending grants are applied and the market
            // state is pushed to them, so the seller's new grant reaches an online seller.
            await RefreshOnlinePlayersAsync(account.LoginName, listing.SellerLogin)
                .ConfigureAwait(false);
            return await ActionResponseAsync(
                engine,
                context,
                account,
                "Bought",
                "Bought " + listing.Item.NameEn + "! Claim it in-game via Market (F6).",
                "Đã mua " + listing.Item.NameVi + "! Vào game bấm Chợ (F6) để nhận.",
                cancellationToken).ConfigureAwait(false);
        }
        finally
        {
            if (!finalized)
            {
                // Return the listing to sale unless the purchase was finalized.
                engine.RestoreClaimedListing(listing);
            }
        }
    }

    /// <summary>
    /// Any coin type other than Cash or Premium reads GoblinPoints, matching the default arm of
    /// SetAccountCoins.
    /// </summary>
    private static int GetAccountCoins(Account account, CashShopCoinType coinType)
        => coinType switch
        {
            CashShopCoinType.Cash => account.WCoinC,
            CashShopCoinType.Premium => account.WCoinP,
            _ => account.GoblinPoints
        };

    /// <summary>
    /// Writes the same field that GetAccountCoins reads for each coin type. Nothing is saved until
    /// the context's SaveChangesAsync runs.
    /// </summary>
    private static void SetAccountCoins(Account account, CashShopCoinType coinType, int value)
    {
        switch (coinType)
        {
            case CashShopCoinType.Cash:
                account.WCoinC = value;
                break;
            case CashShopCoinType.Premium:
                account.WCoinP = value;
                break;
            default:
                account.GoblinPoints = value;
                break;
        }
    }

    [HttpPost("cancel")]
    [Authorize(
        AuthenticationSchemes = "Cookies,RENVOLOR.ApiKey",
        Policy = "Admin.AuthenticatedOperator")]
    public async Task<IActionResult> CancelAsync([FromBody] MarketActionRequest request)
    {
        var cancellationToken = HttpContext.RequestAborted;
        var engine = await EngineAsync(cancellationToken).ConfigureAwait(false);

        if (engine?.Configuration is not { AllowWebsite: true })
        {
            return StatusCode(StatusCodes.Status403Forbidden, new { error = "off" });
        }

        var server = await _gameConfigurationSource.GetOwnerAsync(Guid.Empty, cancellationToken)
            .ConfigureAwait(false);
        using var context = _persistence.CreateNewPlayerContext(server!);
        var account = await AuthenticateAsync(
            context,
            request.LoginName,
            request.Password,
            cancellationToken).ConfigureAwait(false);

        if (account is null)
        {
            return Unauthorized(new { error = "login" });
        }
        if (string.IsNullOrWhiteSpace(request.ListingId))
        {
            return BadRequest(new { error = "listing" });
        }

        // A false result is reported as CancelFailed with the current account state attached.
        if (!engine.CancelListing(
            account.LoginName,
            request.ListingId,
            false,
            "website",
            DateTime.UtcNow))
        {
            return await ActionResponseAsync(
                engine,
                context,
                account,
                "CancelFailed",
                "Listing not found or no longer active.",
                "Không tìm thấy tin đăng.",
                cancellationToken).ConfigureAwait(false);
        }

        _logger.LogInformation(
            "Item Market (website): {Seller} canceled listing {ListingId}.",
            account.LoginName,
            request.ListingId);

        // Only the canceling account is refreshed. Its login takes the buyer slot, and the seller
        // slot is null.
        await RefreshOnlinePlayersAsync(account.LoginName, null).ConfigureAwait(false);
        return await ActionResponseAsync(
            engine,
            context,
            account,
            "Canceled",
            "Listing canceled. Claim your item in-game via Market (F6).",
            "Đã hủy tin đăng. Vào game bấm Chợ (F6) để nhận lại đồ.",
            cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// WCoinC maps to Cash and WCoinP to Premium; every other currency, Zen included, falls to
    /// Goblin.
    /// </summary>
    private static CashShopCoinType ToCoinType(MarketCurrency currency)
        => currency switch
        {
            MarketCurrency.WCoinC => CashShopCoinType.Cash,
            MarketCurrency.WCoinP => CashShopCoinType.Premium,
            _ => CashShopCoinType.Goblin
        };

    private static async Task<Account?> AuthenticateAsync(
        IPlayerContext context,
        string? loginName,
        string? password,
        CancellationToken cancellationToken)
    {
        // Rejects a login that is empty or whitespace, a password that is empty, a login over 10
        // characters (measured before trimming) and a password over 20. Any of these returns null,
        // which callers turn into 401.
        if (string.IsNullOrWhiteSpace(loginName)
            || string.IsNullOrEmpty(password)
            || loginName.Length > 10
            || password.Length > 20)
        {
            return null;
        }

        // The login name is trimmed but the password is passed unchanged to the lookup, which
        // matches both.
        var account = await context.GetAccountByLoginNameAsync(
            loginName.Trim(),
            password,
            cancellationToken).ConfigureAwait(false);

        // Bot, banned and blocked accounts get null, giving the same 401 as a wrong password.
        return account is { IsBot: false, State: not (AccountState.Banned or AccountState.Blocked) }
            ? account
            : null;
    }

    /// <summary>
    /// Builds the shared action reply. The result string goes into the JSON without escaping; every
    /// caller passes a fixed identifier.
    /// </summary>
    private async Task<IActionResult> ActionResponseAsync(
        MarketEngine engine,
        IPlayerContext context,
        Account account,
        string result,
        string? messageEn,
        string? messageVi,
        CancellationToken cancellationToken)
    {
        // Reloaded after the action, so the reply shows balances after any debit or refund.
        var coins = await GetEffectiveCoinsAsync(context, account, cancellationToken)
            .ConfigureAwait(false);
        var state = MarketStateWriter.WriteAccountState(
            engine,
            account.LoginName,
            null,
            DateTime.UtcNow,
            result,
            messageEn,
            messageVi);
        return Content(
            $"{{\"v\":1,\"result\":\"{result}\",\"state\":{state},\"coins\":{{\"wCoinC\":{coins.Cash},\"wCoinP\":{coins.Premium},\"goblinPoints\":{coins.Goblin}}}}}",
            "application/json");
    }

    /// <summary>
    /// Prefers the in-game account values when the player is online, adds all pending grants per
    /// coin type, and clamps each total to the range 0 to int.MaxValue. Example: base 5 with
    /// pending -20 gives 0.
    /// </summary>
    private async Task<(int Cash, int Premium, int Goblin)> GetEffectiveCoinsAsync(
        IPlayerContext context,
        Account account,
        CancellationToken cancellationToken)
    {
        var player = await FindOnlinePlayerAsync(account.LoginName).ConfigureAwait(false);
        var baseCash = player?.Account?.WCoinC ?? account.WCoinC;
        var basePremium = player?.Account?.WCoinP ?? account.WCoinP;
        var baseGoblin = player?.Account?.GoblinPoints ?? account.GoblinPoints;
        var grants = await context.GetPendingCashShopCoinGrantsAsync(account.GetId(), cancellationToken)
            .ConfigureAwait(false);
        var cash = Math.Max(0L, baseCash + grants.Where(g => g.CoinType == CashShopCoinType.Cash).Sum(g => g.Amount));
        var premium = Math.Max(0L, basePremium + grants.Where(g => g.CoinType == CashShopCoinType.Premium).Sum(g => g.Amount));
        var goblin = Math.Max(0L, baseGoblin + grants.Where(g => g.CoinType == CashShopCoinType.Goblin).Sum(g => g.Amount));
        return (
            (int)Math.Min(int.MaxValue, cash),
            (int)Math.Min(int.MaxValue, premium),
            (int)Math.Min(int.MaxValue, goblin));
    }

    private async Task<Player?> FindOnlinePlayerAsync(string login)
    {
        // Distinct avoids scanning the same game context twice when several servers share it.
        foreach (var context in _serverProvider.Servers.OfType<IGameServerContextProvider>()
            .Select(static server => server.Context)
            .Distinct())
        {
            var player = (await context.GetPlayersAsync().ConfigureAwait(false))
                .FirstOrDefault(p => string.Equals(p.Account?.LoginName, login, StringComparison.OrdinalIgnoreCase));

            if (player is not null)
            {
                return player;
            }
        }

        return null;
    }

    private async Task RefreshOnlinePlayersAsync(string buyerLogin, string? sellerLogin)
    {
        foreach (var context in _serverProvider.Servers.OfType<IGameServerContextProvider>()
            .Select(static server => server.Context)
            .Distinct())
        {
            // May be null when the market plug-in is not active on that context. Grants are still
            // applied in that case; only the state push is skipped.
            var plugIn = MarketPlugIn.Get(context);
            var players = await context.GetPlayersAsync().ConfigureAwait(false);
            foreach (var player in players)
            {
                var login = player.Account?.LoginName;
                if (login is null)
                {
                    continue;
                }

                if (string.Equals(login, buyerLogin, StringComparison.OrdinalIgnoreCase)
                    || (sellerLogin is not null && string.Equals(login, sellerLogin, StringComparison.OrdinalIgnoreCase)))
                {
                    // Folds the grants written by this request into the online player's balance.
                    await player.ApplyPendingCashShopCoinGrantsAsync().ConfigureAwait(false);
                    if (plugIn is not null)
                    {
                        await plugIn.SendStateAsync(player, false).ConfigureAwait(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns null when no active market configuration exists. Otherwise it creates a new engine
    /// for each call and opens the store from the configured file name.
    /// </summary>
    private async Task<MarketEngine?> EngineAsync(CancellationToken cancellationToken)
    {
        var configuration = await PlugInSettings.ReadActiveAsync(
            _persistence,
            typeof(MarketPlugIn),
            () => new MarketConfiguration(),
            cancellationToken).ConfigureAwait(false);

        return configuration is null
            ? null
            : new MarketEngine(configuration, MarketStore.Open(configuration.FileName), true);
    }
}
