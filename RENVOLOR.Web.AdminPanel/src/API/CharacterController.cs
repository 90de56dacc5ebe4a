/*
 * Exposes character data read through AccountReadOperations as JSON to callers signed in by cookie
 * or API key with the Viewer role.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Text.Json.Nodes;
using System.Threading;
using RENVOLOR.Web.AdminPanel.Operations;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>
/// Read-only character endpoints designed for external frontend consumers.
/// </summary>
[ApiController]
[Route("api/characters")]
[Authorize(AuthenticationSchemes = "Cookies,RENVOLOR.ApiKey", Roles = "Viewer")]
public sealed class CharacterController : ControllerBase
{
    private AccountReadOperations _operations;

    public CharacterController(AccountReadOperations operations)
    {
        _operations = operations;
    }

    /// <summary>
    /// Looks a character up by name and returns its row unchanged. An
    /// AdminResourceNotFoundException becomes 404 with the exception message in an Error field,
    /// while other exceptions propagate.
    /// </summary>
    [HttpGet("{name}")]
    public async ValueTask<IActionResult> GetAsync(String name, CancellationToken cancellationToken)
    {
        try
        {
            JsonObject row = await _operations.GetCharacterAsync(name, cancellationToken).ConfigureAwait(false);
            return Ok(row);
        }
        catch (AdminResourceNotFoundException exc)
        {
            return NotFound(new
            {
                Error = exc.Message
            });
        }
    }
}
