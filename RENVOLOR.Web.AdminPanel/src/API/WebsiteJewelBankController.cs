using System.Security.Cryptography;
using System.Text.Json;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns.JewelBank;
using RENVOLOR.GameLogic.PlugIns.ResetOptions;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>
/// The website's Jewel Bank JSON API. Every endpoint answers <c>enabled:false</c> or 403 while the
/// plug-in has the website flag off, so the page's fail-safe default holds.
///
/// Balances and queued withdrawals are read from the database: an import runs before a
/// withdrawal, so the check sees this account's current balance.
/// </summary>
[ApiController]
[Route("api/website/jewel-bank")]
public sealed class WebsiteJewelBankController : ControllerBase
{
    private readonly IPersistenceContextProvider persistenceContextProvider;
    private readonly IDataSource<GameConfiguration> gameConfigurationSource;
    private readonly ILoginServer loginServer;
    private readonly IServerProvider serverProvider;
    private readonly ILogger<WebsiteJewelBankController> logger;

    public WebsiteJewelBankController(
        IPersistenceContextProvider persistence,
        IDataSource<GameConfiguration> gameConfigurationSource,
        ILoginServer loginServer,
        IServerProvider serverProvider,
        ILogger<WebsiteJewelBankController> logger)
    {
        persistenceContextProvider = persistence;
        this.gameConfigurationSource = gameConfigurationSource;
        this.loginServer = loginServer;
        this.serverProvider = serverProvider;
        this.logger = logger;
    }

    /// <summary>Shared prices/quota for the page header. No secrets.</summary>
    [HttpGet]
    [AllowAnonymous]
    public async Task<IActionResult> GetAsync()
    {
        // No caching, so each request reads the plug-in settings afresh and a page never shows
        // stale prices or quota.
        Response.Headers.CacheControl = "no-store";

        var cancellationToken = HttpContext.RequestAborted;
        var engine = await EngineAsync(cancellationToken).ConfigureAwait(false);
        // A missing engine (plug-in not active) and a website flag that is off both give the same
        // disabled body.
        return engine?.Configuration is { AllowWebsite: true }
            ? Content(JewelBankStateWriter.WritePublic(engine), "application/json")
            : Content("{\"v\":1,\"enabled\":false}", "application/json");
    }

    /// <summary>
    /// One account's bank plus its characters (for the character dropdown). The body's
    /// credentials are what authorize reading this account's bank — verified here against the
    /// database, so no other account's bank is reachable.
    /// </summary>
    [HttpPost("account")]
    [Authorize(AuthenticationSchemes = "Cookies,RENVOLOR.ApiKey", Policy = "Admin.AuthenticatedOperator")]
    public async Task<IActionResult> AccountAsync([FromBody] JewelBankAccountRequest request)
    {
        var cancellationToken = HttpContext.RequestAborted;
        var engine = await EngineAsync(cancellationToken).ConfigureAwait(false);
        if (engine?.Configuration is not { AllowWebsite: true })
            return StatusCode(403, new { result = "off" });

        var configuration = await gameConfigurationSource.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
        using var context = persistenceContextProvider.CreateNewPlayerContext(configuration);

        // A null account covers unknown login, wrong password, over-long input, bots, and banned
        // or blocked accounts, and all of them get the same 401, so the reply doesn't reveal which
        // one applied.
        var account = await AuthenticateAsync(context, request.LoginName, request.Password, cancellationToken)
            .ConfigureAwait(false);
        if (account is null) return Unauthorized(new { result = "login" });

        var response = await SerializeAccountResponseAsync(engine, account).ConfigureAwait(false);
        return Content(response, "application/json");
    }

    /// <summary>
    /// Queue one withdrawal for this account. The import runs first so the check sees this
    /// account's current balance; the withdrawal is committed together with its asset operation,
    /// so a clean answer means it is recorded exactly once.
    /// </summary>
    [HttpPost("withdraw")]
    [Authorize(AuthenticationSchemes = "Cookies,RENVOLOR.ApiKey", Policy = "Admin.AuthenticatedOperator")]
    public async Task<IActionResult> WithdrawAsync([FromBody] JewelBankWithdrawRequest request)
    {
        var cancellationToken = HttpContext.RequestAborted;
        var engine = await EngineAsync(cancellationToken).ConfigureAwait(false);
        if (engine?.Configuration is not { AllowWebsite: true })
            return StatusCode(403, new { result = "off" });

        var configuration = await gameConfigurationSource.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
        using var context = persistenceContextProvider.CreateNewPlayerContext(configuration);

        var account = await AuthenticateAsync(context, request.LoginName, request.Password, cancellationToken)
            .ConfigureAwait(false);
        if (account is null) return Unauthorized(new { result = "login" });

        // The import is limited to this account's login and id, so one withdrawal doesn't import
        // for other accounts.
        await JewelBankDatabaseImport.RunAsync(persistenceContextProvider, configuration, engine.Store, false,
            account.LoginName, account.GetId()).ConfigureAwait(false);

        // Example: 0 or -3 becomes 1 and 500 becomes 50, so one press never withdraws more than
        // 50.
        var quantity = Math.Clamp(request.Quantity, 1, 50);
        // Trimmed so surrounding spaces don't make a valid key miss.
        var key = request.JewelKey?.Trim() ?? string.Empty;
        var entry = engine.FindByKey(key);
        if (entry is null)
        {
            // An unknown jewel gets the same wording as a short balance, with status 200 and fresh
            // state so the page redraws.
            var noText = await SerializeAccountResponseAsync(engine, account,
                "JewelNotAllowed", "Insufficient banked jewels or invalid jewel.",
                "Số dư ngọc không đủ hoặc loại ngọc không hợp lệ.")
                .ConfigureAwait(false);
            return Content(noText, "application/json");
        }

        // The operation id identifies THIS button press; a request without one gets a fresh one.
        var operationId = request.OperationId is { } requested && requested != Guid.Empty
            ? requested
            : Guid.NewGuid();

        // Example: key K with quantity 5 gives "web-withdraw|K:5". Its hash is stored with the
        // operation, so reusing the id for another jewel or quantity no longer matches.
        var payload = $"web-withdraw|{entry.Key}:{quantity}";

        // The kind string must stay equal to the one ReadBankAsync filters on, or queued
        // withdrawals drop out of the page.
        var operation = new AssetOperationRequest(
            operationId,
            account.GetId(),
            "jewel-web-withdraw",
            JewelBankPlugIn.PayloadHash(payload),
            "website",
            payload,
            new[] { new JewelBankDelta(entry.Key, -quantity, int.MaxValue) },
            entry.Key,
            quantity,
            null,
            0,
            null);

        AssetCommitStatus outcome;
        try
        {
            // Cancellation is excluded from the catch, so an aborted request propagates without
            // the probe.
            outcome = await context.SaveChangesWithAssetOperationAsync(operation, cancellationToken)
                .ConfigureAwait(false);
        }
        catch (Exception exception) when (exception is not OperationCanceledException)
        {
            // A FAILED outcome and a LOST answer look identical from here, so the ledger row is
            // the verdict: asking for it after the failure tells whether it was applied.
            logger.LogWarning(exception, "Jewel Bank (website): the withdrawal {Operation} of {Login} failed or lost its answer.", operationId, account.LoginName);

            // A fresh context, so the probe reads the database rather than the failed context's
            // tracked state.
            using var probe = persistenceContextProvider.CreateNewPlayerContext(configuration);
            AssetOperation? settled = await probe.GetAssetOperationAsync(operationId, cancellationToken)
                .ConfigureAwait(false);

            // The operationId is returned so the page can resend under it.
            if (settled is null)
                // No row: nothing was applied, so retrying under the SAME id is safe.
                return StatusCode(503, new { result = "retry", operationId });

            // A row with the same hash means this press was already applied and is handled as a
            // success. A different hash means the id belongs to another payload.
            outcome = settled.PayloadHash == operation.PayloadHash
                ? AssetCommitStatus.AlreadyCommitted
                : AssetCommitStatus.Conflict;
        }

        // Nothing is applied for this request, and the id is echoed so the page can tell which
        // press clashed.
        if (outcome == AssetCommitStatus.Conflict)
            return Conflict(new { result = "operationId", operationId });

        // Same wording as an unknown jewel, so the answer doesn't tell the two apart.
        if (outcome == AssetCommitStatus.Refused)
        {
            var noText = await SerializeAccountResponseAsync(engine, account,
                "InsufficientBalance", "Insufficient banked jewels or invalid jewel.",
                "Số dư ngọc không đủ hoặc loại ngọc không hợp lệ.")
                .ConfigureAwait(false);
            return Content(noText, "application/json");
        }

        // Every outcome not handled above reaches this point, including Replayed. A retried press
        // logs and refreshes again, yet it is recorded once.
        logger.LogInformation("Jewel Bank (website): {Login} queued {Qty} x {Key} for in-game delivery.", account.LoginName, quantity, key);

        // The player may be in game right now: push the new state without relogging.
        await RefreshOnlineAsync(account.LoginName).ConfigureAwait(false);

        var okText = await SerializeAccountResponseAsync(engine, account,
            "Queued", $"Withdrew {quantity} × {key}! Claim automatically on next login or press F7.",
            $"Đã rút {quantity} × {key}! Tự động nhận khi vào game hoặc bấm F7.")
            .ConfigureAwait(false);
        return Content(okText, "application/json");
    }

    /// <summary>
    /// Clear one character's spent master skills from the website, under the same per-account
    /// reservation the login server holds while a player is logged in. The clear is refused
    /// outright while the account is online.
    /// </summary>
    [HttpPost("clear-master")]
    [Authorize(AuthenticationSchemes = "Cookies,RENVOLOR.ApiKey", Policy = "Admin.AuthenticatedOperator")]
    public async Task<IActionResult> ClearMasterAsync([FromBody] JewelBankClearMasterRequest request)
    {
        var cancellationToken = HttpContext.RequestAborted;
        var engine = await EngineAsync(cancellationToken).ConfigureAwait(false);
        if (engine?.Configuration is not { AllowWebsite: true })
            return StatusCode(403, new { result = "off" });

        // A distinct result lets the page tell "clear disabled" apart from "bank off".
        if (!engine.Configuration.AllowClearMasterSkills)
            return StatusCode(403, new { result = "clearDisabled" });

        var configuration = await gameConfigurationSource.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);

        // Cheap check first: credentials and character ownership.
        {
            // This block disposes the check context before the reservation. The clear below
            // reloads the account under the reservation instead of reusing this copy.
            using var check = persistenceContextProvider.CreateNewPlayerContext(configuration);
            var account = await AuthenticateAsync(check, request.LoginName, request.Password, cancellationToken)
                .ConfigureAwait(false);
            if (account is null) return Unauthorized(new { result = "login" });

            // Ordinal, case-sensitive name match, the same as the == lookup after the reservation.
            if (account.Characters.All(c => !string.Equals(c.Name, request.Character, StringComparison.Ordinal)))
                return BadRequest(new { result = "character" });
        }

        // The same trimmed string must be used to reserve and to release, or the release misses.
        var login = request.LoginName.Trim();
        // A random token per request, so two website clears for the same login hold different
        // tokens.
        var reservation = RandomNumberGenerator.GetInt32(0x100, int.MaxValue);

        // While the account is logged in, our reservation is refused here.
        if (!await loginServer.TryReserveAccountAsync(login, reservation).ConfigureAwait(false))
        {
            using var busy = persistenceContextProvider.CreateNewPlayerContext(configuration);
            var account = await busy.GetAccountByLoginNameAsync(login, cancellationToken).ConfigureAwait(false);
            var busyText = await SerializeAccountResponseAsync(engine, account,
                "Online", "Log out of the game before clearing master skills on the website.",
                "Hãy thoát game trước khi tẩy điểm master trên website.")
                .ConfigureAwait(false);
            return Content(busyText, "application/json");
        }

        // Everything after a granted reservation sits inside try, so every return and exception
        // passes through the release.
        try
        {
            using var context = persistenceContextProvider.CreateNewPlayerContext(configuration);
            var account = await context.GetAccountByLoginNameAsync(login, cancellationToken).ConfigureAwait(false);
            // The account is read again under the reservation, so it reflects changes made before
            // the reservation was taken.
            if (account is null || account.Characters.FirstOrDefault(c => c.Name == request.Character) is not { } character)
                return BadRequest(new { result = "character" });

            // With nothing spent, the request returns before any fee is taken.
            if (ResetApplier.CountSpentMasterPoints(character) <= 0)
            {
                var none = await SerializeAccountResponseAsync(engine, account,
                    "NothingToClear", "Character has no spent master points.", "Nhân vật chưa cộng điểm master nào.")
                    .ConfigureAwait(false);
                return Content(none, "application/json");
            }

            // A negative configured fee counts as 0, for example -100 becomes 0.
            var zen = Math.Max(0, engine.Configuration.ClearMasterZen);
            // A character without an inventory counts as 0 zen, so any positive fee refuses it.
            if ((character.Inventory?.Money ?? 0) < zen)
            {
                var noZen = await SerializeAccountResponseAsync(engine, account,
                    "NotEnoughZen", $"Need {zen:N0} Zen.", $"Cần {zen:N0} Zen.").ConfigureAwait(false);
                return Content(noZen, "application/json");
            }

            var plan = new ResetPlan();
            if (engine.Configuration.ClearMasterCoins > 0)
                plan.Coins.Add(new ResetCoinCost(
                    engine.Configuration.ClearMasterCoinType, engine.Configuration.ClearMasterCoins));
            // Zen was checked above, so once coins are taken the zen deduction below cannot fall
            // short.
            if (!ResetApplier.TryTakeCoins(account, plan))
            {
                var noCoins = await SerializeAccountResponseAsync(engine, account,
                    "NotEnoughCoins", "Insufficient coins.", "Không đủ coin.").ConfigureAwait(false);
                return Content(noCoins, "application/json");
            }

            // Inventory is non-null here: with zen above 0, a null inventory already failed the
            // check above.
            if (zen > 0)
                character.Inventory!.Money -= zen;

            var refunded = await ResetApplier.ClearMasterSkillsOfflineAsync(character, context)
                .ConfigureAwait(false);

            // One save commits the coins, the zen and the master-point refund together.
            await context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
            // Recorded only after the save succeeds, so the log holds committed clears only.
            engine.RecordClearMaster(login, character.Name, refunded, "website", DateTime.UtcNow);

            var text = await SerializeAccountResponseAsync(engine, account, "ClearedMaster",
                $"Refunded {refunded} master point(s) on {character.Name}.", $"Đã hoàn {refunded} điểm master cho {character.Name}.")
                .ConfigureAwait(false);
            return Content(text, "application/json");
        }
        finally
        {
            // ALWAYS: a leftover reservation would lock the account out of the login server.
            // The release is matched by token, so it can never drop a player's real reservation.
            await loginServer.ReleaseAccountReservationAsync(login, reservation).ConfigureAwait(false);
        }
    }

    private static async Task<Account?> AuthenticateAsync(
        IPlayerContext context, string loginName, string password, CancellationToken cancellationToken)
    {
        // Anything longer than these bounds is no valid credential and costs no query.
        if (string.IsNullOrWhiteSpace(loginName) || string.IsNullOrEmpty(password)
            || loginName.Length > 10 || password.Length > 20)
            return null;

        var account = await context.GetAccountByLoginNameAsync(loginName.Trim(), password, cancellationToken).ConfigureAwait(false);
        if (account is null || account.IsBot || account.State is AccountState.Banned or AccountState.Blocked)
            return null;

        return account;
    }

    /// <summary>
    /// The bank plus the account's characters, ready for the website's char dropdown and quota
    /// hint. The optional <paramref name="result"/> fields come back on writes so the page can
    /// show what happened.
    /// </summary>
    private async Task<string> SerializeAccountResponseAsync(
        JewelBankEngine engine, Account account,
        string? result = null, string? messageEn = null, string? messageVi = null)
    {
        var (balances, queued) = await ReadBankAsync(account).ConfigureAwait(false);
        var stateJson = JewelBankStateWriter.WriteAccountState(
            engine, balances, queued, 0, 0, null, result, messageEn, messageVi);

        // If the snapshot fails, busy stays false and the page still renders.
        var busy = false;

        try
        {
            var snapshot = await loginServer.GetSnapshotAsync().ConfigureAwait(false);
            // The login is matched case-insensitively.
            busy = snapshot.Keys.Any(k => string.Equals(k, account.LoginName, StringComparison.OrdinalIgnoreCase));
        }
        catch
        {
        }

        // The character list feeds the clear-master dropdown.
        var characters = JsonSerializer.Serialize(account.Characters
            .OrderBy(c => c.CharacterSlot)
            .Select(c => new
            {
                name = c.Name,
                unspent = c.MasterLevelUpPoints,
                spent = ResetApplier.CountSpentMasterPoints(c),
                zen = c.Inventory?.Money ?? 0,
            }));

        // stateJson and characters are already JSON and are embedded as-is, for example
        // {"v":1,"busy":false,"state":{...},"characters":[...]}.
        return $"{{\"v\":1,\"busy\":{(busy ? "true" : "false")},\"state\":{stateJson},\"characters\":{characters}}}";
    }

    /// <summary>
    /// Ask every loaded server's Jewel Bank plug-in to send this login's current state, so an
    /// online player sees a website withdrawal without relogging.
    /// </summary>
    private async Task RefreshOnlineAsync(string login)
    {
        // Distinct, so a context shared by several servers gets the state pushed once per player.
        var contexts = serverProvider.Servers.OfType<IGameServerContextProvider>().Select(s => s.Context).Distinct();
        foreach (var context in contexts)
        {
            var plugIn = JewelBankPlugIn.Get(context);

            // Servers without the Jewel Bank plug-in are skipped.
            if (plugIn is null) continue;

            var players = await context.GetPlayersAsync().ConfigureAwait(false);
            foreach (var player in players.Where(p => string.Equals(
                p.Account?.LoginName, login, StringComparison.OrdinalIgnoreCase)))
                await plugIn.SendStateAsync(player, false).ConfigureAwait(false);
        }
    }

    private async Task<JewelBankEngine?> EngineAsync(CancellationToken cancellationToken)
    {
        var settings = await PlugInSettings.ReadActiveAsync<JewelBankConfiguration>(
                persistenceContextProvider, typeof(JewelBankPlugIn), () => new JewelBankConfiguration(), cancellationToken)
            .ConfigureAwait(false);

        // Each request builds a new engine over the store file named in settings. Null settings
        // yields null, which callers answer as disabled.
        return settings is null ? null : new JewelBankEngine(settings, JewelBankStore.Open(settings.FileName), true);
    }

    /// <summary>
    /// The caller's balances and the withdrawals queued but not yet claimed (F7), read from one
    /// database context, so the page stays coherent.
    /// </summary>
    private async Task<(IReadOnlyDictionary<string, int> Balances,
        IReadOnlyList<(string Id, string Key, int Count)> Queued)> ReadBankAsync(Account account)
    {
        // These reads use no request token, so an aborted request does not cut them short.
        var configuration = await gameConfigurationSource.GetOwnerAsync(Guid.Empty, default).ConfigureAwait(false);
        using var context = persistenceContextProvider.CreateNewPlayerContext(configuration);

        var accountId = account.GetId();
        var balances = await context.GetJewelBankBalancesAsync(accountId, default).ConfigureAwait(false);
        var operations = await context.GetPendingAssetOperationsAsync(accountId, default).ConfigureAwait(false);
        // Only website withdrawals with a pending key are listed. Ids use the "N" format: 32 hex
        // digits, no hyphens.
        var queued = operations
            .Where(operation => operation.Kind == "jewel-web-withdraw" && operation.PendingKey is not null)
            .Select(operation => (operation.Id.ToString("N"), operation.PendingKey!, operation.PendingCount))
            .ToList();

        return (balances, queued);
    }
}
