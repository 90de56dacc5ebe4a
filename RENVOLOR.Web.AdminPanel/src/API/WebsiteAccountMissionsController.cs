/*
 * Lets a player read or act on one character's account missions by relaying the call to game
 * servers. HandleAsync validates the request, authenticates the account, finds the named character
 * and builds a WebsiteMissionSubject. QueryServersAsync tries each game server that offers the
 * website channel, starting with the one the login server lists for this login. It returns the
 * first "ok" reply with the character online, or otherwise the best fallback.
 */
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>Relays account-mission reads and claims to the game servers.</summary>
[ApiController]
[Route("api/website/account/missions")]
[Authorize(AuthenticationSchemes = "Cookies,RENVOLOR.ApiKey", Policy = "Admin.AuthenticatedOperator")]
public sealed class WebsiteAccountMissionsController(
    IPersistenceContextProvider persistence,
    IDataSource<RENVOLOR.DataModel.Configuration.GameConfiguration> configurations,
    IServerProvider servers,
    ILoginServer loginServer,
    ILogger<WebsiteAccountMissionsController> logger) : ControllerBase
{
    /// <summary>Reads the selected character's account-mission board.</summary>
    [HttpPost("state")]
    public ValueTask<IActionResult> StateAsync([FromBody] WebsiteMissionRequest request) =>
        HandleAsync(request, false);

    /// <summary>Submits one account-mission action on the selected character.</summary>
    [HttpPost("claim")]
    public ValueTask<IActionResult> ClaimAsync([FromBody] WebsiteMissionRequest request) =>
        HandleAsync(request, true);

    private async ValueTask<IActionResult> HandleAsync(WebsiteMissionRequest request, bool claim)
    {
        Response.Headers.CacheControl = "no-store";
        if (string.IsNullOrWhiteSpace(request.LoginName) ||
            request.LoginName.Length > 10 ||
            request.Password is not { Length: > 0 and <= 20 })
        {
            return Unauthorized(new { error = "login" });
        }
        // A character name of 1 to 10 characters is always required. A claim also needs one of
        // four actions and an argument of at most 64 characters, or none.
        if (request.CharacterName is not { Length: > 0 and <= 10 } ||
            (claim && (request.Action is not ("mission" or "streak" or "calendar" or "invite") ||
                request.Argument is { Length: > 64 })))
        {
            return BadRequest(new { error = "request" });
        }

        using var timeout = CancellationTokenSource.CreateLinkedTokenSource(
            HttpContext.RequestAborted);
        timeout.CancelAfter(TimeSpan.FromSeconds(30));
        var owner = await configurations.GetOwnerAsync(Guid.Empty, timeout.Token)
            .ConfigureAwait(false);
        using var context = persistence.CreateNewPlayerContext(owner);
        var account = await context.GetAccountByLoginNameAsync(
            request.LoginName.Trim(),
            request.Password,
            timeout.Token).ConfigureAwait(false);
        // Uses the same account rule as the email controller: non-bot and not secondary- or fully
        // blocked.
        if (account is not { IsBot: false } or
            { State: AccountState.SecondaryBlocked or AccountState.FullyBlocked })
            return Unauthorized(new { error = "login" });

        // Case-sensitive match among the account's own characters, so another account's character
        // cannot be targeted.
        var character = account.Characters.FirstOrDefault(c =>
            string.Equals(c.Name, request.CharacterName, StringComparison.Ordinal));
        if (character is null)
            return BadRequest(new { error = "character" });

        var subject = new WebsiteMissionSubject(
            owner.GetId(),
            account.GetId(),
            character.GetId(),
            account.LoginName);
        var reply = await QueryServersAsync(subject, request, claim, timeout.Token)
            .ConfigureAwait(false);
        return Ok(reply);
    }

    private async ValueTask<WebsiteMissionsReply> QueryServersAsync(
        WebsiteMissionSubject subject,
        WebsiteMissionRequest request,
        bool claim,
        CancellationToken cancellationToken)
    {
        // WaitAsync makes the 30-second or abort token apply even if the snapshot call does not
        // observe it.
        var online = await loginServer.GetSnapshotAsync().AsTask().WaitAsync(cancellationToken)
            .ConfigureAwait(false);
        // Sorting by a bool puts the server whose id matches the snapshot entry first. The stable
        // sort keeps the rest in order: with servers 0, 1, 2 and the login on 2, the order is 2,
        // 0, 1.
        var candidates = servers.Servers.Where(s => s.Type == ServerType.Game &&
                s is IWebsiteAccountGameServer)
            .OrderByDescending(s => online.TryGetValue(subject.LoginName, out byte id) && s.Id == id)
            .ToList();
        WebsiteMissionsReply? fallback = null;
        foreach (var server in candidates)
        {
            try
            {
                var channel = (IWebsiteAccountGameServer)server;
                var reply = claim
                    ? await channel.ClaimWebsiteMissionsAsync(
                        subject,
                        request.Action,
                        request.Argument ?? string.Empty,
                        cancellationToken).AsTask().WaitAsync(cancellationToken).ConfigureAwait(false)
                    : await channel.ReadWebsiteMissionsAsync(subject, cancellationToken)
                        .AsTask().WaitAsync(cancellationToken).ConfigureAwait(false);
                // These statuses are skipped entirely and never become the fallback.
                if (reply.Status is "wrong-world" or "missing")
                    continue;
                if (reply.Status == "ok" && reply.CharacterOnline)
                    return reply;
                // The first usable reply becomes the fallback. Any later reply carrying BoardJson
                // replaces it, so the last such reply wins.
                if (fallback is null || reply.BoardJson is not null)
                    fallback = reply;
            }
            catch (Exception ex) when (ex is HttpRequestException or TimeoutException)
            {
                // The failure is logged and the loop moves to the next server.
                logger.LogWarning(ex, "Account mission channel {ServerId} is unavailable.", server.Id);
            }
            catch (OperationCanceledException) when (!HttpContext.RequestAborted.IsCancellationRequested)
            {
                // The linked timeout fired without a client abort, so the loop stops and returns
                // what it has. A real abort propagates.
                break;
            }
        }
        // With no usable reply the caller still gets 200 OK, carrying status "unavailable".
        return fallback ?? new WebsiteMissionsReply("unavailable", null, false);
    }
}
