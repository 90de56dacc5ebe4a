/*
 * Lets a website user sign in with a login name and password to read an account summary or change
 * the password. OverviewAsync validates the input, checks the LoginAttemptGuard lockout, then
 * reads the account, a page of coin history and the pending coin grants inside one read snapshot.
 * It records the login as a failure or success and builds an anonymous response with balances, VIP
 * level, characters, stored items and transactions. ChangePasswordAsync authenticates first and
 * reserves the account on the login server. While that reservation is held, WritePasswordAsync
 * re-authenticates in a fresh context and stores a bcrypt hash, and the reservation is released in
 * a finally block.
 */
using System.Globalization;
using System.Security.Cryptography;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.GiftBox;
using RENVOLOR.GameLogic.PlugIns.Vip;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>Read-mostly website account overview.</summary>
[ApiController]
[Route("api/website/account")]
[Authorize(AuthenticationSchemes = "Cookies,RENVOLOR.ApiKey", Policy = "Admin.AuthenticatedOperator")]
public sealed class WebsiteAccountController : ControllerBase
{
    /// <summary>
    /// History is paged by this size. One extra row is fetched per page only to work out HasMore.
    /// </summary>
    private const int PageSize = 20;
    /// <summary>
    /// Cap on each storage list, the inventory rows and the vault rows counted separately, before
    /// Truncated is set.
    /// </summary>
    private const int StoragePreviewSize = 48;
    /// <summary>
    /// Checked against the untrimmed login name, so surrounding whitespace counts toward the limit
    /// even though lookups use the trimmed name.
    /// </summary>
    private const int MaxLoginNameLength = 10;
    /// <summary>
    /// Applies only to the new password. The current password only has to be non-empty and within
    /// MaxPasswordLength.
    /// </summary>
    private const int MinPasswordLength = 3;
    private const int MaxPasswordLength = 20;
    private readonly IPersistenceContextProvider _persistence;
    private readonly IDataSource<GameConfiguration> _configurations;
    private readonly ILoginServer _loginServer;
    private readonly IServerProvider _servers;
    private readonly ILogger<WebsiteAccountController> _logger;

    /// <summary>Creates the website-account controller.</summary>
    public WebsiteAccountController(
        IPersistenceContextProvider persistence,
        IDataSource<GameConfiguration> configurations,
        ILoginServer loginServer,
        IServerProvider servers,
        ILogger<WebsiteAccountController> logger)
    {
        _persistence = persistence;
        _configurations = configurations;
        _loginServer = loginServer;
        _servers = servers;
        _logger = logger;
    }

    [HttpPost("overview")]
    public async ValueTask<IActionResult> OverviewAsync([FromBody] WebsiteAccountRequest request)
    {
        Response.Headers.CacheControl = "no-store";
        // The page bound is (int.MaxValue - 20) / 20 = 107374181, so the largest offset,
        // 2147483620, plus the 21 rows fetched still fits in an int.
        if (request.Page < 0 ||
            request.Page > (int.MaxValue - PageSize) / PageSize ||
            string.IsNullOrWhiteSpace(request.LoginName) ||
            request.LoginName.Length > MaxLoginNameLength ||
            string.IsNullOrEmpty(request.Password) ||
            request.Password.Length > MaxPasswordLength)
        {
            // Only a bad page number gives 400. A malformed login name or password gets the same
            // 401 body as a wrong password, so input shape is not distinguishable from bad
            // credentials.
            return request.Page < 0 || request.Page > (int.MaxValue - PageSize) / PageSize
                ? BadRequest(new { Error = "request" })
                : Unauthorized(new { Error = "login" });
        }

        // Repeated wrong passwords lock the login (or the address) for a while, even for the right password.
        var address = request.Address ?? HttpContext.Connection.RemoteIpAddress?.ToString();
        if (LoginAttemptGuard.IsLocked(request.LoginName, address))
        {
            // The lockout is answered before any configuration or database read.
            return StatusCode(StatusCodes.Status429TooManyRequests, new { Error = "locked" });
        }

        var cancellationToken = HttpContext.RequestAborted;
        var configuration = await _configurations.GetOwnerAsync(Guid.Empty, cancellationToken)
            .ConfigureAwait(false);
        // One player context serves the snapshot read below and is disposed when the method
        // returns.
        using var context = _persistence.CreateNewPlayerContext(configuration);
        var offset = request.Page * PageSize;
        // Reading the account, its history and its pending grants in one snapshot keeps the
        // balances and transactions consistent with each other.
        var (account, historyGrants, pending) = await context.InReadSnapshotAsync<(Account? Account,
            IReadOnlyList<CashShopCoinGrant> History, IReadOnlyList<CashShopCoinGrant> Pending)>(async () =>
        {
            var foundAccount = await context.GetAccountByLoginNameAsync(
                request.LoginName.Trim(), request.Password, cancellationToken).ConfigureAwait(false);
            // Bot, blocked and banned accounts are answered exactly like a wrong password. They
            // also count as a failed attempt below.
            if (foundAccount is null || foundAccount.IsBot ||
                foundAccount.State is AccountState.Blocked or AccountState.Banned)
            {
                return (Account: null,
                    History: Array.Empty<CashShopCoinGrant>(),
                    Pending: Array.Empty<CashShopCoinGrant>());
            }

            // One extra row tells the client another page exists without a count query.
            var accountId = foundAccount.GetId();
            var historyGrants = await context.GetCashShopCoinHistoryAsync(
                    accountId, offset, PageSize + 1, cancellationToken)
                .ConfigureAwait(false);
            var pending = await context.GetPendingCashShopCoinGrantsAsync(accountId, cancellationToken)
                .ConfigureAwait(false);
            return (foundAccount, historyGrants, pending);
        }, cancellationToken).ConfigureAwait(false);
        if (account is null)
        {
            // A failure is recorded against both the login name and the address, while a success
            // is recorded for the login name only.
            LoginAttemptGuard.RecordFailure(request.LoginName, address);
            return Unauthorized(new { Error = "login" });
        }

        LoginAttemptGuard.RecordSuccess(request.LoginName);

        // Stored balances are adjusted by grants not yet applied. CreditCoin grants go to WCoinC,
        // VipCoin to WCoinP and GoblinPoint to GoblinPoints.
        var cWCoinBalance = SumBalanceWithPending(account.WCoinC, pending,
            CashShopCoinType.CreditCoin);
        var pWCoinBalance = SumBalanceWithPending(account.WCoinP, pending,
            CashShopCoinType.VipCoin);
        var goblinPointBalance = SumBalanceWithPending(account.GoblinPoints, pending,
            CashShopCoinType.GoblinPoint);

        // The snapshot is keyed by login name. It answers the account-level Online flag, and it is
        // passed to WebsiteAccountPresence to resolve each character's online state.
        var snapshot = await _loginServer.GetSnapshotAsync().ConfigureAwait(false);
        var presence = await WebsiteAccountPresence.ReadAsync(account, snapshot, _servers, _logger, cancellationToken)
            .ConfigureAwait(false);

        // The VIP attribute value at the current UTC time is truncated to an int and used as a
        // level id. When the VIP configuration or a matching level is missing, the VIP names come
        // out empty.
        var vipLevelId = (int)account.GetAccountAttributeValue(Stats.IsVip, DateTime.UtcNow);
        var vipConfiguration = await PlugInSettings.ReadActiveAsync<VipConfiguration>(_persistence,
            typeof(VipPlugIn), cancellationToken).ConfigureAwait(false);
        var vipLevel = vipConfiguration?.Levels.FirstOrDefault(l => l.Id == vipLevelId);
        // Characters are listed by slot. Level and Resets fall back to 0 when the attribute is
        // absent, and Number is null when the character has no current map.
        var characters = account.Characters.OrderBy(c => c.CharacterSlot).Select(c =>
        {
            var @class = c.CharacterClass;
            return new
            {
                c.Name,
                Online = presence[c.GetId()],
                Class = @class?.Name.ValueInNeutralLanguage ?? string.Empty,
                ClassVi = @class?.Name.GetTranslation(CultureInfo.GetCultureInfo("vi"), true) ?? string.Empty,
                Level = (int?)c.Attributes.FirstOrDefault(a =>
                    a.Definition?.Id == Stats.Level.Id)?.Value ?? 0,
                Resets = (int?)c.Attributes.FirstOrDefault(a =>
                    a.Definition?.Id == Stats.Resets.Id)?.Value ?? 0,
                c.CurrentMap?.Number
            };
        }).ToList();
        // Transactions keeps the first 20 of up to 21 fetched rows, and HasMore is true only when
        // the 21st arrived. Page 2, for example, has offset 40 and asks for rows 41 to 61.
        return Ok(new
        {
            account.LoginName,
            Online = snapshot.ContainsKey(account.LoginName),
            Balance = new { CWCoin = cWCoinBalance, PWCoin = pWCoinBalance, GoblinPoints = goblinPointBalance },
            VipLevel = vipLevelId,
            VipEnabled = vipConfiguration?.Enabled == true,
            VipNameEn = vipLevel?.NameEn ?? string.Empty,
            VipNameVi = vipLevel?.NameVi ?? string.Empty,
            Storage = StoredItemRows(account),
            Characters = characters,
            Transactions = historyGrants.Take(PageSize).Select(g =>
            {
                // Each reason is tried against four receipt readers. When any of them recognises
                // it, the raw Reason is sent as null so the text is not shown twice. Purchase and
                // Balance receipts do not suppress it.
                var wallet = VipWallet.ReadReceipt(g.Reason);
                var daily = VipDailyCoins.ReadReceipt(g.Reason);
                var removal = VipWallet.ReadRemovalReceipt(g.Reason);
                // CreatedAtUtc only marks the stored time as UTC without converting it. Pending is
                // true while AppliedAt has no value.
                var gift = GiftBoxCollection.ReadReceipt(g);
                return new
                {
                    g.Id,
                    CoinType = g.CoinType.ToString(),
                    g.Amount,
                    Reason = wallet is not null || daily is not null || removal is not null || gift is not null ? null : g.Reason,
                    Purchase = CashShopPurchaseReceipt.Read(g.Reason),
                    Balance = CashShopBalanceReceipt.Read(g.Reason),
                    Subscription = wallet is null ? null : new
                    {
                        wallet.Intent.NameEn,
                        wallet.Intent.NameVi,
                        wallet.Intent.Plan.Days
                    },
                    Daily = daily is null ? null : new { daily.NameEn, daily.NameVi },
                    Removal = removal is not null,
                    GiftBox = gift is null ? null : new { gift.TitleEn, gift.TitleVi },
                    CreatedAtUtc = DateTime.SpecifyKind(g.CreatedAt, DateTimeKind.Utc),
                    Pending = !g.AppliedAt.HasValue
                };
            }).ToList(),
            Page = request.Page,
            HasMore = historyGrants.Count > PageSize
        });
    }

    /// <summary>
    /// Sums a balance with its not-yet-applied grants so a login with credit waiting is not told it
    /// has none. The sum is taken as `Int64` so a refund that subtracts past zero cannot wrap it,
    /// and is then clamped to the non-negative `Int32` range.
    /// </summary>
    private static int SumBalanceWithPending(int baseBalance, IReadOnlyList<CashShopCoinGrant> pending,
        CashShopCoinType coinType) => (int)Math.Clamp(
        baseBalance + pending.Where(g => g.CoinType == coinType).Sum(g => (long)g.Amount),
        0, int.MaxValue);
    /// <summary>Lists the items in the characters' inventories and in the vault, each list capped for preview.</summary>
    internal static object StoredItemRows(Account account)
    {
        var vietnamese = CultureInfo.GetCultureInfo("vi");
        // Inventory rows are flattened character by character in slot order and tagged with the
        // character name. A character without an inventory contributes nothing.
        var rows = account.Characters.OrderBy(character => character.CharacterSlot)
            .SelectMany(character => (character.Inventory?.Items ?? []).OrderBy(item => item.ItemSlot)
                .Select(item => (Character: (string?)character.Name, Item: item)));
        // Vault rows carry a null Character, which separates them from inventory rows in the
        // output. A missing vault yields an empty list.
        var vault = (account.Vault?.Items ?? []).OrderBy(item => item.ItemSlot).Select(item =>
            (Character: (string?)null, Item: item));

        object Preview(IEnumerable<(string? Character, Item Item)> source)
        {
            // Rows without a definition are dropped before counting. Taking 49 detects overflow
            // without materialising every item: 60 visible items give 49 taken, Truncated true and
            // 48 listed.
            var visibleRows = source.Where(row => row.Item.Definition is not null)
                .Take(StoragePreviewSize + 1).ToArray();
            return new
            {
                Truncated = visibleRows.Length > StoragePreviewSize,
                Items = visibleRows.Take(StoragePreviewSize).Select(row =>
                {
                    // Definition is non-null here because of the filter above. Serial is written
                    // as 32 hex digits without hyphens, or null when it is absent or Guid.Empty.
                    var definition = row.Item.Definition!;
                    return new
                    {
                        row.Character,
                        row.Item.ItemSlot,
                        row.Item.Level,
                        Name = definition.Name.ValueInNeutralLanguage,
                        NameVi = definition.Name.GetTranslation(vietnamese, true),
                        Serial = row.Item.Serial is { } serial && serial != Guid.Empty
                            ? serial.ToString("N")
                            : null
                    };
                }).ToArray()
            };
        }

        // Both previews use the same cap and rules, and the result is returned as an untyped
        // object for serialisation.
        return new
        {
            Inventory = Preview(rows),
            Vault = Preview(vault)
        };
    }

    [HttpPost("password")]
    public async ValueTask<IActionResult> ChangePasswordAsync([FromBody] WebsitePasswordChangeRequest request)
    {
        Response.Headers.CacheControl = "no-store";
        // Malformed current credentials get the same 401 as a failed authentication below.
        if (string.IsNullOrWhiteSpace(request.LoginName) ||
            request.LoginName.Length > MaxLoginNameLength ||
            string.IsNullOrEmpty(request.Password) ||
            request.Password.Length > MaxPasswordLength)
        {
            return Unauthorized(new { Error = "login" });
        }

        var nextPassword = request.NewPassword;
        // The new password must be 3 to 20 characters from space through tilde. A tab or an
        // accented letter such as "é" is rejected with 400 before any database work.
        if (nextPassword is null ||
            nextPassword.Length is < MinPasswordLength or > MaxPasswordLength ||
            nextPassword.Any(c => c is < ' ' or > '~'))
        {
            return BadRequest(new { Error = "password" });
        }

        // The 30-second limit is linked to request abort, and it covers authentication,
        // reservation and the write alike.
        using var timeout = CancellationTokenSource.CreateLinkedTokenSource(HttpContext.RequestAborted);
        timeout.CancelAfter(TimeSpan.FromSeconds(30));
        var cancellationToken = timeout.Token;
        var configuration = await _configurations.GetOwnerAsync(Guid.Empty, cancellationToken)
            .ConfigureAwait(false);
        using var authentication = _persistence.CreateNewPlayerContext(configuration);
        var account = await authentication.GetAccountByLoginNameAsync(
                request.LoginName.Trim(), request.Password, cancellationToken)
            .ConfigureAwait(false);
        if (account is null || account.IsBot ||
            account.State is AccountState.Blocked or AccountState.Banned)
        {
            return Unauthorized(new { Error = "login" });
        }
        // A random token in the range [256, int.MaxValue) identifies this reservation. The same
        // value is passed to the release call.
        var reservation = RandomNumberGenerator.GetInt32(256, int.MaxValue);
        // When the login server refuses the reservation, the password is left unchanged and 409
        // "online" is returned.
        if (!await _loginServer.TryReserveAccountAsync(account.LoginName, reservation)
                .ConfigureAwait(false))
        {
            return Conflict(new { Error = "online" });
        }

        // The finally block releases the reservation even when the write fails, throws or is
        // cancelled.
        try
        {
            // The stored login name and the current password are passed on, so the write
            // re-authenticates rather than reusing the entity read before the reservation.
            return await WritePasswordAsync(configuration, account.LoginName, request.Password,
                nextPassword, cancellationToken).ConfigureAwait(false);
        }
        finally { await _loginServer.ReleaseAccountReservationAsync(account.LoginName, reservation)
            .ConfigureAwait(false); }
    }

    private async ValueTask<IActionResult> WritePasswordAsync(GameConfiguration configuration,
        string loginName, string password, string nextPassword, CancellationToken cancellationToken)
    {
        // A fresh context re-checks credentials and account state now that the reservation is
        // held. The earlier check ran before it, and its entity belongs to a different context.
        using var context = _persistence.CreateNewPlayerContext(configuration);
        var account = await context.GetAccountByLoginNameAsync(loginName, password, cancellationToken)
            .ConfigureAwait(false);
        if (account is null || account.IsBot ||
            account.State is AccountState.Blocked or AccountState.Banned)
        {
            return Unauthorized(new { Error = "login" });
        }

        // BCrypt generates a new salt on each call and uses its default work factor.
        account.PasswordHash = BCrypt.Net.BCrypt.HashPassword(nextPassword);
        // A save that reports failure becomes a 500 response, and the success log below is
        // skipped.
        if (!await context.SaveChangesAsync(cancellationToken).ConfigureAwait(false))
        {
            return StatusCode(500, new { Error = "server" });
        }

        // Only the login name is logged; neither password appears in the message.
        _logger.LogInformation("The account {LoginName} changed its password on the website.",
            account.LoginName);
        return Ok(new { Changed = true });
    }
}
