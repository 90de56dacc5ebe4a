/*
 * Implements admin write operations on player accounts: creating them, changing their state or
 * password, and a soft-delete lifecycle made of ban, restore and permanent purge. Each public
 * operation passes its body to the executor with a minimum role, an operation name and an argument
 * summary. Each body opens its own player context from the owner game configuration, looks up
 * accounts by login name, changes them and saves. Soft-delete records and tombstones for purged
 * logins are kept in AccountDeletionStore, outside the database. Every write path here saves the
 * database first and updates the store afterwards, so a failed save leaves the store untouched.
 */
using System.Text.Json.Nodes;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.AdminAuth;
using RENVOLOR.AttributeSystem;
using RENVOLOR.Web.AdminPanel.API;
using System.Collections.Concurrent;

namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>Admin account write operations. Changes to an existing account require it to be offline.</summary>
public sealed class AccountWriteOperations
{
    /// <summary>
    /// Creates a fresh player context for each operation, and the operation disposes it when done;
    /// no context is shared between calls.
    /// </summary>
    private readonly IPersistenceContextProvider _persistence;
    private readonly IDataSource<GameConfiguration> _configurations;
    /// <summary>
    /// Used only to read the set of online logins, so that changes to live accounts are refused.
    /// </summary>
    private readonly ILoginServer _login;
    /// <summary>
    /// Runs each operation body under a role check with an operation name and argument summary, and
    /// enforces the stricter roles some operations need partway through.
    /// </summary>
    private readonly AdminOperationExecutor _executor;

    public AccountWriteOperations(
        IPersistenceContextProvider persistence,
        IDataSource<GameConfiguration> configurations,
        ILoginServer login,
        AdminOperationExecutor executor)
    {
        _persistence = persistence; _configurations = configurations; _login = login; _executor = executor;
    }

    /// <summary>
    /// Creates an account, or returns status "already_exists" for a taken or purged login. The
    /// argument summary given to the executor leaves out the password.
    /// </summary>
    [AdminOperation(AdminRole.Operator, ReadOnly = false)]
    public async ValueTask<JsonObject> CreateAsync(string loginName, string password, string email, CancellationToken cancellationToken)
        => await _executor.ExecuteAsync(AdminRoles.Operator, "accounts_create", new { LoginName = loginName, Email = email }, async _ =>
        {
            // validateAllProperties: true makes the validator check every DataAnnotations
            // attribute on AccountRegistration, not only the Required ones.
            var registration = new AccountRegistration { LoginName = loginName, Password = password, EMail = email };
            var errors = new List<System.ComponentModel.DataAnnotations.ValidationResult>();
            if (!System.ComponentModel.DataAnnotations.Validator.TryValidateObject(
                registration, new System.ComponentModel.DataAnnotations.ValidationContext(registration),
                errors, validateAllProperties: true))
                throw new AdminOperationException("Use a printable ASCII login of 3-10 characters, a printable ASCII password of 3-20 characters and a valid optional email address.", AdminOperationErrorKind.InvalidInput);

            // A login name that was permanently purged stays reserved even without a DB row.
            if (AccountDeletionStore.IsPurgedTombstone(loginName))
                return AdminReadResult.From(new { Status = "already_exists", LoginName = loginName });

            // The owner configuration is needed to open a player context; every operation in this
            // class loads it this way.
            var config = await _configurations.GetOwnerAsync(default, cancellationToken).ConfigureAwait(false);
            using var context = _persistence.CreateNewPlayerContext(config);
            if (await context.GetAccountByLoginNameAsync(loginName, cancellationToken).ConfigureAwait(false) is not null)
                // Duplicate is a normal business result: report it without throwing.
                return AdminReadResult.From(new { Status = "already_exists", LoginName = loginName });

            var account = context.CreateNew<Account>();
            account.LoginName = loginName;
            // A null email is stored as an empty string.
            account.EMail = email ?? string.Empty;
            // BCrypt generates a salt for each call, and only the resulting hash is stored.
            account.PasswordHash = BCrypt.Net.BCrypt.HashPassword(password);
            account.State = AccountState.Normal;
            account.RegistrationDate = DateTime.UtcNow;
            // Any exception from the save is caught, including the Conflict thrown by SaveAsync
            // when SaveChangesAsync returns false, and the login is looked up again.
            try
            {
                await SaveAsync(context, cancellationToken).ConfigureAwait(false);
            }
            catch
            {
                // Race: another process created this login between our check and save.
                using var check = _persistence.CreateNewPlayerContext(config);
                // The check uses a new context rather than the one whose save just failed. If the
                // login now exists, the result is "already_exists"; otherwise the original
                // exception is rethrown.
                if (await check.GetAccountByLoginNameAsync(loginName, cancellationToken).ConfigureAwait(false) is not null)
                    return AdminReadResult.From(new { Status = "already_exists", LoginName = loginName });
                throw;
            }

            return AdminReadResult.From(new { Status = "created", LoginName = loginName });
        }, cancellationToken);

    /// <summary>
    /// Needs Operator, but asks for Administrator as well when either the current or the target
    /// state is privileged. For example, Normal to Banned needs only Operator, while leaving or
    /// entering any state other than Normal, Banned or Expired needs Administrator.
    /// </summary>
    [AdminOperation(AdminRole.Operator, ReadOnly = false)]
    public async ValueTask<JsonObject> SetStateAsync(string loginName, AccountState state, string reason, CancellationToken cancellationToken)
        => await _executor.ExecuteAsync(AdminRoles.Operator, "accounts_set_state", new { LoginName = loginName, State = state.ToString(), Reason = reason }, async _ =>
        {
            ValidateReason(reason);
            // Rejects numeric values that have no named member, such as a cast from 999.
            if (!Enum.IsDefined(state))
                throw new AdminOperationException("Unknown account state.", AdminOperationErrorKind.InvalidInput);

            var config = await _configurations.GetOwnerAsync(default, cancellationToken).ConfigureAwait(false);
            using var context = _persistence.CreateNewPlayerContext(config);
            var account = await context.GetAccountByLoginNameAsync(loginName, cancellationToken).ConfigureAwait(false)
                ?? throw new AdminOperationException("Account not found.", AdminOperationErrorKind.InvalidInput);
            // Restore writes the record's PreviousState back, so a state set here on a
            // soft-deleted account would be overwritten.
            if (AccountDeletionStore.FindByLogin(account.LoginName) is not null)
                throw new AdminOperationException("This account is soft-deleted. Use Restore instead.", AdminOperationErrorKind.InvalidInput);

            // The offline and role checks both run before the state changes, so a failure in
            // either leaves nothing to save.
            await RequireOfflineAsync(account.LoginName).ConfigureAwait(false);
            if (IsPrivileged(account.State) || IsPrivileged(state))
                await _executor.RequireAsync(AdminRoles.Administrator, cancellationToken).ConfigureAwait(false);
            account.State = state;
            await SaveAsync(context, cancellationToken).ConfigureAwait(false);
            return AdminReadResult.From(new { account.LoginName, State = state.ToString() });
        }, cancellationToken);

    /// <summary>
    /// Sets a new BCrypt hash for an offline, non-soft-deleted account. The password is not
    /// included in the argument summary given to the executor.
    /// </summary>
    [AdminOperation(AdminRole.Operator, ReadOnly = false)]
    public async ValueTask<JsonObject> ResetPasswordAsync(string loginName, string password, string reason, CancellationToken cancellationToken)
        => await _executor.ExecuteAsync(AdminRoles.Operator, "accounts_reset_password", new { LoginName = loginName, Reason = reason }, async _ =>
        {
            ValidateReason(reason);
            // Accepts 3-20 characters from space (0x20) to tilde (0x7E). "ab" fails on length, and
            // "abcé" fails on range.
            if (password.Length is < 3 or > 20 || password.Any(c => c < 0x20 || c > 0x7E))
                throw new AdminOperationException("The password must contain 3-20 printable ASCII characters.", AdminOperationErrorKind.InvalidInput);
            var config = await _configurations.GetOwnerAsync(default, cancellationToken).ConfigureAwait(false);
            using var context = _persistence.CreateNewPlayerContext(config);
            var account = await context.GetAccountByLoginNameAsync(loginName, cancellationToken).ConfigureAwait(false)
                ?? throw new AdminOperationException("Account not found.", AdminOperationErrorKind.InvalidInput);
            if (AccountDeletionStore.FindByLogin(account.LoginName) is not null)
                throw new AdminOperationException("This account is soft-deleted. Use Restore instead.", AdminOperationErrorKind.InvalidInput);
            await RequireOfflineAsync(account.LoginName).ConfigureAwait(false);
            // Only the current state is checked here, because a password reset does not change the
            // state.
            if (IsPrivileged(account.State))
                await _executor.RequireAsync(AdminRoles.Administrator, cancellationToken).ConfigureAwait(false);
            account.PasswordHash = BCrypt.Net.BCrypt.HashPassword(password);
            await SaveAsync(context, cancellationToken).ConfigureAwait(false);
            return AdminReadResult.From(new { account.LoginName, Status = "password_reset" });
        }, cancellationToken);

    /// <summary>Lists soft-deleted accounts plus the default purge window for admin tools.</summary>
    [AdminOperation(AdminRole.Operator, ReadOnly = true)]
    public async ValueTask<(int RetentionDays, IReadOnlyList<AccountDeletionStore.DeletedAccountRecord> Records)>
        GetDeletedAccountsAsync(CancellationToken cancellationToken)
    {
        // This read-only operation calls the role check directly and skips ExecuteAsync, so it
        // returns a tuple rather than a JsonObject.
        await _executor.RequireAsync(AdminRoles.Operator, cancellationToken).ConfigureAwait(false);
        return (AccountDeletionStore.GetRetentionDays(), AccountDeletionStore.LoadAll());
    }

    /// <summary>
    /// The result reports the retention value read back from the store after the update. Existing
    /// records keep the PurgeAfterUtc computed when they were soft-deleted.
    /// </summary>
    [AdminOperation(AdminRole.Administrator, ReadOnly = false)]
    public ValueTask<JsonObject> SetDeletionRetentionDaysAsync(int retentionDays, CancellationToken cancellationToken)
        => _executor.ExecuteAsync(AdminRoles.Administrator, "accounts_delete_retention", new { RetentionDays = retentionDays }, _ =>
        {
            AccountDeletionStore.SetRetentionDays(retentionDays);
            return ValueTask.FromResult(AdminReadResult.From(new { RetentionDays = AccountDeletionStore.GetRetentionDays() }));
        }, cancellationToken);

    /// <summary>
    /// Soft-deletes accounts: marks them Banned, records the purge window, and keeps
    /// every character row intact until <see cref="PurgeExpiredDeletedAccountsAsync"/>.
    /// </summary>
    [AdminOperation(AdminRole.Administrator, ReadOnly = false)]
    public ValueTask<JsonObject> SoftDeleteAccountsAsync(IReadOnlyCollection<string> loginNames, string reason, string actor, CancellationToken cancellationToken)
        => _executor.ExecuteAsync(AdminRoles.Administrator, "accounts_soft_delete", new { Names = loginNames, Reason = reason }, async _ =>
        {
            // The reason is checked before the list, so a call with a missing reason fails on the
            // reason even when the list is empty.
            ValidateReason(reason);
            if (loginNames is null || loginNames.Count == 0)
                throw new AdminOperationException("Select at least one account to delete.", AdminOperationErrorKind.InvalidInput);
            var config = await _configurations.GetOwnerAsync(default, cancellationToken).ConfigureAwait(false);
            using var context = _persistence.CreateNewPlayerContext(config);
            // One timestamp is shared by every record in the batch, so the whole batch has the
            // same purge time.
            var now = DateTime.UtcNow;
            var retention = AccountDeletionStore.GetRetentionDays();
            var deleted = new List<string>();
            var pendingRecords = new List<AccountDeletionStore.DeletedAccountRecord>();
            // Names are deduplicated case-insensitively. Missing accounts and accounts already
            // soft-deleted are skipped without error and left out of Deleted. For example, ["Bob",
            // "bob", "ghost"] with only Bob existing returns ["Bob"] in its stored casing.
            foreach (var name in loginNames.Distinct(StringComparer.OrdinalIgnoreCase))
            {
                // If one account is online, the whole batch is refused, because the save happens
                // only after the loop.
                await RequireOfflineAsync(name).ConfigureAwait(false); // online account -> conflict; nothing saved yet
                var account = await context.GetAccountByLoginNameAsync(name, cancellationToken).ConfigureAwait(false);
                if (account is not null && AccountDeletionStore.FindByLogin(account.LoginName) is null)
                {
                    var previousState = account.State;
                    account.State = AccountState.Banned; // blocks login until restored or purged
                    // PreviousState lets Restore return the account to its state before the ban. A
                    // blank actor is recorded as "admin".
                    pendingRecords.Add(new AccountDeletionStore.DeletedAccountRecord
                    {
                        LoginName = account.LoginName,
                        DeletedAtUtc = now,
                        PurgeAfterUtc = now.AddDays(retention),
                        DeletedBy = string.IsNullOrWhiteSpace(actor) ? "admin" : actor.Trim(),
                        Reason = reason.Trim(),
                        PreviousState = previousState,
                    });
                    deleted.Add(account.LoginName);
                }
            }
            // Store records are written only after the database save succeeds, and with nothing
            // deleted there is no save at all.
            if (deleted.Count > 0)
            {
                await SaveAsync(context, cancellationToken).ConfigureAwait(false);
                foreach (var record in pendingRecords)
                    AccountDeletionStore.Upsert(record);
            }
            return AdminReadResult.From(new { Deleted = deleted, RetentionDays = retention });
        }, cancellationToken);

    [AdminOperation(AdminRole.Administrator, ReadOnly = false)]
    public ValueTask<JsonObject> RestoreDeletedAccountAsync(string loginName, CancellationToken cancellationToken)
        => _executor.ExecuteAsync(AdminRoles.Administrator, "accounts_restore", new { LoginName = loginName }, async _ =>
        {
            // Looks up the record case-insensitively, then uses the record's stored LoginName for
            // the database lookup and for removal.
            var record = AccountDeletionStore.LoadAll()
                .FirstOrDefault(r => string.Equals(r.LoginName, loginName, StringComparison.OrdinalIgnoreCase))
                ?? throw new AdminOperationException($"Deleted account '{loginName}' was not found.", AdminOperationErrorKind.InvalidInput);
            var config = await _configurations.GetOwnerAsync(default, cancellationToken).ConfigureAwait(false);
            using var context = _persistence.CreateNewPlayerContext(config);
            var account = await context.GetAccountByLoginNameAsync(record.LoginName, cancellationToken).ConfigureAwait(false)
                ?? throw new AdminOperationException($"Account '{record.LoginName}' no longer exists in the database.", AdminOperationErrorKind.InvalidInput);
            // Unlike soft delete, restore does not check whether the account is online.
            account.State = record.PreviousState;
            // The record is removed only after the save, so a failed save leaves the account
            // listed as deleted.
            await SaveAsync(context, cancellationToken).ConfigureAwait(false);
            AccountDeletionStore.Remove(record.LoginName);
            return AdminReadResult.From(new { record.LoginName, Status = "restored" });
        }, cancellationToken);

    /// <summary>
    /// Permanently deletes one soft-deleted account once its purge window has elapsed.
    /// The account must still be in <see cref="AccountState.Banned"/>.
    /// </summary>
    [AdminOperation(AdminRole.Administrator, ReadOnly = false)]
    public ValueTask<JsonObject> PermanentlyDeleteAccountAsync(string loginName, CancellationToken cancellationToken)
        => _executor.ExecuteAsync(AdminRoles.Administrator, "accounts_permanent_delete", new { LoginName = loginName }, async _ =>
        {
            // The topology check runs before any lookup, so purging is refused even for accounts
            // that do not exist.
            EnsurePurgeAllowedInCurrentTopology();

            var now = DateTime.UtcNow;
            var record = AccountDeletionStore.FindByLogin(loginName)
                ?? throw new AdminOperationException(
                    $"Account '{loginName}' must be soft-deleted before permanent purge.",
                    AdminOperationErrorKind.InvalidInput);

            // Purging is allowed once now reaches PurgeAfterUtc. With 30 retention days and a
            // delete at 10:00, purging opens at 10:00 thirty days later.
            if (now < record.PurgeAfterUtc)
                throw new AdminOperationException(
                    $"Account '{record.LoginName}' cannot be purged before {record.PurgeAfterUtc:yyyy-MM-dd HH:mm} UTC.",
                    AdminOperationErrorKind.InvalidInput);

            var config = await _configurations.GetOwnerAsync(default, cancellationToken).ConfigureAwait(false);
            using var context = _persistence.CreateNewPlayerContext(config);
            var account = await context.GetAccountByLoginNameAsync(record.LoginName, cancellationToken).ConfigureAwait(false);
            if (account is not null)
            {
                // Any state other than Banned means the account was changed after soft delete, so
                // it is refused rather than deleted.
                if (account.State != AccountState.Banned)
                    throw new AdminOperationException(
                        $"Account '{record.LoginName}' is not Banned (state is {account.State}); restore or re-ban before purging.",
                        AdminOperationErrorKind.InvalidInput);
                await RequireOfflineAsync(account.LoginName).ConfigureAwait(false);
                // The row is only marked for deletion here; SaveAsync commits it.
                await context.DeleteAsync(account).ConfigureAwait(false);
                await SaveAsync(context, cancellationToken).ConfigureAwait(false);
            }

            // Row may already be gone (re-run / orphan record): still remove it from the recycle bin.
            AccountDeletionStore.Remove(record.LoginName);
            // The tombstone keeps the login reserved, so CreateAsync reports "already_exists" for
            // it afterwards.
            AccountDeletionStore.RecordPurgedTombstone(record.LoginName, now);
            return AdminReadResult.From(new { record.LoginName, Status = "permanently_deleted" });
        }, cancellationToken);

    [AdminOperation(AdminRole.Administrator, ReadOnly = false)]
    public ValueTask<JsonObject> PurgeExpiredDeletedAccountsAsync(CancellationToken cancellationToken)
        => _executor.ExecuteAsync(AdminRoles.Administrator, "accounts_purge_expired", new { }, async _ =>
        {
            EnsurePurgeAllowedInCurrentTopology();

            var now = DateTime.UtcNow;
            // Uses <= so that a record due exactly now counts as expired, which matches the
            // single-account check.
            var expired = AccountDeletionStore.LoadAll().Where(r => r.PurgeAfterUtc <= now).ToList();
            if (expired.Count == 0) return AdminReadResult.From(new { Purged = Array.Empty<string>() });
            var config = await _configurations.GetOwnerAsync(default, cancellationToken).ConfigureAwait(false);
            using var context = _persistence.CreateNewPlayerContext(config);
            var purged = new List<string>();
            foreach (var record in expired)
            {
                var account = await context.GetAccountByLoginNameAsync(record.LoginName, cancellationToken).ConfigureAwait(false);
                if (account is not null)
                {
                    // Skipped records are not added to purged, so they stay in the store and are
                    // checked again on the next run.
                    if (account.State != AccountState.Banned) continue; // restored while still listed; skip
                    // An online account throws for the whole run, and deletions already marked in
                    // this context are never saved.
                    await RequireOfflineAsync(account.LoginName).ConfigureAwait(false);
                    await context.DeleteAsync(account).ConfigureAwait(false);
                }
                // Records whose row is already gone are still counted, so orphan records are
                // cleared and tombstoned.
                purged.Add(record.LoginName);
            }
            // One save commits every deletion, and store cleanup follows only after it succeeds.
            if (purged.Count > 0)
            {
                await SaveAsync(context, cancellationToken).ConfigureAwait(false);
                foreach (var name in purged)
                {
                    AccountDeletionStore.Remove(name);
                    AccountDeletionStore.RecordPurgedTombstone(name, now);
                }
            }
            return AdminReadResult.From(new { Purged = purged });
        }, cancellationToken);

    /// <summary>
    /// Refuses permanent purge while this instance runs as Season 9 or the host settings
    /// enable Season 9 or Arena.
    /// </summary>
    private static void EnsurePurgeAllowedInCurrentTopology()
    {
        // Host settings are read from the default path under the application base directory. When
        // none load, only the instance flag decides.
        var hostSettings = HostSettingsStore.TryLoad(HostSettingsStore.ResolveDefaultPath(AppContext.BaseDirectory));
        if (RenvolorSeasonInstance.IsSeasonNine || (hostSettings is not null && (hostSettings.SeasonNineEnabled || hostSettings.ArenaEnabled)))
            throw new AdminOperationException(
                "Permanent account purge is disabled while Season 9 or Arena is enabled.",
                AdminOperationErrorKind.InvalidInput);
    }

    /// <summary>
    /// Rejects null, empty or whitespace-only reasons and any reason longer than 1000 characters. "
    /// " fails, and 1000 characters pass.
    /// </summary>
    internal static void ValidateReason(string reason)
    {
        if (string.IsNullOrWhiteSpace(reason) || reason.Length > 1000)
            throw new AdminOperationException("An audit reason of 1-1000 characters is required.", AdminOperationErrorKind.InvalidInput);
    }

    /// <summary>
    /// Privileged means any state other than Normal, Banned or Expired. Touching such an account,
    /// or granting such a state, needs Administrator.
    /// </summary>
    private static bool IsPrivileged(AccountState state) => state is not AccountState.Normal and not AccountState.Banned and not AccountState.Expired;

    private static async ValueTask SaveAsync(IContext context, CancellationToken cancellationToken)
    {
        // A save that reports failure without throwing becomes a Conflict error, so callers need
        // not check a result.
        if (!await context.SaveChangesAsync(cancellationToken).ConfigureAwait(false))
            throw new AdminOperationException("The account change could not be saved.", AdminOperationErrorKind.Conflict);
    }

    private async ValueTask RequireOfflineAsync(string loginName)
    {
        // Login names in the snapshot are compared case-insensitively, so "Bob" online blocks
        // changes to "bob".
        var snapshot = await _login.GetSnapshotAsync().ConfigureAwait(false);
        if (snapshot.Keys.Contains(loginName, StringComparer.OrdinalIgnoreCase))
            throw new AdminOperationException("The account is online. Use players_disconnect first, or players_ban to ban a live character.", AdminOperationErrorKind.Conflict);
    }
}
