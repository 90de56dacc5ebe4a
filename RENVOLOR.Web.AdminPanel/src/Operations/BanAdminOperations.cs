/*
 * Searches, issues and lifts moderation records for the admin panel, with every write running
 * through the executor under the Operator role and an audit payload. When write settings are
 * present, each write also passes an extra change check first. Issuing resolves account and
 * character targets to their stored names, changes stored account or character data through
 * TryMutateOfflineAccountAsync, and then writes the record through a BanManagerService built over
 * the shared row backend. Lifting marks the record first and then reverses stored state only where
 * no other active ban still applies. If the player stays online or the reservation fails, the data
 * change is skipped but the record is still written.
 */
using System.Security.Cryptography;
using System.Collections.Concurrent;
using System.Text.Json;
using System.Globalization;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.Moderation;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.AdminAuth;
using RENVOLOR.GameLogic.PlugIns.ActivityLog;

namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>
/// Ban and mute operations for the admin panel. Account and character changes are written only
/// while the account is offline and reserved; a ban disconnects an online player first. Every issue
/// or lift also produces a ban record and an activity entry.
/// </summary>
public sealed class BanAdminOperations
{
    private readonly IPersistenceContextProvider persistence;
    private readonly IDataSource<GameConfiguration> configurations;
    private readonly ILoginServer login;
    private readonly AdminOperationExecutor executor;
    private readonly TimeProvider clock;
    /// <summary>
    /// Holds the backend exactly as passed to the constructor, which may be null. RecordActivity
    /// uses it to decide whether to fall back to the file-based activity log. _rows, by contrast,
    /// is filled in lazily by Rows.
    /// </summary>
    private readonly IRenvolorPlayerStateRowBackend? _injectedRows;
    private IRenvolorPlayerStateRowBackend _rows;
    private readonly Action<ActivityLogEntry>? activity;
    private readonly AdminWriteSettings? writeSettings;
    private readonly IServerProvider? servers;
    public BanAdminOperations(
        IPersistenceContextProvider persistence,
        IDataSource<GameConfiguration> configurations,
        ILoginServer login,
        AdminOperationExecutor executor,
        TimeProvider clock,
        IRenvolorPlayerStateRowBackend? rows = null,
        Action<ActivityLogEntry>? activity = null,
        AdminWriteSettings? writeSettings = null,
        IServerProvider? servers = null)
    {
        this.servers = servers;
        this.persistence = persistence;
        this.configurations = configurations;
        this.login = login;
        this.executor = executor;
        this.clock = clock;
        this.activity = activity;
        this.writeSettings = writeSettings;
        _injectedRows = rows;
        _rows = rows!;
    }

    /// <summary>
    /// The null-forgiving assignment in the constructor leaves _rows null when no backend is
    /// injected. The first access then resolves one from the registry for the
    /// save/renvolor-state.json path and keeps it for later calls.
    /// </summary>
    private IRenvolorPlayerStateRowBackend Rows
        => _rows ??= RenvolorPlayerStateRowStoreRegistry.GetBackend(
            Path.Combine(AppContext.BaseDirectory, "save", "renvolor-state.json"));

    /// <summary>
    /// A new service is built on each access, but every instance wraps the same Rows backend, so
    /// all calls see the same stored records.
    /// </summary>
    private BanManagerService Service => new(Rows);

    /// <summary>
    /// Read-only search at Viewer level. The current UTC time is passed so that the service can
    /// judge which records are still active when activeOnly is set.
    /// </summary>
    [AdminOperation(AdminRole.Viewer)]
    [NotExposedToAgents("Admin panel Ban & Mute Manager UI only.")]
    public ValueTask<(IReadOnlyList<BanRecord> Items, int Total)> SearchAsync(string? query, BanTargetKind? kindFilter, bool activeOnly, int offset, int limit, CancellationToken cancellationToken)
        => executor.ExecuteAsync(
            AdminRoles.Viewer,
            "moderation_search",
            new { query, kindFilter = kindFilter?.ToString(), activeOnly, offset, limit },
            _ => ValueTask.FromResult(Service.Search(query, kindFilter, activeOnly, clock.GetUtcNow().UtcDateTime, offset, limit)),
            cancellationToken: cancellationToken);

    [AdminOperation(AdminRole.Operator, ReadOnly = false)]
    [NotExposedToAgents("Admin panel Ban & Mute Manager UI only.")]
    public async ValueTask<BanRecord> IssueAsync(
        BanTargetKind kind,
        string target,
        string? reasonEn,
        string? reasonVi,
        DateTime? expiresAtUtc,
        string auditReason,
        CancellationToken cancellationToken)
    {
        // This check runs before the executor, so a write refused by the change settings never
        // reaches the audited operation.
        if (writeSettings is not null)
            await AdminChangeExecution.RequireAsync(executor, writeSettings, AdminRoles.Operator, cancellationToken).ConfigureAwait(false);
        // The audit payload replaces the target with "<hashed>" for HardwareId and NetworkIdHash
        // bans and leaves out both localized reasons.
        return await executor.ExecuteAsync(
            AdminRoles.Operator,
            "moderation_issue",
            new { kind = kind.ToString(), target = kind == BanTargetKind.HardwareId || kind == BanTargetKind.NetworkIdHash ? "<hashed>" : target, expiresAtUtc, auditReason },
            async actor =>
            {
                AccountWriteOperations.ValidateReason(auditReason);
                var now = clock.GetUtcNow().UtcDateTime;
                // A null expiry means a permanent ban. A given expiry must be strictly later than
                // now, so an expiry equal to the current instant is rejected.
                if (expiresAtUtc is { } expiry && expiry <= now)
                    throw new AdminOperationException("Expiration time must be in the future (Sydney time).", AdminOperationErrorKind.InvalidInput);

                // A null target becomes empty. Kinds other than the four checked next pass it on
                // to Service.Issue as it is, where any ArgumentException becomes InvalidInput.
                var canonicalTarget = target?.Trim() ?? string.Empty;
                // These four kinds must name an existing account or character. CharacterChat is
                // only looked up and never changes stored data here.
                var requiresOnlineMutation = kind is BanTargetKind.Account or BanTargetKind.Character or BanTargetKind.AccountChat or BanTargetKind.CharacterChat;
                if (requiresOnlineMutation)
                {
                    if (string.IsNullOrWhiteSpace(canonicalTarget)) throw new AdminOperationException("Target login or character name is required.", AdminOperationErrorKind.InvalidInput);
                    var defaultOwner = await configurations.GetOwnerAsync(default, cancellationToken).ConfigureAwait(false);
                    using var context = persistence.CreateNewPlayerContext(defaultOwner);
                    if (kind is BanTargetKind.Account or BanTargetKind.AccountChat)
                    {
                        var account = await context.GetAccountByLoginNameAsync(canonicalTarget, cancellationToken).ConfigureAwait(false)
                            ?? throw new AdminOperationException($"Account '{canonicalTarget}' not found.", AdminOperationErrorKind.InvalidInput);
                        // The stored login name replaces the typed one, so the record and activity
                        // entry use the database casing, for example "Alice" for the input " alice
                        // ".
                        canonicalTarget = account.LoginName;
                        // The disconnect flag is true only for Account bans. An online player
                        // under an AccountChat ban is left alone, the chat field is not written,
                        // and the record is still issued.
                        await TryMutateOfflineAccountAsync(login, account.LoginName, cancellationToken, async () =>
                        {
                            if (kind == BanTargetKind.Account)
                            {
                                // A permanent ban sets Banned and a timed one sets
                                // TemporaryBlocked. The expiry itself lives only in the ban
                                // record.
                                account.State = expiresAtUtc is null ? AccountState.Banned : AccountState.TemporaryBlocked;
                            }
                            else
                            {
                                // A chat ban without expiry stores the last second of year 9999
                                // UTC, so any later comparison of the chat ban end against the
                                // current time treats it as still running.
                                account.ChatBanUntil = expiresAtUtc ?? new DateTime(9999, 12, 31, 23, 59, 59, DateTimeKind.Utc);
                            }

                            await context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
                        }, kind == BanTargetKind.Account).ConfigureAwait(false);
                    }
                    else
                    {
                        var account = await context.GetAccountByCharacterNameAsync(canonicalTarget, cancellationToken).ConfigureAwait(false);
                        // Throws when either the account lookup returned null or the account has
                        // no character with that name, compared case-insensitively.
                        var character = account?.Characters.FirstOrDefault(c => c.Name.Equals(canonicalTarget, StringComparison.OrdinalIgnoreCase))
                            ?? throw new AdminOperationException($"Character '{canonicalTarget}' not found.", AdminOperationErrorKind.InvalidInput);
                        canonicalTarget = character.Name;
                        // Only a permanent Character ban blocks the character and disconnects its
                        // owner. Timed character bans and CharacterChat bans produce just the
                        // record.
                        if (kind == BanTargetKind.Character && expiresAtUtc is null && account is not null)
                        {
                            await TryMutateOfflineAccountAsync(login, account.LoginName, cancellationToken, async () =>
                            {
                                character.CharacterStatus = CharacterStatus.Blocked;
                                await context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
                            }, true).ConfigureAwait(false);
                        }
                    }
                }

                BanRecord record;
                // The record is written only after any data change has run or been skipped, so a
                // failing lookup above leaves no record behind.
                try { record = Service.Issue(kind, canonicalTarget, reasonEn, reasonVi, actor.Id, now, expiresAtUtc); }
                catch (ArgumentException ex) { throw new AdminOperationException(ex.Message, AdminOperationErrorKind.InvalidInput); }
                RecordActivity(now, record, "issue", auditReason);
                return record;
            }, cancellationToken).ConfigureAwait(false);
    }

    [AdminOperation(AdminRole.Operator, ReadOnly = false)]
    [NotExposedToAgents("Admin panel Ban & Mute Manager UI only.")]
    public async ValueTask<BanRecord> LiftAsync(string recordId, string unbanReason, CancellationToken cancellationToken)
    {
        if (writeSettings is not null)
            await AdminChangeExecution.RequireAsync(executor, writeSettings, AdminRoles.Operator, cancellationToken).ConfigureAwait(false);
        return await executor.ExecuteAsync(
            AdminRoles.Operator,
            "moderation_lift",
            new { recordId, unbanReason },
            async actor =>
            {
                AccountWriteOperations.ValidateReason(unbanReason);
                var now = clock.GetUtcNow().UtcDateTime;
                // The record is lifted before any stored data is touched. A skipped mutation later
                // still leaves the record lifted.
                var updated = Service.Lift(recordId, actor.Id, unbanReason, now) ?? throw new AdminOperationException("Moderation record not found.", AdminOperationErrorKind.InvalidInput);
                // CharacterChat is absent here, so lifting it changes only the record. Lifts never
                // ask for a disconnect, so an online player keeps the ban state until a later
                // change.
                if (updated.Kind is BanTargetKind.Account or BanTargetKind.Character or BanTargetKind.AccountChat)
                {
                    var defaultOwner = await configurations.GetOwnerAsync(default, cancellationToken).ConfigureAwait(false);
                    using var context = persistence.CreateNewPlayerContext(defaultOwner);
                    // The account is reactivated only when no other active account ban on the same
                    // login remains. For example, lifting one of two active bans leaves the
                    // account blocked.
                    if (updated.Kind == BanTargetKind.Account && !Service.HasOtherActiveAccountBan(updated.TargetDisplay, now))
                    {
                        await TryMutateOfflineAccountAsync(login, updated.TargetDisplay, cancellationToken, async () =>
                        {
                            var account = await context.GetAccountByLoginNameAsync(updated.TargetDisplay, cancellationToken).ConfigureAwait(false);
                            if (account is not null)
                            {
                                // Other states, such as one set by other admin actions, are not
                                // turned into Active.
                                if (account.State is AccountState.Banned or AccountState.TemporaryBlocked)
                                {
                                    // A soft-deleted account is not reactivated here: it stays
                                    // banned as deleted, and a Restore gives it back unbanned, as
                                    // the lifted record says.
                                    if (AccountDeletionStore.FindByLogin(account.LoginName) is { } deletion)
                                    {
                                        // Only a banned previous state is rewritten to Active, so
                                        // a restore gives the account back unbanned. The return
                                        // also skips SaveChangesAsync for the live account.
                                        if (deletion.PreviousState is AccountState.Banned or AccountState.TemporaryBlocked)
                                        {
                                            deletion.PreviousState = AccountState.Active;
                                            AccountDeletionStore.Upsert(deletion);
                                        }

                                        return;
                                    }

                                    account.State = AccountState.Active;
                                    await context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
                                }
                            }
                        }).ConfigureAwait(false);
                    }
                    else if (updated.Kind == BanTargetKind.AccountChat)
                    {
                        await TryMutateOfflineAccountAsync(login, updated.TargetDisplay, cancellationToken, async () =>
                        {
                            var account = await context.GetAccountByLoginNameAsync(updated.TargetDisplay, cancellationToken).ConfigureAwait(false);
                            if (account is not null)
                            {
                                // Clears the chat ban end outright, whatever other AccountChat
                                // records exist.
                                account.ChatBanUntil = null;
                                await context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
                            }
                        }).ConfigureAwait(false);
                    }
                    else if (updated.Kind == BanTargetKind.Character &&
                             Service.FindActiveCharacterBan(updated.TargetDisplay, now) is null &&
                             await context.GetAccountByCharacterNameAsync(updated.TargetDisplay, cancellationToken).ConfigureAwait(false) is { } account &&
                             account.Characters.FirstOrDefault(c => c.Name.Equals(updated.TargetDisplay, StringComparison.OrdinalIgnoreCase)) is { CharacterStatus: CharacterStatus.Blocked } character)
                    {
                        // The status is restored only when the character is currently Blocked
                        // and no other ban of it is still active.
                        await TryMutateOfflineAccountAsync(login, account.LoginName, cancellationToken, async () =>
                        {
                            character.CharacterStatus = CharacterStatus.Normal;
                            await context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
                        }).ConfigureAwait(false);
                    }
                }

                RecordActivity(now, updated, "lift", unbanReason);
                return updated;
            }, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Runs the mutation only if the login is absent from the online snapshot (case-insensitive)
    /// and a reservation succeeds. A ban (<paramref name="disconnect"/>) first disconnects an online
    /// player through its game server and waits for the logout. Otherwise it returns silently, and
    /// the caller cannot tell the mutation was skipped.
    /// </summary>
    private async ValueTask TryMutateOfflineAccountAsync(ILoginServer login, string loginName, CancellationToken cancellationToken, Func<Task> mutation, bool disconnect = false)
    {
        // The snapshot is keyed by login name, and its value is matched against game server ids
        // below. A missing entry leaves a default pair whose Key is null.
        var online = (await login.GetSnapshotAsync().AsTask().WaitAsync(cancellationToken).ConfigureAwait(false))
            .FirstOrDefault(e => string.Equals(e.Key, loginName, StringComparison.OrdinalIgnoreCase));
        if (online.Key is not null)
        {
            // Returns without mutating when no disconnect was requested, no server provider or
            // matching game server exists, or the disconnect call reports failure.
            if (!disconnect || servers?.Servers.OfType<IGameServer>().FirstOrDefault(s => s.Id == online.Value) is not { } server
                || !await server.DisconnectAccountAsync(loginName).ConfigureAwait(false)) return;
            // Polls the snapshot at most 50 times with 100 ms between tries, about 5 seconds in
            // all. If the login is still listed after that, it goes on to reserve anyway.
            for (var wait = 0; wait < 50 && (await login.GetSnapshotAsync().ConfigureAwait(false)).Keys.Contains(loginName, StringComparer.OrdinalIgnoreCase); wait++)
                await Task.Delay(100, cancellationToken).ConfigureAwait(false);
        }

        // A fresh random id per call is the token that has to be passed back to release this
        // reservation.
        var reservationId = RandomNumberGenerator.GetInt32(256, int.MaxValue);
        if (!await login.TryReserveAccountAsync(loginName, reservationId).AsTask().WaitAsync(cancellationToken).ConfigureAwait(false)) return;
        // The release runs even when the mutation throws, and the exception then travels up to the
        // executor.
        try { await mutation().ConfigureAwait(false); }
        finally { await login.ReleaseAccountReservationAsync(loginName, reservationId).ConfigureAwait(false); }
    }

    /// <summary>
    /// Any exception from building or writing the entry is swallowed, so a failed log write never
    /// undoes or fails an issue or lift that has already been saved.
    /// </summary>
    private void RecordActivity(DateTime nowUtc, BanRecord record, string action, string auditReason)
    {
        try
        {
            // The login or character name goes into Account or Character by kind. For other kinds
            // both stay empty, and the target appears only in Details. The expiry uses the
            // round-trip "O" format.
            var entry = new ActivityLogEntry
            {
                TimestampUtc = nowUtc,
                Kind = ActivityKind.Administration,
                Account = record.Kind is BanTargetKind.Account or BanTargetKind.AccountChat ? record.TargetDisplay : string.Empty,
                Character = record.Kind is BanTargetKind.Character or BanTargetKind.CharacterChat ? record.TargetDisplay : string.Empty,
                ItemSummary = $"moderation:{action}:{record.Kind}",
                Details = JsonSerializer.Serialize(new
                {
                    source = "moderation",
                    action,
                    kind = record.Kind.ToString(),
                    target = record.TargetDisplay,
                    expiresAtUtc = record.ExpiresAtUtc?.ToString("O", CultureInfo.InvariantCulture),
                    @reason = auditReason
                })
            };
            // An injected callback takes priority. Without one, the file log is written only when
            // no row backend was injected, so an injected backend with no callback records no
            // activity.
            if (activity is not null)
                activity(entry);
            else if (_injectedRows is null)
                ActivityLogStore.Open(Path.Combine(AppContext.BaseDirectory, "save", "renvolor-state.json")).Append(entry, 30);
        }
        catch { /* activity log must never abort a state change */ }
    }
}
