/*
 * Runs an operation that already yields a JsonObject and passes its result through, rethrowing
 * ArgumentException or AdminOperationException as McpException with the same message and the
 * original inside; other exceptions propagate unchanged.
 */
using System;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using RENVOLOR.Web.AdminPanel.Operations;
using ModelContextProtocol;

namespace RENVOLOR.Web.AdminPanel.Mcp;

internal static class AdminToolExecution
{
    internal static async ValueTask<JsonObject?> ExecuteAsync(Func<ValueTask<JsonObject?>> operation)
    {
        try
        {
            return await operation().ConfigureAwait(false);
        }
        // A rejected request is safe to expose to the connected client.
        catch (Exception exception) when (exception is ArgumentException or AdminOperationException)
        {
            throw new McpException(exception.Message, exception);
        }
    }
}
