/*
 * Exposes Castle Siege administration to the admin panel as operations that return JSON objects,
 * with one read and several write actions. GetAsync checks the Viewer role itself, fetches a
 * snapshot for one server and reshapes it into a bounded JSON projection. Each write action hands
 * the Operator role, an action name and an anonymous object of its arguments to the executor's
 * ExecuteAsync, and does its work inside the delegate it passes. That delegate checks the reason,
 * calls the matching siege service method, and turns a refused result into a Conflict error.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.CastleSiege;
using RENVOLOR.Persistence.AdminAuth;
using RENVOLOR.Web.AdminPanel.Services;
using System.Text.Json.Nodes;

namespace RENVOLOR.Web.AdminPanel.Operations;

public sealed class CastleSiegeOperations(CastleSiegeManagementService siege,
    AdminOperationExecutor executor)
{
    /// <summary>
    /// Unlike the write actions, this one does not go through ExecuteAsync, so no action name or
    /// argument payload is handed to the executor for a read.
    /// </summary>
    [AdminOperation(AdminRoles.Viewer)]
    public async ValueTask<JsonObject> GetAsync(int serverId,
        CancellationToken cancellationToken)
    {
        // The role check is awaited before the snapshot is requested, so a caller without Viewer
        // rights never reaches the siege service.
        await executor.RequireAsync(AdminRoles.Viewer, cancellationToken).ConfigureAwait(false);
        // GetSnapshotAsync takes no cancellation token, so the token only reaches the role check.
        CastleSiegeManagementSnapshotResult result = await siege.GetSnapshotAsync(serverId)
            .ConfigureAwait(false);
        // A null snapshot still yields a normal result: available is false, snapshot is null and
        // the service's error is reported as its enum name.
        CastleSiegeAdministrationSnapshot? snapshot = result.Snapshot;
        // Registrations and NPCs are each capped with Take(100), so a siege with 250 registrations
        // lists only the first 100, with no count of the rest.
        return AdminReadResult.From(new
        {
            available = snapshot is not null,
            error = result.Error.ToString(),
            snapshot = snapshot is null ? null : new
            {
                state = snapshot.State.ToString(),
                stateStartTimeUtc = snapshot.StateStartTimeUtc,
                stateEndTimeUtc = snapshot.StateEndTimeUtc,
                isOccupied = snapshot.IsOccupied,
                ownerGuildId = snapshot.OwnerGuildId,
                ownerGuildName = snapshot.OwnerGuildName,
                chaosTax = snapshot.ChaosTax,
                storeTax = snapshot.StoreTax,
                huntTax = snapshot.HuntTax,
                tributeMoney = snapshot.TributeMoney,
                registrations = snapshot.Registrations.Take(100),
                npcs = snapshot.Npcs.Take(100)
            }
        });
    }

    /// <summary>
    /// ReadOnly = false marks this as a write, and the same Operator role is also passed explicitly
    /// to ExecuteAsync.
    /// </summary>
    [AdminOperation(AdminRoles.Operator, ReadOnly = false)]
    public ValueTask<JsonObject> SetStateAsync(int serverId, CastleSiegeState state,
        string reason, CancellationToken cancellationToken) =>
        executor.ExecuteAsync(AdminRoles.Operator, "castle_siege_set_state", new { serverId, state, reason },
            async _ =>
            {
                // The reason is checked inside the delegate before the service call, so a rejected
                // reason stops the state change from being attempted.
                AccountWriteOperations.ValidateReason(reason);
                // The requested state is passed through as given; whether that transition is
                // allowed is left to the service and reported back through IsSuccess.
                CastleSiegeAdministrationResult result = await siege.ForceStateAsync(serverId, state)
                    .ConfigureAwait(false);
                if (!result.IsSuccess)
                {
                    // A refusal is raised as a Conflict-kind exception carrying the service's
                    // error value in its message, rather than as a result with success false.
                    throw new AdminOperationException(
                        "Castle Siege refused the action: " + result.Error,
                        AdminOperationErrorKind.Conflict);
                }

                // Only a success flag is returned, so the caller must re-read with GetAsync to see
                // the new state.
                return AdminReadResult.From(new { success = true });
            }, cancellationToken);

    /// <summary>
    /// The owner is given by guild name, not by id, and resolving that name is left to the service.
    /// </summary>
    [AdminOperation(AdminRoles.Operator, ReadOnly = false)]
    public ValueTask<JsonObject> SetOwnerAsync(int serverId, string guildName, string reason,
        CancellationToken cancellationToken) =>
        executor.ExecuteAsync(AdminRoles.Operator, "castle_siege_set_owner", new { serverId, guildName, reason },
            async _ =>
            {
                AccountWriteOperations.ValidateReason(reason);
                CastleSiegeAdministrationResult result = await siege.SetOwnerAsync(serverId,
                    guildName).ConfigureAwait(false);
                if (!result.IsSuccess)
                {
                    throw new AdminOperationException(
                        "Castle Siege refused the action: " + result.Error,
                        AdminOperationErrorKind.Conflict);
                }

                return AdminReadResult.From(new { success = true });
            }, cancellationToken);

    [AdminOperation(AdminRoles.Operator, ReadOnly = false)]
    public ValueTask<JsonObject> ResetCycleAsync(int serverId, string reason,
        CancellationToken cancellationToken) =>
        executor.ExecuteAsync(AdminRoles.Operator, "castle_siege_reset_cycle", new { serverId, reason },
            async _ =>
            {
                AccountWriteOperations.ValidateReason(reason);
                CastleSiegeAdministrationResult result = await siege.ResetCycleAsync(serverId)
                    .ConfigureAwait(false);
                if (!result.IsSuccess)
                {
                    throw new AdminOperationException(
                        "Castle Siege refused the action: " + result.Error,
                        AdminOperationErrorKind.Conflict);
                }

                return AdminReadResult.From(new { success = true });
            }, cancellationToken);

    /// <summary>
    /// chaosTax and storeTax are bytes, so 0 to 255 is all they can carry, while huntTax is an int.
    /// Any tighter limit is up to the service, which refuses through the Conflict path.
    /// </summary>
    [AdminOperation(AdminRoles.Operator, ReadOnly = false)]
    public ValueTask<JsonObject> SetTaxesAsync(int serverId, byte chaosTax, byte storeTax,
        int huntTax, string reason, CancellationToken cancellationToken) =>
        executor.ExecuteAsync(AdminRoles.Operator, "castle_siege_set_taxes", new
        {
            serverId,
            chaosTax,
            storeTax,
            huntTax,
            reason
        }, async _ =>
        {
            AccountWriteOperations.ValidateReason(reason);
            CastleSiegeAdministrationResult result = await siege.SetTaxesAsync(serverId,
                chaosTax, storeTax, huntTax).ConfigureAwait(false);
            if (!result.IsSuccess)
            {
                throw new AdminOperationException(
                    "Castle Siege refused the action: " + result.Error,
                    AdminOperationErrorKind.Conflict);
            }

            return AdminReadResult.From(new { success = true });
        }, cancellationToken);

    /// <summary>
    /// Like the other writes, this takes the server id and a reason, and the delegate checks the
    /// reason before it calls ClearTributeAsync.
    /// </summary>
    [AdminOperation(AdminRoles.Operator, ReadOnly = false)]
    public ValueTask<JsonObject> ClearTributeAsync(int serverId, string reason,
        CancellationToken cancellationToken) =>
        executor.ExecuteAsync(AdminRoles.Operator, "castle_siege_clear_tribute", new { serverId, reason },
            async _ =>
            {
                AccountWriteOperations.ValidateReason(reason);
                CastleSiegeAdministrationResult result = await siege.ClearTributeAsync(serverId)
                    .ConfigureAwait(false);
                if (!result.IsSuccess)
                {
                    throw new AdminOperationException(
                        "Castle Siege refused the action: " + result.Error,
                        AdminOperationErrorKind.Conflict);
                }

                return AdminReadResult.From(new { success = true });
            }, cancellationToken);

    /// <summary>
    /// The registration is found by guild id, and a refusal from the service comes back as a
    /// Conflict error.
    /// </summary>
    [AdminOperation(AdminRoles.Operator, ReadOnly = false)]
    public ValueTask<JsonObject> RemoveRegistrationAsync(int serverId, Guid guildId,
        string reason, CancellationToken cancellationToken) =>
        executor.ExecuteAsync(AdminRoles.Operator, "castle_siege_remove_registration", new { serverId, guildId, reason },
            async _ =>
            {
                AccountWriteOperations.ValidateReason(reason);
                CastleSiegeAdministrationResult result =
                    await siege.RemoveRegistrationAsync(serverId, guildId).ConfigureAwait(false);
                if (!result.IsSuccess)
                {
                    throw new AdminOperationException(
                        "Castle Siege refused the action: " + result.Error,
                        AdminOperationErrorKind.Conflict);
                }

                return AdminReadResult.From(new { success = true });
            }, cancellationToken);
}
