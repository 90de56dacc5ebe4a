/*
 * Runs the preview and apply flow for confirmed changes. RequireAsync resolves the actor through
 * the executor and blocks MCP writes when settings are read-only. RunAsync then either returns a
 * preview or spends the token before handing the caller's save delegate to the executor. SaveAsync
 * turns persistence outcomes into AdminOperationException kinds, so a failed save never leaks
 * persistence exception types.
 */
using System.Text.Json.Nodes;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.AdminAuth;

namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>Shared confirmed-change execution used by frontends that prepare domain-specific service calls.</summary>
internal static class AdminChangeExecution
{
    /// <summary>Save with conflicts reported generically, without exposing persistence internals to frontends.</summary>
    internal static async ValueTask SaveAsync(IContext context, CancellationToken cancellationToken)
    {
        // Cancellation is checked outside the try, so an already cancelled call throws
        // OperationCanceledException unwrapped and never reaches persistence.
        cancellationToken.ThrowIfCancellationRequested();
        try
        {
            // A false result throws with the default Conflict kind, and the second filter excludes
            // AdminOperationException, so it propagates unchanged.
            if (!await context.SaveChangesAsync(cancellationToken).ConfigureAwait(false))
                throw new AdminOperationException("The change could not be saved.");
        }
        catch (Exception ex) when (ex is PersistenceConflictException or System.ComponentModel.DataAnnotations.ValidationException)
        {
            throw new AdminOperationException("The change was rejected without being saved. Check constraints and request a new preview.",
                AdminOperationErrorKind.Conflict, ex);
        }
        catch (Exception ex) when (ex is not AdminOperationException)
        {
            // Any other failure leaves the write's outcome unknown, hence the Uncertain kind.
            throw new AdminOperationException("The persistence outcome could not be confirmed. Check the current state before retrying; request a new preview if needed.",
                AdminOperationErrorKind.Uncertain, ex);
        }
    }

    internal static async ValueTask<AdminActor> RequireAsync(AdminOperationExecutor executor, AdminWriteSettings settings, string role, CancellationToken cancellationToken)
    {
        var actor = await executor.RequireAsync(role, cancellationToken).ConfigureAwait(false);
        // Only the "mcp" frontend is affected by ReadOnly, and this runs after the role has been
        // resolved.
        if (actor.Frontend == "mcp" && settings.ReadOnly)
            throw new AdminOperationException("MCP writes are disabled. Enable AdminPanel:Mcp:ReadOnly=false explicitly.");
        return actor;
    }

    internal static async ValueTask<JsonObject> RunAsync(
        AdminOperationExecutor executor, AdminChangeConfirmation confirmations, AdminActor actor, string role,
        string operation, object arguments, JsonObject change, bool apply, string? token,
        Func<ValueTask> save, CancellationToken cancellationToken)
    {
        if (!apply)
            return confirmations.Preview(actor, operation, arguments, change);
        // The token is consumed before the save, so a failed save still uses up the preview and a
        // new one is required.
        confirmations.Consume(actor, operation, arguments, change, token);
        return await executor.ExecuteAsync(role, operation, new { arguments, change }, async _ =>
        {
            await save().ConfigureAwait(false);
            return new JsonObject { ["status"] = "applied", ["change"] = change.DeepClone() };
        }, cancellationToken).ConfigureAwait(false);
    }
}
