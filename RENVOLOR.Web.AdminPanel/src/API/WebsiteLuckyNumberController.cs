/*
 * Serves the Daily Lucky Number feature over HTTP. Every action builds a fresh LuckyNumberEngine
 * from the stored plug-in settings and the store file those settings name, so the controller
 * itself keeps no game state. The anonymous GET returns public state with item names. The
 * "account" and "pick" actions need an authenticated operator plus the player's login name and
 * password in the body. They answer 403 "off" while the plug-in is disabled or website use is not
 * allowed. Pick maps its result to English and Vietnamese messages, and all output is JSON text
 * produced by LuckyNumberStateWriter.
 */
using RENVOLOR.GameLogic.PlayerActions;
using RENVOLOR.GameLogic.PlugIns.LuckyNumber;
using RENVOLOR.Persistence;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace RENVOLOR.Web.AdminPanel.API;

[ApiController]
[Route("api/website/lucky-number")]
public sealed class WebsiteLuckyNumberController : ControllerBase
{
    private readonly IPersistenceContextProvider _persistence;
    private readonly IDataSource<GameConfiguration> _gameConfigurationSource;
    /// <summary>
    /// Used only to log a failed item-name lookup.
    /// </summary>
    private readonly ILogger<WebsiteLuckyNumberController> _logger;

    public WebsiteLuckyNumberController(
        IPersistenceContextProvider persistence,
        IDataSource<GameConfiguration> gameConfigurationSource,
        ILogger<WebsiteLuckyNumberController> logger)
    {
        _persistence = persistence;
        _gameConfigurationSource = gameConfigurationSource;
        _logger = logger;
    }

    [HttpGet]
    [AllowAnonymous]
    public async Task<IActionResult> GetAsync()
    {
        // Public state is marked no-store so each GET reads current state.
        Response.Headers.CacheControl = "no-store";
        var ct = HttpContext.RequestAborted;
        var engine = await EngineAsync(ct).ConfigureAwait(false);
        var now = DateTime.UtcNow;
        // If the configuration cannot be loaded, this yields a resolver returning null for every
        // item, so the GET still succeeds.
        var names = await ItemNamesAsync(ct).ConfigureAwait(false);
        return Content(LuckyNumberStateWriter.WritePublic(engine, now, names), "application/json");
    }

    [HttpPost("account")]
    [Authorize(AuthenticationSchemes = "Cookies,RENVOLOR.ApiKey",
        Policy = "Admin.AuthenticatedOperator")]
    public async Task<IActionResult> AccountAsync([FromBody] LuckyNumberAccountRequest request)
    {
        var ct = HttpContext.RequestAborted;
        var engine = await EngineAsync(ct).ConfigureAwait(false);
        // Checked before credentials, so a disabled feature answers 403 even when the login
        // details are wrong.
        if (!engine.Enabled || !engine.Configuration.AllowWebsite)
            return StatusCode(StatusCodes.Status403Forbidden, new { error = "off" });
        var gameConfig = await _gameConfigurationSource.GetOwnerAsync(Guid.Empty, ct).ConfigureAwait(false);
        // Calls the private credential-check overload, not this action.
        var account = await AccountAsync(gameConfig, request.LoginName, request.Password, ct).ConfigureAwait(false);
        if (account is null)
            return Unauthorized(new { error = "login" });
        // Unlike GET, item names come straight from gameConfig, so no fallback resolver is
        // involved here.
        return Content(LuckyNumberStateWriter.WriteAccountState(
            engine, account.LoginName, DateTime.UtcNow, LuckyNumberPlugIn.ItemNames(gameConfig)), "application/json");
    }

    [HttpPost("pick")]
    [Authorize(AuthenticationSchemes = "Cookies,RENVOLOR.ApiKey",
        Policy = "Admin.AuthenticatedOperator")]
    public async Task<IActionResult> PickAsync([FromBody] LuckyNumberPickRequest request)
    {
        var ct = HttpContext.RequestAborted;
        var engine = await EngineAsync(ct).ConfigureAwait(false);
        if (!engine.Enabled || !engine.Configuration.AllowWebsite)
            return StatusCode(StatusCodes.Status403Forbidden, new { error = "off" });
        var gameConfig = await _gameConfigurationSource.GetOwnerAsync(Guid.Empty, ct).ConfigureAwait(false);
        var account = await AccountAsync(gameConfig, request.LoginName, request.Password, ct).ConfigureAwait(false);
        if (account is null)
            return Unauthorized(new { error = "login" });
        // The account's stored login name is passed for both name arguments, and "website" as the
        // last argument.
        var result = engine.Pick(
            account.LoginName,
            account.LoginName,
            request.Number,
            DateTime.UtcNow,
            "website");
        // Despite its name, error holds the English message for every outcome, success included;
        // "00" pads the number, so 7 shows as "07"; any result not listed falls to the turned-off
        // message.
        var (error, vi) = result switch
        {
            LuckyNumberPickResult.Success => ($"Picked lucky number {request.Number:00}!",
                $"Đã chọn số may mắn {request.Number:00}!"),
            LuckyNumberPickResult.OutOfRange => ($"Number must be between {engine.Configuration.MinNumber} and {engine.Configuration.MaxNumber}.",
                $"Số phải từ {engine.Configuration.MinNumber} đến {engine.Configuration.MaxNumber}."),
            LuckyNumberPickResult.DailyLimitReached => ("You already reached today's pick limit.",
                "Bạn đã đạt giới hạn chọn số hôm nay."),
            LuckyNumberPickResult.DuplicateNumber => ("You already picked that number for this draw.",
                "Bạn đã chọn số này cho kỳ quay hôm nay."),
            _ => ("Daily lucky number is currently turned off.",
                "Tính năng Con số may mắn hiện đang tắt.")
        };
        // result.ToString() writes the enum name, for example "Success" or "OutOfRange".
        return Content(LuckyNumberStateWriter.WriteAccountState(
            engine, account.LoginName, DateTime.UtcNow, LuckyNumberPlugIn.ItemNames(gameConfig),
            result.ToString(), error, vi), "application/json");
    }

    /// <summary>
    /// Returns null for blank or overlong input (name over 10, password over 20 characters),
    /// unknown credentials, bot accounts and temporarily or permanently banned accounts; callers
    /// map all of these to 401.
    /// </summary>
    private async Task<Account?> AccountAsync(
        GameConfiguration configuration, string loginName, string password, CancellationToken cancellationToken)
    {
        if (string.IsNullOrWhiteSpace(loginName) || string.IsNullOrEmpty(password) ||
            loginName.Length > 10 || password.Length > 20)
            return null;
        using var context = _persistence.CreateNewPlayerContext(configuration);
        // The length check above ran on the untrimmed name, so " abcdefghij" (11 characters) is
        // rejected although it trims to 10.
        var account = await context.GetAccountByLoginNameAsync(loginName.Trim(), password, cancellationToken).ConfigureAwait(false);
        return account is null or { IsBot: true } or { State: AccountState.PermaBanned or AccountState.TemporarilyBanned } ? null : account;
    }

    private async Task<LuckyNumberEngine> EngineAsync(CancellationToken cancellationToken)
    {
        var item = PlugInSettings.ReadStoredAsync<LuckyNumberConfiguration>(
            _persistence, typeof(LuckyNumberPlugIn), cancellationToken).ConfigureAwait(false);
        // The stored enabled flag is used even when no configuration was saved.
        var (_, enabled, configuration) = await item;
        // Missing stored settings fall back to default configuration values, including the store
        // file name.
        var effective = configuration ?? new LuckyNumberConfiguration();
        // The store is reopened by file name on each request.
        return new LuckyNumberEngine(effective, LuckyNumberStore.Open(effective.FileName), enabled);
    }

    private async Task<Func<short, short, string?>> ItemNamesAsync(CancellationToken cancellationToken)
    {
        try
        {
            var configuration = await _gameConfigurationSource.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
            return LuckyNumberPlugIn.ItemNames(configuration);
        }
        catch (Exception exception)
        {
            _logger.LogDebug(exception, "Could not load item names for Daily Lucky Number.");
            // A static lambda needs no captured state and returns null for any item pair.
            return static (_, _) => null;
        }
    }
}
