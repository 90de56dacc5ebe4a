/*
 * Serves three POST endpoints that share one flow: HandleAsync checks the credential shape,
 * authenticates the player and answers "state" at once. For "request" and "confirm" it needs mail
 * enabled and a login-server reservation, then ChangeUnderReservationAsync loads the account again
 * in a fresh context. That call either mails a new code (SendAsync) or checks the code and saves
 * the address (ApplyAsync). The challenge store, keyed by account id, carries the state between
 * calls: "pending" or "failed" after sending, then "applying", then "consumed".
 */
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Net.Mail;
using System.Security.Cryptography;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>Lets an authenticated player view or replace the account mail address.</summary>
[ApiController]
[Route("api/website/account/email")]
[Authorize(AuthenticationSchemes = "Cookies,RENVOLOR.ApiKey", Policy = "Admin.AuthenticatedOperator")]
public sealed class WebsiteAccountEmailController(
    IPersistenceContextProvider persistence,
    IDataSource<RENVOLOR.DataModel.Configuration.GameConfiguration> configurations,
    ILoginServer login,
    WebsiteMailSettingsStore settings,
    WebsiteEmailChallengeStore challenges,
    IWebsiteConfirmationMail mail,
    TimeProvider clock,
    ILogger<WebsiteAccountEmailController> logger) : ControllerBase
{
    /// <summary>Returns whether email confirmation is enabled and the current address.</summary>
    [HttpPost("state")]
    public ValueTask<IActionResult> StateAsync([FromBody] WebsiteEmailRequest request) =>
        HandleAsync(request, "state");

    /// <summary>Sends a confirmation code to the requested address.</summary>
    [HttpPost("request")]
    public ValueTask<IActionResult> RequestAsync([FromBody] WebsiteEmailRequest request) =>
        HandleAsync(request, "request");

    /// <summary>Replaces the primary address after a valid code is confirmed.</summary>
    [HttpPost("confirm")]
    public ValueTask<IActionResult> ConfirmAsync([FromBody] WebsiteEmailRequest request) =>
        HandleAsync(request, "confirm");

    /// <summary>
    /// True only for a non-null, non-bot account that is neither secondary- nor fully blocked.
    /// NotNullWhen lets callers use the account without a null check after a true result.
    /// </summary>
    private static bool Allowed([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] Account? account) =>
        account is { IsBot: false } &&
        account.State is not AccountState.SecondaryBlocked and not AccountState.FullyBlocked;

    private async ValueTask<bool> IsAddressTakenAsync(
        Account account,
        string address,
        CancellationToken cancellationToken)
    {
        // Only candidates returned by this single search call are checked, so a match outside that
        // result set is not seen.
        var configuration = await configurations.GetOwnerAsync(
            Guid.Empty,
            cancellationToken).ConfigureAwait(false);
        using var context = persistence.CreateNewPlayerContext(configuration);
        var (candidates, _) = await context.SearchAccountPageAsync(
            address,
            null,
            0,
            100,
            cancellationToken).ConfigureAwait(false);
        // The address counts as taken when another login name, compared ignoring case, has a
        // trimmed address equal to it ignoring case. The caller's own account never counts, and a
        // null result is treated as empty.
        return (candidates ?? []).Any(other =>
            !string.Equals(
                other.LoginName,
                account.LoginName,
                StringComparison.OrdinalIgnoreCase) &&
            string.Equals(other.EMail?.Trim(), address, StringComparison.OrdinalIgnoreCase));
    }

    private async ValueTask<IActionResult> HandleAsync(
        WebsiteEmailRequest request,
        string operation)
    {
        Response.Headers.CacheControl = "no-store";
        // Malformed credentials (login blank or over 10 characters, password empty or over 20) get
        // the same "login" response as failed authentication.
        if (string.IsNullOrWhiteSpace(request.LoginName) ||
            request.LoginName.Length > 10 ||
            request.Password is not { Length: > 0 and <= 20 })
        {
            return Unauthorized(new { error = "login" });
        }

        // The linked token cancels on client abort or after 30 seconds, whichever comes first.
        using var timeout = CancellationTokenSource.CreateLinkedTokenSource(
            HttpContext.RequestAborted);
        timeout.CancelAfter(TimeSpan.FromSeconds(30));
        var configuration = await configurations.GetOwnerAsync(
            Guid.Empty,
            timeout.Token).ConfigureAwait(false);
        using var authentication = persistence.CreateNewPlayerContext(configuration);
        var account = await authentication.GetAccountByLoginNameAsync(
            request.LoginName.Trim(),
            request.Password,
            timeout.Token).ConfigureAwait(false);
        if (!Allowed(account))
            return Unauthorized(new { error = "login" });
        // "state" returns before the mail-enabled check and before any reservation, so it still
        // reports the address when mail is off.
        if (operation == "state")
            return Ok(new { enabled = settings.Read().Enabled, currentEmail = account.EMail });
        if (!settings.Read().Enabled)
            return StatusCode(503, new { error = "mail-off" });

        // A random token that is passed again to the release call in the finally block.
        int reservation = RandomNumberGenerator.GetInt32(256, int.MaxValue);
        // A refused reservation returns 409 "online" and nothing is changed.
        if (!await login.TryReserveAccountAsync(account.LoginName, reservation).ConfigureAwait(false))
            return Conflict(new { error = "online" });
        try
        {
            return await ChangeUnderReservationAsync(
                configuration,
                request,
                operation,
                timeout.Token).ConfigureAwait(false);
        }
        finally
        {
            // Runs on success, early return or exception, so the reservation never outlives the
            // request.
            await login.ReleaseAccountReservationAsync(account.LoginName, reservation)
                .ConfigureAwait(false);
        }
    }

    private async ValueTask<IActionResult> ChangeUnderReservationAsync(
        RENVOLOR.DataModel.Configuration.GameConfiguration configuration,
        WebsiteEmailRequest request,
        string operation,
        CancellationToken cancellationToken)
    {
        // The account is loaded and checked again while reserved, and any address change is saved
        // through this context, not the one used in HandleAsync.
        using var context = persistence.CreateNewPlayerContext(configuration);
        var account = await context.GetAccountByLoginNameAsync(
            request.LoginName.Trim(),
            request.Password,
            cancellationToken)
            .ConfigureAwait(false);
        if (!Allowed(account))
            return Unauthorized(new { error = "login" });

        // One timestamp is used for every challenge check and write in this call.
        var now = clock.GetUtcNow().UtcDateTime;
        var current = challenges.Read(account.GetId());
        // Only "request" and "confirm" reach this point, so every other operation goes to
        // ApplyAsync.
        if (operation == "request")
            return await SendAsync(account, request, current, now, cancellationToken).ConfigureAwait(false);
        return await ApplyAsync(context, account, request, current, now, cancellationToken)
            .ConfigureAwait(false);
    }

    private async ValueTask<IActionResult> SendAsync(
        Account account,
        WebsiteEmailRequest request,
        WebsiteEmailChallenge? current,
        DateTime now,
        CancellationToken cancellationToken)
    {
        string address = request.NewEmail?.Trim() ?? string.Empty;
        // Rejects an invalid address and one equal to the current address, ignoring case.
        if (!WebsiteMailSettingsStore.IsAddress(address) ||
            string.Equals(address, account.EMail, StringComparison.OrdinalIgnoreCase))
        {
            return BadRequest(new { error = "email" });
        }
        if (await IsAddressTakenAsync(account, address, cancellationToken).ConfigureAwait(false))
            return BadRequest(new { error = "email-taken" });
        // The cooldown is checked after address validation, so a bad address still gets 400 while
        // a send is blocked.
        if (current is not null && now < current.NextSendAtUtc)
            return StatusCode(429, new { error = "mail-wait" });

        // The plain code goes only into the mail and never into the HTTP response.
        var (challenge, code) = challenges.Create(account, address, now);
        try
        {
            await mail.SendAsync(
                address,
                code,
                request.Language == "vi" ? "vi" : "en",
                cancellationToken).ConfigureAwait(false);
        }
        catch (Exception ex) when (ex is SmtpException or OperationCanceledException or CryptographicException)
        {
            // Only these exception types mark the challenge "failed"; any other exception leaves
            // no record.
            challenges.Write(account.GetId(), challenge with { State = "failed" }, now);
            logger.LogWarning(
                "Email confirmation delivery failed for account {AccountId}.",
                account.GetId());
            return StatusCode(503, new { error = "mail-send" });
        }
        // The state becomes "pending" only after the mail call returns.
        challenges.Write(account.GetId(), challenge with { State = "pending" }, now);
        return Ok(new { success = true, expiresAtUtc = challenge.ExpiresAtUtc });
    }

    private async ValueTask<IActionResult> ApplyAsync(
        IPlayerContext context,
        Account account,
        WebsiteEmailRequest request,
        WebsiteEmailChallenge? current,
        DateTime now,
        CancellationToken cancellationToken)
    {
        // With no stored challenge the code is not checked and email stays null.
        string? email = current is null
            ? null
            : challenges.Verify(account, current, request.Code?.Trim() ?? string.Empty, now);
        if (email is null)
        {
            // A wrong code adds one attempt only while Attempts is below 5 and the state is
            // "pending" or "applying". At 4 it goes to 5; later failures write nothing.
            if (current is { Attempts: < 5 } &&
                current.State is "pending" or "applying")
                challenges.Write(account.GetId(), current with { Attempts = current.Attempts + 1 }, now);
            return BadRequest(new { error = "code" });
        }
        // Ownership is checked again because another account may have taken the address since the
        // code was sent.
        if (account.EMail != email &&
            await IsAddressTakenAsync(account, email, cancellationToken).ConfigureAwait(false))
        {
            return BadRequest(new { error = "email-taken" });
        }

        // current is non-null here because email can only be non-null when Verify ran.
        var applying = current! with { State = "applying" };
        // Written before saving, so a failed save leaves the challenge "applying", which still
        // counts attempts on the next try.
        challenges.Write(account.GetId(), applying, now);
        if (account.EMail != email)
        {
            string previous = account.EMail;
            account.EMail = email;
            if (!await context.SaveChangesAsync(cancellationToken).ConfigureAwait(false))
            {
                // Restores the in-memory value so the entity matches the unchanged stored row.
                account.EMail = previous;
                return StatusCode(503, new { error = "server" });
            }
        }
        // Reached also when the address already equals the confirmed one; the save is skipped but
        // the challenge is still consumed.
        challenges.Write(account.GetId(), applying with { State = "consumed" }, now);
        logger.LogInformation("Account {AccountId} confirmed its new email address.", account.GetId());
        return Ok(new { success = true });
    }
}
