/*
 * Serves the item exchange export as a UTF-8 JSON file to callers that pass the API-key viewer
 * policy, and lets only one export run at a time across the process.
 */
using System.Net;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using RENVOLOR.Web.AdminPanel.Operations.ItemExchange;

namespace RENVOLOR.Web.AdminPanel.API
{
    [ApiController]
    [Route("api/items")]
    [Authorize(Policy = "RENVOLOR.ApiKeyViewer")]
    public sealed class ItemExchangeController : ControllerBase
    {
        private readonly ItemExchangeOperations _operations;
        /// <summary>
        /// Static, so every request shares it, and its one permit allows a single export at a time.
        /// </summary>
        internal static readonly SemaphoreSlim ExportGate = new(1, 1);

        public ItemExchangeController(ItemExchangeOperations operations) => _operations = operations;

        [HttpGet("exchange")]
        public async Task<IActionResult> GetExchangeFileAsync(CancellationToken cancellationToken)
        {
            // A zero timeout means a busy gate answers 429 with Retry-After of one second at once
            // instead of queuing the caller.
            if (!await ExportGate.WaitAsync(0, cancellationToken).ConfigureAwait(false))
            {
                Response.Headers.RetryAfter = "1";
                return StatusCode((int)HttpStatusCode.TooManyRequests);
            }

            // The busy-gate return sits outside try, so Release runs only after a successful wait;
            // an extra Release would exceed the count of one and throw.
            try
            {
                byte[] data = await _operations.ExportAsync(cancellationToken).ConfigureAwait(false);
                return File(data, "application/json; charset=utf-8");
            }
            finally { ExportGate.Release(); }
        }
    }
}
