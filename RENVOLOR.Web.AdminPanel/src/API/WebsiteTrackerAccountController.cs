/*
 * Lets a website user read or set their tracking opt-out by posting a game login and password.
 * Once the credentials pass length checks and authentication, a request with OptedOut set writes
 * that choice to the privacy store with the current UTC time, while a request without it reports
 * the stored state.
 */
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace RENVOLOR.Web.AdminPanel.API;

[ApiController]
[Route("api/website/account/tracker")]
[Authorize(AuthenticationSchemes = "Cookies,RENVOLOR.ApiKey", Policy = "Admin.AuthenticatedOperator")]
public sealed class WebsiteTrackerAccountController(
    IPersistenceContextProvider persistence,
    IDataSource<RENVOLOR.DataModel.Configuration.GameConfiguration> configurations,
    TimeProvider clock) : ControllerBase
{
    [HttpPost("privacy")]
    public async ValueTask<IActionResult> PrivacyAsync([FromBody] WebsiteTrackerPreferenceRequest request)
    {
        Response.Headers.CacheControl = "no-store";

        // Login must be 1 to 10 and password 1 to 20 characters. Length is checked before
        // trimming, so a login of spaces passes here and is looked up as an empty name after Trim.
        if (request.LoginName is not { Length: > 0 and <= 10 } login
            || request.Password is not { Length: > 0 and <= 20 })
        {
            return Unauthorized(new { message = "login" });
        }

        var cancellationToken = HttpContext.RequestAborted;
        var configuration = await configurations.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
        using var auth = persistence.CreateNewPlayerContext(configuration);
        var account = await auth.GetAccountByLoginNameAsync(login.Trim(), request.Password, cancellationToken).ConfigureAwait(false);
        // Bots and banned or temporarily banned accounts get the same 401 as a wrong password.
        if (account is not { IsBot: false, State: not AccountState.Banned and not AccountState.TemporarilyBanned })
        {
            return Unauthorized(new { message = "login" });
        }

        var store = WebsiteTrackerPrivacyStore.Open();
        // A non-null OptedOut, whether true or false, is written and echoed back. A null value
        // only reads the stored state.
        if (request.OptedOut is not null)
        {
            var optedOut = request.OptedOut.Value;
            // The timestamp comes from the injected TimeProvider.
            store.Write(account.LoginName, optedOut, clock.GetUtcNow().UtcDateTime);
            return Ok(new { optedOut });
        }

        // The user counts as opted out when querying the store for this one login returns at least
        // one entry.
        return Ok(new { optedOut = store.ReadOptOuts([account.LoginName]).Count > 0 });
    }
}
