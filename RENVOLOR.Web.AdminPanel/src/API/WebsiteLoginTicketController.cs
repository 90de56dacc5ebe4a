/*
 * Exchanges an authenticated operator request for a short-lived web login ticket for a game
 * account. One endpoint checks the account's password and the other, under "verified", looks the
 * account up by login name alone. Both trim the name, require 3 to 10 characters and run the same
 * block check before issuing a ticket from WebLoginTicketStore.Shared. Each request opens its own
 * player persistence context from the game configuration loaded with the Guid.Empty owner key.
 */
using System.Text.Json.Nodes;
using RENVOLOR.GameLogic.PlugIns.Moderation;
using RENVOLOR.GameLogic.PlayerActions;
using RENVOLOR.Persistence;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace RENVOLOR.Web.AdminPanel.API;

[ApiController]
[Route("api/website/login-ticket")]
[Authorize(AuthenticationSchemes = "Cookies,RENVOLOR.ApiKey",
    Policy = "Admin.AuthenticatedOperator")]
public sealed class WebsiteLoginTicketController : ControllerBase
{
    public sealed record LoginTicketRequest(string LoginName, string Password);
    public sealed record VerifiedLoginTicketRequest(string LoginName);

    private readonly IPersistenceContextProvider _persistence;
    private readonly IDataSource<GameConfiguration> _gameConfigurationSource;
    /// <summary>
    /// Optional backend; when it is not injected, BuildBlockResponse falls back to
    /// BanManagerService.Default.
    /// </summary>
    private readonly IRenvolorPlayerStateRowBackend? _banRows;

    public WebsiteLoginTicketController(
        IPersistenceContextProvider persistence,
        IDataSource<GameConfiguration> gameConfigurationSource,
        IRenvolorPlayerStateRowBackend? banRows = null)
    {
        _persistence = persistence;
        _gameConfigurationSource = gameConfigurationSource;
        _banRows = banRows;
    }

    [HttpPost]
    public async Task<IActionResult> IssueAsync([FromBody] LoginTicketRequest request)
    {
        var cancellationToken = HttpContext.RequestAborted;
        // A null name becomes empty and fails the length check; trimming means "  abc " counts as
        // 3 characters.
        var loginName = request.LoginName?.Trim() ?? string.Empty;
        // Malformed input and wrong credentials below return the same 401 body.
        if (loginName.Length is < 3 or > 10 || string.IsNullOrEmpty(request.Password))
            return Unauthorized(new { error = "login" });

        var configuration = await _gameConfigurationSource.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
        using var context = _persistence.CreateNewPlayerContext(configuration);
        // A null state means authentication failed; otherwise the account state feeds the block
        // check.
        var state = await context.AuthenticateAsync(loginName, request.Password, cancellationToken).ConfigureAwait(false);
        if (state is null)
            return Unauthorized(new { error = "login" });
        // Blocking is checked only after the password matched, so only callers with valid
        // credentials see a ban notice.
        var blocked = BuildBlockResponse(loginName, state.Value);
        if (blocked is not null)
            return blocked;

        var (ticket, _) = await WebLoginTicketStore.Shared.IssueAsync(loginName, SharedLoginTicketStore.Current, cancellationToken).ConfigureAwait(false);
        // Marked no-store so the ticket is not kept by HTTP caches.
        Response.Headers.CacheControl = "no-store";
        return Ok(new
        {
            loginName,
            ticket,
            expiresInSeconds = (int)WebLoginTicketStore.TicketLifetime.TotalSeconds
        });
    }

    [HttpPost("verified")]
    public async Task<IActionResult> IssueVerifiedAsync([FromBody] VerifiedLoginTicketRequest request)
    {
        var cancellationToken = HttpContext.RequestAborted;
        var loginName = request.LoginName?.Trim() ?? string.Empty;
        // Unlike IssueAsync, a malformed name here gives 400 and an unknown account gives 404
        // rather than 401.
        if (loginName.Length is < 3 or > 10)
            return BadRequest(new { error = "login" });

        var configuration = await _gameConfigurationSource.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
        using var context = _persistence.CreateNewPlayerContext(configuration);
        var account = await context.GetAccountByLoginNameAsync(loginName, cancellationToken).ConfigureAwait(false);
        if (account is null)
            return NotFound(new { error = "missing" });
        // The stored login name, not the request's spelling, is used for the block check, the
        // ticket and the response.
        var blocked = BuildBlockResponse(account.LoginName, account.State);
        if (blocked is not null)
            return blocked;

        var (ticket, _) = await WebLoginTicketStore.Shared.IssueAsync(account.LoginName, SharedLoginTicketStore.Current, cancellationToken).ConfigureAwait(false);
        Response.Headers.CacheControl = "no-store";
        return Ok(new
        {
            loginName = account.LoginName,
            ticket,
            expiresInSeconds = (int)WebLoginTicketStore.TicketLifetime.TotalSeconds
        });
    }

    /// <summary>
    /// Returns null when the login may proceed, otherwise a ready 403 JSON response.
    /// </summary>
    private IActionResult? BuildBlockResponse(string loginName, AccountState state)
    {
        var moderation = _banRows is null ? BanManagerService.Default : new BanManagerService(_banRows);
        // Absent headers yield null, so the lookup then matches on login name alone.
        var clientIp = Request.Headers["X-RENVOLOR-Client-Ip"].FirstOrDefault();
        var deviceId = Request.Headers["X-RENVOLOR-Device-Id"].FirstOrDefault();
        var now = DateTime.UtcNow;
        var record = moderation.FindActiveLoginBlock(loginName, clientIp, deviceId, now);
        // A permanent ban always blocks; a temporary one blocks unless the moderation service
        // reports that only an expired account ban remains; other states block only through an
        // active record.
        var isStatusBan = state == AccountState.PermaBanned
            || (state == AccountState.TemporarilyBanned && !moderation.HasExpiredAccountBanOnly(loginName, now));
        if (record is null && !isStatusBan)
            return null;
        // When only the account state blocks, a synthetic account-target record is built with
        // English and Vietnamese messages chosen by state and stamped with the current time.
        var displayRecord = record ?? new BanRecord(string.Empty, BanTargetKind.Account, loginName, loginName,
            state == AccountState.TemporarilyBanned ? "Account is temporarily banned." : "Account is permanently banned.",
            state == AccountState.TemporarilyBanned ? "Tài khoản đang bị tạm khóa." : "Tài khoản đã bị khóa vĩnh viễn.",
            now, null, "system", true);
        // The notice JSON is parsed into an object so the "error" key can be set, replacing any
        // key of that name.
        var payload = JsonNode.Parse(BanManagerService.BuildNoticeJson(displayRecord))!.AsObject();
        payload["error"] = "blocked";
        return new ContentResult
        {
            Content = payload.ToJsonString(),
            ContentType = "application/json",
            StatusCode = StatusCodes.Status403Forbidden
        };
    }
}
