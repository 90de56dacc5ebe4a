/*
 * Serves the website's escrow endpoints: a public summary, a player's account view and a payment
 * callback. Each request builds its own escrow engine through EngineAsync from the plug-in's
 * stored settings, or from its defaults, and opens the store that configuration names. The account
 * view checks the enabled flag, then the player's credentials in a new player context, then lists
 * only contracts tied to that login or its characters. The callback parses the body itself, reads
 * the timestamp header and passes everything to EscrowDirectVndEngine, turning the returned code
 * into an HTTP status.
 */
using System.Globalization;
using System.Text.Json;
using RENVOLOR.GameLogic.PlayerActions;
using RENVOLOR.GameLogic.PlugIns.Escrow;
using RENVOLOR.Persistence;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>
/// The website's escrow: GET is the anonymous public state, the account view needs an
/// authenticated operator plus the player's own credentials in the body, and the direct-payment
/// webhook is checked by its own signature (<see cref="EscrowDirectVndEngine.VerifyAndCompleteWebhook"/>).
/// </summary>
[ApiController]
[Route("api/website/escrow")]
public sealed class WebsiteEscrowController : ControllerBase
{
    private readonly IPersistenceContextProvider _persistence;
    private readonly IDataSource<GameConfiguration> _gameConfigurationSource;

    public WebsiteEscrowController(
        IPersistenceContextProvider persistence,
        IDataSource<GameConfiguration> gameConfigurationSource)
    {
        _persistence = persistence;
        _gameConfigurationSource = gameConfigurationSource;
    }

    [HttpGet]
    [AllowAnonymous]
    public async Task<IActionResult> GetAsync()
    {
        // no-store stops caches from serving an old open-contract count.
        Response.Headers.CacheControl = "no-store";
        // The summary is returned even when escrow is off; enabled only reports it.
        var (engine, enabled) = await EngineAsync(HttpContext.RequestAborted).ConfigureAwait(false);
        var configuration = engine.Configuration;
        return Ok(new
        {
            enabled,
            configuration.FeePercent,
            configuration.AllowedCurrencies,
            configuration.DefaultDeadlineHours,
            configuration.MaxDeadlineHours,
            directVnd = EscrowDirectVndEngine.IsCompliantAndEnabled(configuration),
            openContracts = engine.Store.Read(data => data.Contracts.Count(c => c.Status == EscrowContractStatus.Open)),
        });
    }

    /// <summary>The account's contracts, what it is owed and its reputation, as the game's escrow window shows them.</summary>
    [HttpPost]
    [Authorize(AuthenticationSchemes = "Cookies,RENVOLOR.ApiKey",
        Policy = "Admin.AuthenticatedOperator")]
    public async Task<IActionResult> AccountAsync([FromBody] WebsiteAccountRequest request)
    {
        var ct = HttpContext.RequestAborted;
        var (engine, enabled) = await EngineAsync(ct).ConfigureAwait(false);
        if (!enabled)
            return StatusCode(StatusCodes.Status403Forbidden, new { error = "off" });
        // The configuration is needed to create the player context that checks the credentials.
        var gameConfig = await _gameConfigurationSource.GetOwnerAsync(Guid.Empty, ct).ConfigureAwait(false);
        var account = await AccountAsync(gameConfig, request.LoginName, request.Password, ct).ConfigureAwait(false);
        if (account is null)
            return Unauthorized(new { error = "login" });
        var login = account.LoginName;
        engine.ExpireDueContracts(DateTime.UtcNow);
        // A contract matches when the login is seller or acceptor, in any status, or when it is
        // still open and its target buyer is the login or one of the account's character names,
        // all ignoring case. Each match is projected for this viewer with other logins removed.
        var contracts = engine.Store.Read(data => data.Contracts
            .Where(c => string.Equals(c.SellerLogin, login, StringComparison.OrdinalIgnoreCase)
                || string.Equals(c.AcceptedByLogin, login, StringComparison.OrdinalIgnoreCase)
                || (c.Status == EscrowContractStatus.Open && (string.Equals(c.TargetBuyer, login, StringComparison.OrdinalIgnoreCase)
                    || account.Characters.Any(character => string.Equals(c.TargetBuyer, character.Name, StringComparison.OrdinalIgnoreCase)))))
            .Select(c => EscrowDirectVndEngine.ProjectForViewer(c, login).WithoutOtherLogins(login))
            .ToList());
        Response.Headers.CacheControl = "no-store";
        return Ok(new
        {
            enabled,
            loginName = login,
            contracts,
            owed = engine.PeekOwedDeliveries(login),
            reputation = engine.GetReputation(login),
        });
    }

    /// <summary>
    /// The bank's callback of a direct payment: the body as signed, with the amount and the
    /// payment reference; the signature, its time and nonce come in the X-RENVOLOR-* headers.
    /// </summary>
    [HttpPost("direct/webhook/{contractId}")]
    [AllowAnonymous]
    public async Task<IActionResult> DirectWebhookAsync(string contractId)
    {
        var ct = HttpContext.RequestAborted;
        Response.Headers.CacheControl = "no-store";
        // The raw text is kept because the exact body string goes to verification, and parsing
        // then re-serialising could change it.
        using var reader = new StreamReader(Request.Body);
        var body = await reader.ReadToEndAsync(ct).ConfigureAwait(false);
        long amount;
        string reference;
        try
        {
            // GetProperty throws KeyNotFoundException for a missing field. A value of the wrong
            // JSON kind throws InvalidOperationException. A number that does not fit a long throws
            // FormatException. Each of these becomes InvalidBody.
            using var document = JsonDocument.Parse(body);
            amount = document.RootElement.GetProperty("amountVnd").GetInt64();
            // A JSON null reference becomes an empty string.
            reference = document.RootElement.GetProperty("reference").GetString() ?? string.Empty;
        }
        catch (Exception ex) when (ex is JsonException or KeyNotFoundException or InvalidOperationException or FormatException)
        {
            return BadRequest(new { code = "InvalidBody" });
        }

        // A missing or non-numeric timestamp is rejected before any engine is built. Missing
        // signature or nonce headers arrive as empty strings.
        if (!long.TryParse(Request.Headers["X-RENVOLOR-Timestamp"].ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var timestamp))
            return BadRequest(new { code = "MissingSignature" });
        var (engine, _) = await EngineAsync(ct).ConfigureAwait(false);
        var (code, _) = new EscrowDirectVndEngine(engine.Configuration, engine.Store).VerifyAndCompleteWebhook(
            contractId,
            body,
            Request.Headers["X-RENVOLOR-Signature"].ToString(),
            timestamp,
            Request.Headers["X-RENVOLOR-Nonce"].ToString(),
            amount,
            reference,
            DateTime.UtcNow);
        // Only "Ok" and "NotFound" get their own statuses. Any other code, including an unknown
        // one, is 400.
        return code switch
        {
            "Ok" => Ok(new { code }),
            "NotFound" => NotFound(new { code }),
            _ => BadRequest(new { code }),
        };
    }

    /// <summary>
    /// Returns null for every rejection, and callers map all of them to 401.
    /// </summary>
    private async Task<Account?> AccountAsync(
        GameConfiguration configuration, string loginName, string password, CancellationToken cancellationToken)
    {
        // The limits are checked on the untrimmed login, so " abcdefghij" (11 characters) fails
        // here even though its trimmed form has 10.
        if (string.IsNullOrWhiteSpace(loginName) || string.IsNullOrEmpty(password) ||
            loginName.Length > 10 || password.Length > 20)
            return null;
        using var context = _persistence.CreateNewPlayerContext(configuration);
        var account = await context.GetAccountByLoginNameAsync(loginName.Trim(), password, cancellationToken).ConfigureAwait(false);
        // Bots and permanently or temporarily banned accounts are treated like a failed login.
        return account is null or { IsBot: true } or { State: AccountState.PermaBanned or AccountState.TemporarilyBanned } ? null : account;
    }

    /// <summary>
    /// The engine over the stored settings of the escrow plug-in (its defaults when none are
    /// stored); enabled when the plug-in is active and its settings switch it on.
    /// </summary>
    private async Task<(EscrowEngine Engine, bool Enabled)> EngineAsync(CancellationToken cancellationToken)
    {
        var (_, active, configuration) = await PlugInSettings.ReadStoredAsync<EscrowConfiguration>(
            _persistence, typeof(EscrowContractsPlugIn), cancellationToken).ConfigureAwait(false);
        // The defaults apply only when nothing is stored. The plug-in must still be active for
        // escrow to count as enabled.
        var effective = configuration ?? (EscrowConfiguration)new EscrowContractsPlugIn().CreateDefaultConfig();
        // Both conditions must hold. An active plug-in whose settings have Enabled false makes GET
        // report enabled false and the account view return 403.
        return (new EscrowEngine(effective, EscrowStore.Open(effective.FileName)), active && effective.Enabled);
    }
}
