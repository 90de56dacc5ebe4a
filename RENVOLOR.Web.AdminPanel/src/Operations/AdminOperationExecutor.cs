/*
 * Checks that admin callers may act, and keeps an audit trail around each write. RequireAsync and
 * RequirePermissionAsync get the caller's actor and throw a Forbidden AdminOperationException
 * unless a role or permission level is met. ExecuteAsync runs the role check and the MCP allowlist
 * and read-only gates. It then saves a pending audit entry before it runs the action, and
 * afterwards records Failed, Refused or Succeeded through RecordOutcomeAsync. For a demo panel
 * caller, or an initial-setup panel caller whose audit write throws, the history goes only to
 * warning logs instead of the audit repository.
 */
using System.Collections.Immutable;
using RENVOLOR.Persistence.AdminAuth;
using RENVOLOR.Web.AdminPanel.Auth;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>
/// Every check reads the actor from the injected caller context, so results depend on which
/// IAdminOperationContext the host registered for this scope.
/// </summary>
public sealed class AdminOperationExecutor(
    IAdminOperationContext caller,
    IAdminAuditRepository audit,
    AdminWriteSettings settings,
    ILogger<AdminOperationExecutor> logger,
    AdminAuditSettings auditSettings)
{
    /// <summary>
    /// Grants a role in two steps: first through the roles each actor role expands to, then through
    /// the actor's permission map. The checked actor is returned so callers can reuse it.
    /// </summary>
    public async ValueTask<AdminActor> RequireAsync(string role, CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();
        var actor = await caller.GetActorAsync(cancellationToken).ConfigureAwait(false);
        // Comparison is ordinal, so a role differing only in letter case does not match.
        if (actor.Roles.SelectMany(AdminRoles.GetEffectiveRoles).Contains(role, StringComparer.Ordinal))
        {
            return actor;
        }

        // The permission fallback is tried only when the actor carries a permission map.
        if (actor.Permissions is { } permissions && IsRoleSatisfiedByPermissions(role, permissions))
        {
            return actor;
        }

        throw new AdminOperationException(
            "The operation is not allowed for this caller.",
            AdminOperationErrorKind.Forbidden);
    }

    public async ValueTask<AdminActor> RequirePermissionAsync(
        string permissionId,
        AdminPermissionLevel requiredLevel,
        CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();
        var actor = await caller.GetActorAsync(cancellationToken).ConfigureAwait(false);
        // Without an explicit map, permissions are derived from the roles joined as one
        // comma-separated string, for example roles "a" and "b" become "a,b".
        var permissions = actor.Permissions ?? AdminPermissionRegistry.FromCsvRoles(string.Join(',', actor.Roles));
        // An absent permission ID counts as None, so any required level above None is refused.
        var effective = permissions.GetValueOrDefault(permissionId, AdminPermissionLevel.None);
        if (effective < requiredLevel)
        {
            throw new AdminOperationException(
                "The operation is not allowed for this caller.",
                AdminOperationErrorKind.Forbidden);
        }

        return actor;
    }

    /// <summary>
    /// Maps a role onto permission levels. Viewer needs View or higher on any permission. Operator
    /// needs Operate on "server" or "players", and CashShop needs Operate on "cashshop". Every
    /// other role returns false, so it can only be granted through effective roles.
    /// </summary>
    private static bool IsRoleSatisfiedByPermissions(string role,
        IReadOnlyDictionary<string, AdminPermissionLevel> permissions)
    {
        if (string.Equals(role, AdminRoles.Viewer, StringComparison.Ordinal))
        {
            return permissions.Values.Any(
                level => level >= AdminPermissionLevel.View);
        }

        if (string.Equals(role, AdminRoles.Operator, StringComparison.Ordinal))
        {
            return AdminPermissionRegistry.HasPermission(
                       permissions,
                       "server",
                       AdminPermissionLevel.Operate)
                   || AdminPermissionRegistry.HasPermission(
                       permissions,
                       "players",
                       AdminPermissionLevel.Operate);
        }

        return string.Equals(role, AdminRoles.CashShop, StringComparison.Ordinal)
               && AdminPermissionRegistry.HasPermission(
                   permissions,
                   "cashshop",
                   AdminPermissionLevel.Operate);
    }

    public async ValueTask<T> ExecuteAsync<T>(
        string role,
        string operation,
        object? arguments,
        Func<AdminActor, ValueTask<T>> action,
        CancellationToken cancellationToken,
        Func<T, bool>? succeeded = null)
    {
        var actor = await RequireAsync(role, cancellationToken).ConfigureAwait(false);
        // MCP callers are also limited by their API key's tool groups, matched against the
        // operation name.
        if (actor.Frontend is "mcp" &&
            !AdminToolGroups.Allows(actor.AllowedToolGroups, operation))
        {
            throw new AdminOperationException(
                "This tool is excluded by the API key's allowlist.",
                AdminOperationErrorKind.Forbidden);
        }

        // The read-only gate applies only to the "mcp" frontend, so panel writes are not affected
        // by it.
        if (actor.Frontend is "mcp" && settings.ReadOnly)
        {
            throw new AdminOperationException(
                "MCP writes are disabled. Enable AdminPanel:Mcp:ReadOnly=false explicitly.",
                AdminOperationErrorKind.Conflict);
        }

        var entry = new AdminAuditEntry
        {
            Id = Guid.NewGuid(),
            StartedAt = DateTime.UtcNow,
            PrincipalId = actor.Id,
            PrincipalName = actor.Name,
            Frontend = actor.Frontend,
            Operation = operation,
            ArgumentsJson = AdminAuditSanitizer.Serialize(arguments)
        };
        // The limit is 16 * 1024 = 16384 characters of serialized JSON. It is checked before any
        // audit write, so oversized arguments leave neither a record nor an executed action.
        if (entry.ArgumentsJson.Length > 16 * 1024)
        {
            throw new ArgumentException("The audit arguments exceed the size limit.", nameof(arguments));
        }

        // Demo panel sessions skip the repository entirely and keep the history in logs.
        var logOnly = actor.Frontend == "panel" && auditSettings.IsDemo;
        if (!logOnly)
        {
            try
            {
                // The catch filter lets cancellation pass through unchanged instead of turning it
                // into an Unavailable error.
                await audit.AddAsync(entry, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception exception) when (exception is not OperationCanceledException)
            {
                // Only an initial-setup panel caller may continue when the audit store fails; any
                // other caller is refused before the action runs.
                if (actor.Frontend == "panel" && actor.IsInitialSetup)
                {
                    // The installation role is documented as logs-only because
                    // the database is usually the object being configured.
                    logOnly = true;
                }
                else
                {
                    logger.LogError(exception,
                        "The admin audit attempt could not be persisted; nothing was executed.");
                    throw new AdminOperationException(
                        "Audit storage is unavailable; nothing was executed. Check the admin database connection.",
                        AdminOperationErrorKind.Unavailable);
                }
            }
        }

        // The attempt is logged here so that a logs-only history still shows the arguments ahead
        // of the outcome.
        if (logOnly)
        {
            logger.LogWarning(
                "Non-durable panel audit attempt {AuditId}: principal {PrincipalId} ({PrincipalName}), operation {Operation}, arguments {ArgumentsJson}. Setup/demo history is kept only in logs.",
                entry.Id,
                actor.Id,
                actor.Name,
                operation,
                entry.ArgumentsJson);
        }

        T result;
        try
        {
            // A cancellation here reaches the general catch below, so it is recorded as Failed.
            cancellationToken.ThrowIfCancellationRequested();
            result = await action(actor).ConfigureAwait(false);
        }
        catch (AdminOperationException exception)
            when (exception.Kind == AdminOperationErrorKind.Uncertain)
        {
            // Transport or account-service ambiguity must not be collapsed
            // into a definitive failure. A retry could apply the change twice.
            throw;
        }
        catch
        {
            // A failed action records an empty result. The bool returned is ignored so that the
            // original exception is what propagates. Uncertain errors skip this step, and their
            // audit record stays pending.
            await RecordOutcomeAsync(entry.Id, "Failed", "{}", logOnly).ConfigureAwait(false);
            throw;
        }

        // With no predicate the outcome is Succeeded. If the predicate returns false for the
        // result, the outcome is Refused, but the result is still returned.
        var outcome = succeeded?.Invoke(result) == false ? "Refused" : "Succeeded";
        var recorded = await RecordOutcomeAsync(
            entry.Id,
            outcome,
            AdminAuditSanitizer.Serialize(result),
            logOnly).ConfigureAwait(false);
        // The action has already run, so a lost outcome is reported as Uncertain rather than as a
        // failure the caller might retry.
        if (!recorded)
        {
            throw new AdminOperationException(
                "The requested change may have completed, but its audit outcome could not be saved. Check the current state before retrying.",
                AdminOperationErrorKind.Uncertain);
        }

        return result;
    }

    /// <summary>
    /// Returns true when the outcome was logged or saved. It returns false on any exception,
    /// including the 10-second timeout, and never throws.
    /// </summary>
    private async ValueTask<bool> RecordOutcomeAsync(
        Guid id,
        string outcome,
        string resultJson,
        bool logOnly)
    {
        // Results longer than 16384 characters are replaced by a small truncation marker instead
        // of being cut mid-JSON.
        resultJson = resultJson.Length <= 16 * 1024
            ? resultJson
            : "{\"truncated\":true}";
        if (logOnly)
        {
            logger.LogWarning(
                "Non-durable panel audit outcome {AuditId}: {Outcome}, result {ResultJson}.",
                id,
                outcome,
                resultJson);
            return true;
        }

        try
        {
            // The database may have been the failed dependency. Recovery also
            // needs a bounded completion window, independent of the request
            // that originally started this action.
            using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10));
            // Uses its own timeout token rather than the request token, so the outcome can still
            // be saved after the request was cancelled.
            await audit.CompleteAsync(id, outcome, resultJson, timeout.Token)
                .ConfigureAwait(false);
            return true;
        }
        catch (Exception exception)
        {
            logger.LogError(exception,
                "Could not record outcome of admin action {AuditId}; its audit record remains pending.",
                id);
            return false;
        }
    }
}
