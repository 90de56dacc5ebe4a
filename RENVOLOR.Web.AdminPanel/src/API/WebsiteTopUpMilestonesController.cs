/*
 * Serves the top-up milestone feature to the website. An anonymous GET returns the public
 * milestone state. POST account and POST claim first check a game login and password, then return
 * that account's state or record a claim. Every request builds a new engine from the active plugin
 * settings and its file store, and answers with a disabled marker or a 403 when there are no
 * active settings. A claim that carries a coin grant is paid through a running game context that
 * has the plugin, or else through the cash shop coin service, and the store is then saved under
 * its lock.
 */
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns.TopUpMilestones;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace RENVOLOR.Web.AdminPanel.API;

[ApiController]
[Route("api/website/topup-milestones")]
public sealed class WebsiteTopUpMilestonesController : ControllerBase
{
    private readonly IPersistenceContextProvider persistence;
    private readonly IDataSource<RENVOLOR.DataModel.Configuration.GameConfiguration> gameConfigurationSource;
    private readonly ILogger<WebsiteTopUpMilestonesController> logger;

    public WebsiteTopUpMilestonesController(
        IPersistenceContextProvider persistence,
        IDataSource<RENVOLOR.DataModel.Configuration.GameConfiguration> gameConfigurationSource,
        ILogger<WebsiteTopUpMilestonesController> logger)
    {
        this.persistence = persistence;
        this.gameConfigurationSource = gameConfigurationSource;
        this.logger = logger;
    }

    [HttpGet]
    [AllowAnonymous]
    public async Task<IActionResult> GetAsync()
    {
        // Turns off caching, so each poll of this endpoint reflects the current milestone state.
        Response.Headers.CacheControl = "no-store";
        var engine = await EngineAsync(HttpContext.RequestAborted).ConfigureAwait(false);
        // A null engine means ReadActiveAsync returned no settings. In that case a fixed version-1
        // payload with enabled false is returned, and neither the store nor the item names are
        // loaded.
        return engine is null ? Content("{\"v\":1,\"enabled\":false}", "application/json")
            : Content(TopUpMilestoneStateWriter.WritePublic(engine, await ItemNamesAsync(HttpContext.RequestAborted).ConfigureAwait(false)), "application/json");
    }

    [HttpPost("account")]
    [Authorize(AuthenticationSchemes = "Cookies,RENVOLOR.ApiKey", Policy = "Admin.AuthenticatedOperator")]
    public async Task<IActionResult> AccountAsync([FromBody] TopUpMilestoneAccountRequest request)
    {
        var cancellationToken = HttpContext.RequestAborted;
        var engine = await EngineAsync(cancellationToken).ConfigureAwait(false);
        // The property pattern fails both when the engine is null and when AllowWebsite is false,
        // so both cases answer 403 with the message off.
        if (engine is not { Configuration.AllowWebsite: true })
        {
            return StatusCode(StatusCodes.Status403Forbidden, new { message = "off" });
        }

        var configuration = await gameConfigurationSource.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
        // AccountAsync returns null for malformed, wrong, bot or banned credentials, and every one
        // of these maps to the same 401 login response.
        var account = await AccountAsync(configuration, request.LoginName, request.Password, cancellationToken).ConfigureAwait(false);
        return account is null ? Unauthorized(new { message = "login" }) : Content(TopUpMilestoneStateWriter.WriteAccountState(
            engine,
            account.LoginName,
            TopUpMilestonesPlugIn.ItemNames(configuration)), "application/json");
    }

    [HttpPost("claim")]
    [Authorize(AuthenticationSchemes = "Cookies,RENVOLOR.ApiKey", Policy = "Admin.AuthenticatedOperator")]
    public async Task<IActionResult> ClaimAsync([FromBody] TopUpMilestoneClaimRequest request)
    {
        var cancellationToken = HttpContext.RequestAborted;
        var engine = await EngineAsync(cancellationToken).ConfigureAwait(false);
        if (engine is not { Configuration.AllowWebsite: true })
        {
            return StatusCode(StatusCodes.Status403Forbidden, new { message = "off" });
        }

        var configuration = await gameConfigurationSource.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
        var account = await AccountAsync(configuration, request.LoginName, request.Password, cancellationToken).ConfigureAwait(false);
        if (account is null)
        {
            return Unauthorized(new { message = "login" });
        }

        // A missing StepId is passed to the engine as an empty string. Per the switch below, any
        // result other than Claimed, AlreadyClaimed or NotEligible is reported as step not found.
        var outcome = engine.Claim(account.LoginName, request.StepId ?? string.Empty, DateTime.UtcNow);
        // Coins are paid only for a Claimed result that carries a CoinGrant. The payment happens
        // after engine.Claim returns and before the store is saved.
        if (outcome.Result == TopUpClaimResult.Claimed
            && outcome.CoinGrant is { } grant)
        {
            await GrantCoinsAsync(configuration, grant, cancellationToken).ConfigureAwait(false);
        }

        // The save runs for every outcome, not only Claimed. It holds Store.Lock so it cannot
        // interleave with other code that locks the same object.
        lock (engine.Store.Lock)
        {
            engine.Store.SaveIfChanged();
        }

        // Each result maps to a pair of messages, English first and Vietnamese second. The default
        // arm covers every remaining result value.
        var (message, messageVi) = outcome.Result switch
        {
            TopUpClaimResult.Claimed => ($"Milestone claimed: {outcome.Step?.TitleEn}!", $"Đã nhận mốc nạp: {outcome.Step?.TitleVi}!"),
            TopUpClaimResult.AlreadyClaimed => ("You already claimed this milestone.", "Bạn đã nhận mốc nạp này rồi."),
            TopUpClaimResult.NotEligible => ("Your total top-up has not reached this milestone yet.", "Tổng nạp của bạn chưa đạt mốc này."),
            _ => ("Milestone step not found.", "Không tìm thấy mốc nạp."),
        };
        // Returns the account state together with the result name from ToString, for example
        // Claimed or NotEligible, and both messages.
        return Content(TopUpMilestoneStateWriter.WriteAccountState(
            engine,
            account.LoginName,
            TopUpMilestonesPlugIn.ItemNames(configuration),
            outcome.Result.ToString(),
            message,
            messageVi), "application/json");
    }

    /// <summary>
    /// Pays a grant once. The first known context whose TopUpMilestonesPlugIn lookup is non-null
    /// receives it through MissionCoinGranter, and the method returns. Only when no context
    /// qualifies, including when none are known, is the grant written through a new
    /// CashShopCoinService. The cancellation token reaches only that fallback.
    /// </summary>
    private async Task GrantCoinsAsync(
        RENVOLOR.DataModel.Configuration.GameConfiguration configuration,
        RENVOLOR.GameLogic.PlugIns.Missions.CoinGrant grant,
        CancellationToken cancellationToken)
    {
        foreach (IGameContext context in TopUpMilestonesPlugIn.KnownContexts())
        {
            if (TopUpMilestonesPlugIn.Get(context) is null)
            {
                continue;
            }

            await RENVOLOR.GameLogic.PlugIns.Missions.MissionCoinGranter.GrantAsync(context, grant, "RENVOLOR top-up milestones").ConfigureAwait(false);
            return;
        }

        await new CashShopCoinService(persistence, gameConfigurationSource).GrantAsync(
            grant.LoginName,
            grant.CoinType,
            grant.Amount,
            grant.Reason,
            grant.Reference,
            "RENVOLOR top-up milestones",
            cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Rejects a blank login, an empty password, a login over 10 characters or a password over 20
    /// before any database access. Length is measured on the untrimmed login, so " bob " counts as
    /// 5, while the lookup uses the trimmed name.
    /// </summary>
    private async Task<Account?> AccountAsync(
        RENVOLOR.DataModel.Configuration.GameConfiguration configuration,
        string? loginName,
        string? password,
        CancellationToken cancellationToken)
    {
        if (string.IsNullOrWhiteSpace(loginName) || string.IsNullOrEmpty(password) || loginName.Length > 10 || password.Length > 20)
        {
            return null;
        }

        // A player context is created for each call and disposed when the method returns.
        using var context = persistence.CreateNewPlayerContext(configuration);
        var account = await context.GetAccountByLoginNameAsync(loginName.Trim(), password, cancellationToken).ConfigureAwait(false);
        // Bot accounts and accounts in the Banned or TemporarilyBanned state are treated like
        // failed logins.
        return account is { IsBot: false, State: not AccountState.Banned and not AccountState.TemporarilyBanned } ? account : null;
    }

    /// <summary>
    /// Reads the active TopUpMilestonesPlugIn settings, passing a factory for a default
    /// configuration. It returns null when ReadActiveAsync yields none. Otherwise it builds a new
    /// engine over the store opened from configuration.FileName, so each request works on its own
    /// engine instance.
    /// </summary>
    private async Task<TopUpMilestoneEngine?> EngineAsync(CancellationToken cancellationToken)
    {
        var configuration = await PlugInSettings.ReadActiveAsync(
            persistence,
            typeof(TopUpMilestonesPlugIn),
            () => new TopUpMilestonesConfiguration(),
            cancellationToken).ConfigureAwait(false);
        return configuration is null ? null : new TopUpMilestoneEngine(configuration, TopUpMilestoneStore.Open(configuration.FileName), true);
    }

    /// <summary>
    /// Returns an item-name lookup keyed by two shorts. If loading the game configuration fails,
    /// the error is logged at debug level and replaced by a lookup that returns null for every
    /// pair, so the public GET still renders.
    /// </summary>
    private async Task<Func<short, short, string?>> ItemNamesAsync(CancellationToken cancellationToken)
    {
        try
        {
            var configuration = await gameConfigurationSource.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
            return TopUpMilestonesPlugIn.ItemNames(configuration);
        }
        catch (Exception exception)
        {
            logger.LogDebug(exception, "Could not load item names for top-up milestones.");
            return (_, _) => null;
        }
    }
}
