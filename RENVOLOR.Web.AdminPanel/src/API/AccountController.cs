/*
 * Handles account administration over HTTP. Registration, state changes and password resets go
 * through the injected AccountWriteOperations. Lookups get AccountReadOperations from the service
 * container on each request. Each action sets its own authentication schemes and its own policy or
 * role. Write results come back either as the JsonObject unchanged or as a status code picked from
 * its "status" field.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Text.Json.Nodes;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.Web.AdminPanel.API;

[ApiController]
[Route("api/accounts")]
public class AccountController : ControllerBase
{
    private readonly AccountWriteOperations _operations;

    public AccountController(AccountWriteOperations operations) => _operations = operations;

    [HttpPost]
    [Authorize(AuthenticationSchemes = "Cookies,RENVOLOR.ApiKey", Policy = "Admin.AuthenticatedOperator")]
    public async Task<IActionResult> RegisterAsync([FromBody] AccountRegistration registration,
        CancellationToken cancellationToken)
    {
        JsonObject result = await _operations.CreateAsync(registration.LoginName, registration.Password,
            registration.EMail, cancellationToken).ConfigureAwait(false);
        // Only a "status" of exactly "created" gives 201; a missing field or any other value gives
        // 409 with no body.
        return result["status"]?.GetValue<string>() == "created" ? StatusCode(StatusCodes.Status201Created) : Conflict();
    }

    [HttpGet("{loginName}")]
    [Authorize(AuthenticationSchemes = "Cookies,RENVOLOR.ApiKey", Roles = "Viewer")]
    public async ValueTask<IActionResult> GetAsync(string loginName,
        [FromServices] AccountReadOperations operations, CancellationToken cancellationToken)
    {
        // Only a not-found from the read operations becomes 404, carrying its message as the
        // error; every other exception propagates out of the action.
        try { JsonObject result = await operations.GetAsync(loginName, cancellationToken).ConfigureAwait(false); return Ok(result); }
        catch (AdminResourceNotFoundException exception) { return NotFound(new { error = exception.Message }); }
    }

    [HttpPut("{loginName}/state")]
    [Authorize(AuthenticationSchemes = "RENVOLOR.ApiKey", Policy = "Admin.AuthenticatedOperator")]
    public ValueTask<JsonObject> SetStateAsync(string loginName, [FromBody] AccountStateChange change,
        CancellationToken cancellationToken) =>
        _operations.SetStateAsync(loginName, change.State ?? throw new AdminOperationException("An account state is required.",
                AdminOperationErrorKind.ValidationFailed),
            change.Reason, cancellationToken);

    [HttpPut("{loginName}/password")]
    [Authorize(AuthenticationSchemes = "RENVOLOR.ApiKey", Policy = "Admin.AuthenticatedOperator")]
    public ValueTask<JsonObject> ResetPasswordAsync(string loginName, [FromBody] AccountPasswordChange change,
        CancellationToken cancellationToken) =>
        _operations.ResetPasswordAsync(loginName, change.Password, change.Reason, cancellationToken);

    [HttpGet("by-email")]
    [Authorize(AuthenticationSchemes = "Cookies,RENVOLOR.ApiKey", Roles = "Viewer")]
    public async ValueTask<IActionResult> FindByEmailAsync([FromQuery] string email,
        [FromServices] AccountReadOperations operations, CancellationToken cancellationToken)
    {
        // A null query value becomes empty, so it fails the length check below instead of
        // throwing.
        email = email?.Trim() ?? string.Empty;
        // For example "a@b" (3 characters, contains @) passes, while "ab" or any text without @
        // gets 400.
        if (email.Length is < 3 or > 100 || !email.Contains('@')) return BadRequest(new { error = "An e-mail address is needed." });

        // The hits are narrowed below to exact case-insensitive address matches; a result with no
        // "items" array counts as no hits.
        JsonObject result = await operations.SearchAsync(email, default, 0, 100, cancellationToken).ConfigureAwait(false);
        JsonArray items = result["items"]?.AsArray() ?? new JsonArray();
        // Both PascalCase and camelCase property names are read, so matching works with either
        // naming in the JSON; hits without a login name are dropped.
        System.Collections.Generic.List<string> matches = items.Where(item =>
            string.Equals((item?["EMail"]?.GetValue<string>() ?? item?["eMail"]?.GetValue<string>()), email,
                StringComparison.OrdinalIgnoreCase))
            .Select(item => item?["LoginName"]?.GetValue<string>() ?? item?["loginName"]?.GetValue<string>())
            .Where(name => !string.IsNullOrEmpty(name)).ToList()!;
        // Exactly one match returns its login name; two or more give 409 rather than choosing one.
        return matches.Count switch
        {
            0 => NotFound(new { error = "No account has this address." }),
            1 => Ok(new { loginName = matches[0] }),
            _ => Conflict(new { error = "Several accounts have this address." }),
        };
    }
}
