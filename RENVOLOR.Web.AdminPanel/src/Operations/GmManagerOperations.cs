/*
 * Manages GM permission assignments held in a permission store and, on request, switches a
 * character's saved CharacterStatus between GameMaster and Normal. Each change method first runs
 * the write gate for the Administrator role, then validates the character name and the operator
 * reason. It then does its work inside the executor's callback under an operation key such as
 * "gm_manager_assign", so the actor's name can go into the stored row and the activity log. A
 * status change runs only while the account is absent from the login server snapshot and while a
 * reservation is held on it. Every change is written to the activity log together with the reason.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.ActivityLog;
using RENVOLOR.GameLogic.PlugIns.GmManager;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.AdminAuth;

namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>Admin panel GM Manager operations.</summary>
public sealed class GmManagerOperations
{
    private readonly IPersistenceContextProvider persistence;
    private readonly IDataSource<GameConfiguration> configurations;
    private readonly ILoginServer login;
    private readonly AdminOperationExecutor executor;
    private readonly AdminWriteSettings writeSettings;

    /// <summary>Initializes admin operations with persistence, login control, executor, and gate.</summary>
    public GmManagerOperations(
        IPersistenceContextProvider persistence,
        IDataSource<GameConfiguration> configurations,
        ILoginServer login,
        AdminOperationExecutor executor,
        AdminWriteSettings settings)
    {
        this.persistence = persistence;
        this.configurations = configurations;
        this.login = login;
        this.executor = executor;
        this.writeSettings = settings;
    }

    /// <summary>
    /// When set, this store is used for this instance instead of the shared
    /// GmPermissionStore.Default.
    /// </summary>
    internal GmPermissionStore? StoreOverride { get; set; }
    /// <summary>
    /// Passed unchanged to the activity log recorder, including when it is null.
    /// </summary>
    internal string? ActivityLogFileName { get; set; }

    private GmPermissionStore Store => this.StoreOverride ?? GmPermissionStore.Default;

    /// <summary>Load current assignments + config flag.</summary>
    [NotExposedToAgents("Admin panel GM Manager UI only.")]
    public async ValueTask<(IReadOnlyList<GmAssignment> Assignments, bool RequireListed, IReadOnlyList<GmCommandAuditEntry> RecentAudit)> LoadAsync(
        CancellationToken cancellationToken)
    {
        // Only the role is checked here, not the write-settings gate that the change methods use.
        await this.executor.RequireAsync(AdminRoles.Administrator, cancellationToken).ConfigureAwait(false);
        // The audit list is limited to the 100 entries requested from the store.
        return (this.Store.ListAssignments(), this.Store.RequireListedForGmCommands, this.Store.ListAuditEntries(100));
    }

    /// <summary>Toggle the hidden-command restriction.</summary>
    [NotExposedToAgents("Admin panel GM Manager UI only.")]
    public async ValueTask SetRequireListedAsync(bool requireListed, string reason, CancellationToken cancellationToken)
    {
        // The gate runs before input validation, so a refused caller gets the gate's error rather
        // than a complaint about its reason text.
        await AdminChangeExecution.RequireAsync(this.executor, this.writeSettings, AdminRoles.Administrator, cancellationToken).ConfigureAwait(false);
        string cleanReason = ValidateReason(reason);
        await this.executor.ExecuteAsync(
            AdminRoles.Administrator,
            "gm_manager_mode",
            new { requireListed, reason = cleanReason },
            actor =>
            {
                // The flag is set inside the executor callback, so it changes only if the executor
                // actually runs the callback.
                this.Store.RequireListedForGmCommands = requireListed;
                // Account and character are left empty because this flag applies to all GM
                // commands, not to one character.
                RecordActivity(string.Empty, string.Empty, actor.Name, $"SetRequireListed={requireListed} | Reason: {cleanReason}");
                return ValueTask.FromResult(true);
            },
            cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Assign GM permissions to a character that already exists on the server. Optionally flips CharacterStatus to GameMaster when the character is offline.
    /// </summary>
    [NotExposedToAgents("Admin panel GM Manager UI only.")]
    public async ValueTask<GmAssignment> AssignGmAsync(
        string characterName,
        GmPermission permissions,
        bool promoteCharacterIfOffline,
        string reason,
        CancellationToken cancellationToken)
    {
        await AdminChangeExecution.RequireAsync(this.executor, this.writeSettings, AdminRoles.Administrator, cancellationToken).ConfigureAwait(false);
        string trimmedName = ValidateCharacterName(characterName);
        string cleanReason = ValidateReason(reason);
        // Guid.Empty is passed to fetch the configuration that the player context needs.
        var config = await this.configurations.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
        using var ctx = this.persistence.CreateNewPlayerContext(config);
        // An unknown character is reported as invalid input, before the executor is involved.
        Account account = await ctx.GetAccountByCharacterNameAsync(trimmedName, cancellationToken).ConfigureAwait(false)
            ?? throw new AdminOperationException("Character not found.", AdminOperationErrorKind.InvalidInput);
        // Single throws if the account has no character matching case-insensitively, or has more
        // than one.
        Character character = account.Characters.Single(c => string.Equals(c.Name, trimmedName, StringComparison.OrdinalIgnoreCase));

        // The context from the using declaration stays open until this await completes, so the
        // save inside the callback can still use it.
        return await this.executor.ExecuteAsync(
            AdminRoles.Administrator,
            "gm_manager_assign",
            new { character = character.Name, account = account.LoginName, permissions = permissions.ToString(), promoteCharacterIfOffline, reason = cleanReason },
            async actor =>
            {
                // If the character is already GameMaster, the offline check and the save are
                // skipped, but the permission row is still written.
                if (promoteCharacterIfOffline && character.CharacterStatus != CharacterStatus.GameMaster)
                {
                    await ExecuteWithOfflineReservationAsync(
                        this.login,
                        account.LoginName,
                        "Character must be offline to change CharacterStatus to GameMaster.",
                        cancellationToken,
                        async () =>
                        {
                            character.CharacterStatus = CharacterStatus.GameMaster;
                            await AdminChangeExecution.SaveAsync(ctx, cancellationToken).ConfigureAwait(false);
                        }).ConfigureAwait(false);
                }
                // The row uses the stored character name and login name, not the typed input, so
                // their casing matches the database.
                var row = new GmAssignment
                {
                    CharacterName = character.Name,
                    AccountLogin = account.LoginName,
                    Permissions = permissions,
                    UpdatedBy = actor.Name,
                    UpdatedAtUtc = DateTime.UtcNow,
                    Notes = cleanReason,
                };
                // This runs after any status save has finished; if the offline check throws, no
                // row is written.
                this.Store.UpsertAssignment(row);
                RecordActivity(account.LoginName, character.Name, actor.Name, $"AssignGM [{permissions}] | Reason: {cleanReason}");
                return row;
            },
            cancellationToken).ConfigureAwait(false);
    }

    /// <summary>Revoke GM permissions. Optionally flips CharacterStatus back to Normal when offline.</summary>
    [NotExposedToAgents("Admin panel GM Manager UI only.")]
    public async ValueTask<bool> RevokeGmAsync(
        string characterName,
        bool demoteCharacterIfOffline,
        string reason,
        CancellationToken cancellationToken)
    {
        await AdminChangeExecution.RequireAsync(this.executor, this.writeSettings, AdminRoles.Administrator, cancellationToken).ConfigureAwait(false);
        string trimmedName = ValidateCharacterName(characterName);
        string cleanReason = ValidateReason(reason);

        return await this.executor.ExecuteAsync(
            AdminRoles.Administrator,
            "gm_manager_revoke",
            new { character = trimmedName, demoteCharacterIfOffline, reason = cleanReason },
            async actor =>
            {
                // This stays null unless the demotion lookup finds an account, and it is then
                // logged as an empty string.
                string? accountLogin = null;
                // Without demotion no database lookup happens, so a name with no character behind
                // it can still be revoked from the store.
                if (demoteCharacterIfOffline)
                {
                    var config = await this.configurations.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
                    using var ctx = this.persistence.CreateNewPlayerContext(config);
                    Account? account = await ctx.GetAccountByCharacterNameAsync(trimmedName, cancellationToken).ConfigureAwait(false);
                    if (account is not null)
                    {
                        accountLogin = account.LoginName;
                        // FirstOrDefault is used here, unlike Single in assign, so a missing match
                        // skips the demotion instead of throwing.
                        Character? ch = account.Characters.FirstOrDefault(c => string.Equals(c.Name, trimmedName, StringComparison.OrdinalIgnoreCase));
                        if (ch is not null && ch.CharacterStatus == CharacterStatus.GameMaster)
                        {
                            await ExecuteWithOfflineReservationAsync(
                                this.login,
                                account.LoginName,
                                "Character must be offline to demote CharacterStatus.",
                                cancellationToken,
                                async () =>
                                {
                                    ch.CharacterStatus = CharacterStatus.Normal;
                                    await AdminChangeExecution.SaveAsync(ctx, cancellationToken).ConfigureAwait(false);
                                }).ConfigureAwait(false);
                        }
                    }
                }
                // The assignment is removed whether or not a demotion took place, and the result
                // is both logged and returned.
                bool removed = this.Store.RemoveAssignment(trimmedName);
                RecordActivity(accountLogin ?? string.Empty, trimmedName, actor.Name, $"RevokeGM removed={removed} | Reason: {cleanReason}");
                return removed;
            },
            cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Runs an action only while the account is offline and reserved. It checks the login snapshot,
    /// reserves the account under a random id, runs the action, and always releases that
    /// reservation.
    /// </summary>
    private static async ValueTask ExecuteWithOfflineReservationAsync(
        ILoginServer login,
        string loginName,
        string onlineErrorMessage,
        CancellationToken cancellationToken,
        Func<Task> action)
    {
        // Login names are compared case-insensitively against the snapshot keys; an online account
        // fails as invalid input.
        if ((await login.GetSnapshotAsync().ConfigureAwait(false)).Keys.Any(k => string.Equals(k, loginName, StringComparison.OrdinalIgnoreCase)))
        {
            throw new AdminOperationException(onlineErrorMessage, AdminOperationErrorKind.InvalidInput);
        }
        // GetInt32 returns a value from 256 up to, but not including, int.MaxValue; the same value
        // must be given back when releasing.
        int reservationId = RandomNumberGenerator.GetInt32(256, int.MaxValue);
        // Only the wait observes cancellation. A failed reservation reuses the same message, but
        // is reported as a conflict.
        if (!await login.TryReserveAccountAsync(loginName, reservationId).AsTask().WaitAsync(cancellationToken).ConfigureAwait(false))
        {
            throw new AdminOperationException(onlineErrorMessage, AdminOperationErrorKind.Conflict);
        }
        try
        {
            await action().ConfigureAwait(false);
        }
        finally
        {
            // Release sits in finally, so a save that throws still frees the account.
            await login.ReleaseAccountReservationAsync(loginName, reservationId).ConfigureAwait(false);
        }
    }

    private static string ValidateCharacterName(string? characterName)
    {
        // A null name becomes empty and is then rejected; "  Hero  " is trimmed to "Hero", and an
        // 11-character name is rejected.
        string trimmedName = characterName?.Trim() ?? string.Empty;
        if (string.IsNullOrEmpty(trimmedName) || trimmedName.Length > 10)
        {
            throw new AdminOperationException("A valid character name (1-10 characters) is required.", AdminOperationErrorKind.InvalidInput);
        }
        return trimmedName;
    }

    private static string ValidateReason(string? reason)
    {
        string cleanReason = reason?.Trim() ?? string.Empty;
        // Length is checked after trimming, so "  ok " becomes "ok" with length 2 and is rejected.
        if (cleanReason.Length < 3)
        {
            throw new AdminOperationException("An operator reason (at least 3 characters) is required.", AdminOperationErrorKind.InvalidInput);
        }
        return cleanReason;
    }

    private void RecordActivity(string account, string character, string actorName, string details)
    {
        // The operator's name goes into PartnerCharacter, ItemSummary tags the entry as
        // "GmManager", and the literal 30 is passed as the final argument.
        ActivityLogPlugIn.RecordExternal(
            new ActivityLogEntry
            {
                TimestampUtc = DateTime.UtcNow,
                Kind = ActivityKind.Administration,
                Account = account,
                Character = character,
                PartnerCharacter = actorName,
                ItemSummary = "GmManager",
                Details = details,
            },
            this.ActivityLogFileName,
            30);
    }
}
