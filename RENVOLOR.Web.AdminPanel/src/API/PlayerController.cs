/*
 * Handles an HTTP POST that asks the player write operations to disconnect a player by login name,
 * forwarding the request's cancellation token.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using RENVOLOR.Web.AdminPanel.Operations;

namespace RENVOLOR.Web.AdminPanel.API
{
    [ApiController]
    [Route("api/players")]
    [Authorize(AuthenticationSchemes = "RENVOLOR.ApiKey", Policy = "Admin.AuthenticatedOperator")]
    public sealed class PlayerController : ControllerBase
    {
        private readonly PlayerWriteOperations _operations;

        /// <summary>
        /// Dependency injection supplies the operations object, which is the controller's only
        /// state.
        /// </summary>
        public PlayerController(PlayerWriteOperations operations) => _operations = operations;

        /// <summary>
        /// loginName is taken from the route, and the operation's JSON is returned unchanged.
        /// </summary>
        [HttpPost("{loginName}/disconnect")]
        public ValueTask<System.Text.Json.Nodes.JsonObject> DisconnectAsync(string loginName, CancellationToken cancellationToken)
            => _operations.DisconnectAsync(loginName, cancellationToken);
    }
}
