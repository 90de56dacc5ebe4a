/*
 * Lets an administrator page through accounts with an active VIP membership, lets a viewer check
 * one account's VIP status, and lets an administrator grant or remove a membership in two steps.
 * The change runs first with apply false to get a confirmation preview, then again with apply true
 * and the confirmation token to execute it. All three operations share the VIP state store, read
 * the saved plug-in settings with JSON reference markers stripped, and evaluate memberships
 * through VipWallet. When applying, the change holds the confirmation gate and a login reservation
 * on the account, and writes an activity log entry before and after the plug-in acts.
 */
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.ActivityLog;
using RENVOLOR.GameLogic.PlugIns.Vip;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.AdminAuth;
using RENVOLOR.PlugIns;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>
/// Inspects and operator-grants the subscriptions of the <see cref="VipPlugIn"/>. The change operation carries its
/// own write-ahead identity and reports the plug-in's full outcome.
/// </summary>
public sealed class VipAdminOperations(
    IPersistenceContextProvider persistence,
    IDataSource<RENVOLOR.DataModel.Configuration.GameConfiguration> configurations,
    ILoginServer login,
    AdminOperationExecutor executor,
    AdminChangeConfirmation confirmations,
    AdminWriteSettings settings,
    ILogger<VipAdminOperations> logger,
    TimeProvider clock,
    VipStateStore? state = null,
    Action<ActivityLogEntry>? activity = null)
{
    /// <summary>
    /// Null unless a store was injected; the State property opens the host store on first use and
    /// keeps it.
    /// </summary>
    private VipStateStore? _state = state;

    // Resolved on use, not in the constructor.
    private VipStateStore State => _state ??= VipStateStore.OpenHost();

    /// <summary>Configuration and one bounded page of accounts currently holding an active membership.</summary>
    [AdminOperation(AdminRole.Administrator)]
    public async ValueTask<VipAdminSnapshot> ReadAsync(string? loginFilter, CancellationToken cancellationToken, int offset = 0)
    {
        // Authorization runs before any input is checked, so an unauthorized caller learns nothing
        // about the offset rules.
        await executor.RequireAsync(AdminRoles.Administrator, cancellationToken).ConfigureAwait(false);
        if (offset < 0 || offset > int.MaxValue - 50)
        {
            throw new AdminOperationException("The VIP page offset is invalid.", AdminOperationErrorKind.InvalidInput);
        }

        var saved = await ReadSettingsAsync<VipConfiguration>(typeof(VipPlugIn), cancellationToken).ConfigureAwait(false);
        // With no saved VIP settings, default configuration values are used instead of failing.
        var configuration = saved.Configuration ?? new VipConfiguration();
        var game = await configurations.GetOwnerAsync(default, cancellationToken).ConfigureAwait(false);
        using IPlayerContext context = persistence.CreateNewPlayerContext(game);
        var now = clock.GetUtcNow().UtcDateTime;
        IReadOnlyList<Guid> known = State.KnownAccountIds(now);
        var subjects = new List<Account>();
        var hasMore = false;
        if (string.IsNullOrWhiteSpace(loginFilter))
        {
            // Ids whose account no longer loads are skipped, so a page can hold fewer than 50
            // accounts while hasMore is still true.
            foreach (Guid accountId in known.Skip(offset).Take(50))
            {
                var account = await context.GetByIdAsync<Account>(accountId, cancellationToken).ConfigureAwait(false);
                if (account != null)
                {
                    subjects.Add(account);
                }
            }

            // With 120 known ids, offset 50 gives 120 > 100, so hasMore is true; offset 100 gives
            // 120 > 150, which is false.
            hasMore = known.Count > offset + 50;
        }
        else
        {
            // Asking for 51 rows shows whether another page exists without counting all matches.
            var matches = (await context.SearchAccountsAsync(loginFilter.Trim(), offset, 51, cancellationToken)
                .ConfigureAwait(false)).ToList();
            hasMore = matches.Count > 50;
            subjects.AddRange(matches.Take(50));
        }
        var rows = new List<VipAdminAccount>();
        var wallet = new VipWallet(configuration, State, game, logger);
        foreach (var account in subjects)
        {
            // Only accounts with an active receipt become rows, so filtered search hits without a
            // membership are left out of the result.
            var receipt = await wallet.ReadActiveAsync(context, account, now, cancellationToken).ConfigureAwait(false);
            if (receipt != null)
            {
                rows.Add(new VipAdminAccount(account.LoginName, receipt.Intent.Plan.LevelId,
                    receipt.Intent.NameEn, receipt.Intent.NameVi, receipt.Intent.Membership.UntilUtc));
            }
        }
        return new VipAdminSnapshot(configuration, saved.IsActive, rows, hasMore);
    }

    /// <summary>
    /// Whether one account holds an active VIP membership and at which level: the account page's status line.
    /// </summary>
    [AdminOperation(AdminRole.Viewer), NotExposedToAgents(
        "Account page status line only; agents read subscriptions through the VIP read tool.")]
    public async ValueTask<VipAdminAccount?> ReadAccountStatusAsync(string loginName, CancellationToken cancellationToken)
    {
        await executor.RequireAsync(AdminRoles.Viewer, cancellationToken).ConfigureAwait(false);
        // A blank login means there is no status line to show, not an input error.
        if (string.IsNullOrWhiteSpace(loginName))
        {
            return null;
        }

        var saved = await ReadSettingsAsync<VipConfiguration>(typeof(VipPlugIn), cancellationToken).ConfigureAwait(false);
        var configuration = saved.Configuration ?? new VipConfiguration();
        var game = await configurations.GetOwnerAsync(default, cancellationToken).ConfigureAwait(false);
        using IPlayerContext context = persistence.CreateNewPlayerContext(game);
        var account = await context.GetAccountByLoginNameAsync(loginName.Trim(), cancellationToken).ConfigureAwait(false);
        if (account == null)
        {
            return null;
        }

        var receipt = await new VipWallet(configuration, State, game, logger)
            .ReadActiveAsync(context, account, clock.GetUtcNow().UtcDateTime, cancellationToken)
            .ConfigureAwait(false);
        // Null covers both an unknown account and an account without an active membership.
        return receipt == null ? null : new VipAdminAccount(
            account.LoginName, receipt.Intent.Plan.LevelId, receipt.Intent.NameEn, receipt.Intent.NameVi,
            receipt.Intent.Membership.UntilUtc);
    }

    /// <summary>
    /// Grants or removes one operator subscription. <paramref name="operationId"/> is the write-ahead identity:
    /// retries replay the same attributed terminal outcome instead of applying the change again.
    /// </summary>
    [AdminOperation(AdminRole.Administrator, ReadOnly = false), NotExposedToAgents(
        "VIP grants and removals require the interactive host approval page; the agent tool exposes only subscription reads.")]
    public async ValueTask<JsonObject> ChangeAsync(string loginName, Guid operationId, int levelId, int days,
        bool remove, string reason, bool apply, string? confirmationToken, CancellationToken cancellationToken)
    {
        var actor = await AdminChangeExecution.RequireAsync(
            executor, settings, AdminRoles.Administrator, cancellationToken).ConfigureAwait(false);
        // Throws for a login outside 1 to 10 characters before any attribution or identity is
        // built.
        var subjectLogin = NormalizeLogin(loginName);
        var attribution = new VipAdministrativeGrant(actor.Id, reason.Trim());
        // && binds tighter than ||, so level and days are checked only for grants; a grant needs
        // days from 1 to 3650.
        if (!attribution.IsValid || operationId == Guid.Empty
            || !remove && (levelId <= 0 || days is <= 0 or > 3650))
        {
            throw new AdminOperationException("A configured VIP level, valid duration and bounded operational reason are required.",
                AdminOperationErrorKind.InvalidInput);
        }

        // The level and duration are part of the identity, so editing either earns its own preview instead of
        // replaying the terminal outcome just shown.
        var executionIdentity = new
        {
            Subject = subjectLogin,
            OperationId = operationId,
            LevelId = remove ? 0 : levelId,
            Days = remove ? 0 : days,
            Remove = remove,
            Reason = attribution.Reason
        };
        // The same operation name is used for preview, confirmation and execution, so a grant
        // preview cannot confirm a removal.
        var operation = remove ? "vip_remove" : "vip_grant";
        using var administrationCancellation = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        // One 30-second limit covers the gate wait, the reservation, the reads and the executor
        // call together.
        administrationCancellation.CancelAfter(TimeSpan.FromSeconds(30));
        var administrationToken = administrationCancellation.Token;
        // A random value of at least 256 identifies this call's reservation; the same value is
        // passed to reserve and to release.
        var previousGrant = RandomNumberGenerator.GetInt32(256, int.MaxValue);
        var previousOwner = false;
        string? previousAccount = null;
        // The gate is declared before the try, so it stays held until the finally block has
        // released the reservation.
        using var _ = await confirmations.Gate.LockAsync(administrationToken).ConfigureAwait(false);
        try
        {
            IDataSource<RENVOLOR.DataModel.Configuration.GameConfiguration> configurationSource = configurations;
            RENVOLOR.DataModel.Configuration.GameConfiguration game = await configurationSource
                .GetOwnerAsync(default, administrationToken).ConfigureAwait(false);
            using IPlayerContext preview = persistence.CreateNewPlayerContext(game);
            // This lookup resolves the stored login name, and the reservation is taken on that
            // name.
            var account = await preview.GetAccountByLoginNameAsync(subjectLogin, administrationToken).ConfigureAwait(false)
                ?? throw new AdminOperationException("Account not found.", AdminOperationErrorKind.InvalidInput);
            // The authenticated intent is now validated: take its bounded account reservation before the plug-in-state
            // reads and receipt preview, so later logins cannot bind the name while either can yield.
            if (apply)
            {
                // Set before the reserve call, so the finally block also attempts a release if the
                // wait is cancelled or throws.
                previousOwner = true;
                previousAccount = account.LoginName;
                if (!await login.TryReserveAccountAsync(previousAccount, previousGrant)
                    .AsTask()
                    .WaitAsync(administrationToken)
                    .ConfigureAwait(false))
                {
                    // When the account cannot be reserved, the call returns before the
                    // confirmation is consumed, so the same token can be used again.
                    return new JsonObject { ["status"] = "Online" };
                }
            }
            var configuration = (await ReadSettingsAsync<VipConfiguration>(typeof(VipPlugIn), administrationToken)
                .ConfigureAwait(false)).Configuration ?? new VipConfiguration();
            using IPlayerContext context = persistence.CreateNewPlayerContext(game);
            // A fresh context re-reads the account after the reservation; the id comparison
            // detects a name that now belongs to a different account.
            var reserved = await context.GetAccountByLoginNameAsync(account.LoginName, administrationToken)
                .ConfigureAwait(false)
                ?? throw new AdminOperationException("Account not found.", AdminOperationErrorKind.InvalidInput);
            if (reserved.GetId() != account.GetId())
            {
                throw new AdminOperationException("The target account changed; request a new preview.", AdminOperationErrorKind.Conflict);
            }
            var receipt = await new VipWallet(configuration, State, game, logger)
                .ReadActiveAsync(context, reserved, clock.GetUtcNow().UtcDateTime, administrationToken).ConfigureAwait(false);
            // This object goes to both Preview and Consume. The grant ids are sorted so the same
            // receipt always gives the same string. The level is null when no configured level has
            // that id, and SingleOrDefault throws if two levels share it.
            var subject = new JsonObject
            {
                ["loginName"] = reserved.LoginName,
                ["remove"] = remove,
                ["currentExpiryUtc"] = receipt?.Intent.Membership.UntilUtc.ToString("O"),
                ["grantIds"] = receipt == null ? string.Empty : string.Join(',', receipt.GrantIds.Order()),
                ["level"] = remove ? null : JsonSerializer.SerializeToNode(configuration.Levels.SingleOrDefault(value => value.Id == levelId))
            };
            if (!apply)
            {
                // Nothing was reserved on this path because apply is false, so the finally block
                // has nothing to release.
                return confirmations.Preview(actor, operation, executionIdentity, subject);
            }
            // Only after everything above has succeeded: a failure there never burns the actor's valid confirmation.
            confirmations.Consume(actor, operation, executionIdentity, subject, confirmationToken);

            // The final delegate counts a result as success only when its status is "Applied".
            return await executor.ExecuteAsync(AdminRoles.Administrator, operation, executionIdentity, async verified =>
            {
                // The actor verified at execution must match the actor who took the confirmation,
                // by both id and frontend.
                if (verified.Id != actor.Id || verified.Frontend != actor.Frontend)
                {
                    throw new AdminOperationException(
                        "The authenticated host changed; request a new preview.",
                        AdminOperationErrorKind.Forbidden);
                }
                // "Requested" is logged before the plug-in acts, so an interrupted change still
                // leaves a trace under the same operation id.
                await RecordActivityAsync(reserved.LoginName, verified, operationId, remove, "Requested",
                    attribution.Reason, administrationToken).ConfigureAwait(false);
                try
                {
                    var administration = new VipAdministration(configuration, State, game, logger);
                    var now = clock.GetUtcNow().UtcDateTime;
                    // Both paths receive the operation id and a save callback on the same context
                    // that loaded the reserved account.
                    var result = remove
                        ? await administration.RemoveAsync(context, reserved, operationId, attribution, now,
                                () => context.SaveChangesAsync(administrationToken)).ConfigureAwait(false)
                        : await administration.GrantAsync(context, reserved, operationId, levelId, days, attribution, now,
                                () => context.SaveChangesAsync(administrationToken)).ConfigureAwait(false);
                    // The plug-in's own status is logged after it returns, including "Pending".
                    await RecordActivityAsync(reserved.LoginName, verified, operationId, remove, result.Status,
                        attribution.Reason, administrationToken).ConfigureAwait(false);
                    if (result.Status == "Pending")
                    {
                        // A pending outcome is neither an applied change nor a definite rejection, so it must not be
                        // reported through either.
                        throw new AdminOperationException(
                            "The VIP change needs reconciliation; retry the same operation.", AdminOperationErrorKind.Uncertain);
                    }
                    // Any status other than Pending is returned to the caller, with the rule as
                    // text when one is set.
                    return new JsonObject { ["status"] = result.Status, ["rule"] = result.Rule?.ToString() };
                }
                catch (AdminOperationException failure) when (failure.Kind == AdminOperationErrorKind.Uncertain)
                {
                    // Rethrown as is, so an uncertain outcome is not wrapped a second time by the
                    // general handler below.
                    throw;
                }
                catch (Exception failure)
                {
                    // An uncertain database or activity outcome must not be replayed as rejected without reconciliation.
                    throw new AdminOperationException("The VIP change or its activity outcome could not be confirmed; retry the same operation.",
                        AdminOperationErrorKind.Uncertain, failure);
                }
            }, administrationToken, result => result["status"]?.GetValue<string>() == "Applied").ConfigureAwait(false);
        }
        finally
        {
            // True only on the apply path once the reservation was attempted.
            if (previousOwner && previousAccount != null)
            {
                try
                {
                    // Errors here are caught and logged so they do not replace the operation's own
                    // result or exception.
                    await login.ReleaseAccountReservationAsync(previousAccount, previousGrant).ConfigureAwait(false);
                }
                catch (Exception release)
                {
                    logger.LogError(release, "The VIP administration reservation needs its normal timeout recovery.");
                }
            }
        }
    }

    private static string NormalizeLogin(string value)
    {
        var normalized = value.Trim();
        // For example, "  alice " becomes "alice", while an 11-character name or one containing a
        // tab is rejected.
        if (normalized.Length is < 1 or > 10 || normalized.Any(char.IsControl))
        {
            throw new AdminOperationException(
                "Use an exact account login of at most ten characters.", AdminOperationErrorKind.InvalidInput);
        }
        return normalized;
    }

    private async ValueTask<(bool IsActive, T? Configuration)> ReadSettingsAsync<T>(Type plugInType,
        CancellationToken cancellationToken)
        where T : class
    {
        using IContext context = persistence.CreateNewTypedContext(typeof(PlugInConfiguration), false);
        // Matches the plug-in by the GUID of its type; SingleOrDefault throws if two saved entries
        // share that id.
        var saved = (await context.GetAsync<PlugInConfiguration>(cancellationToken).ConfigureAwait(false))
            .SingleOrDefault(value => value.TypeId == plugInType.GUID);
        // A missing entry is reported as inactive, with a null configuration.
        return (saved?.IsActive ?? false, ReadWithoutReferences<T>(saved));
    }

    private static T? ReadWithoutReferences<T>(PlugInConfiguration? saved)
        where T : class
    {
        // Nothing is saved, or the custom text is blank, so the caller falls back to defaults.
        if (saved == null || string.IsNullOrWhiteSpace(saved.CustomConfiguration))
        {
            return null;
        }
        // A temporary configuration holds the stripped JSON so the existing GetConfiguration
        // deserializer can be used.
        return new PlugInConfiguration
        {
            CustomConfiguration = StripReferences(
                System.Text.Json.Nodes.JsonNode.Parse(saved.CustomConfiguration))?.ToJsonString()
        }.GetConfiguration<T>();
    }

    /// <summary>
    /// Rewrites reference-preserving JSON into plain JSON. For example,
    /// {"$id":"1","Levels":{"$id":"2","$values":[{"Id":1}]}} becomes {"Levels":[{"Id":1}]}. An
    /// object that holds only "$ref" becomes {}.
    /// </summary>
    private static System.Text.Json.Nodes.JsonNode? StripReferences(System.Text.Json.Nodes.JsonNode? node)
    {
        if (node is System.Text.Json.Nodes.JsonObject value)
        {
            if (value["$values"] is System.Text.Json.Nodes.JsonArray values)
            {
                // Nodes are cloned because a System.Text.Json node that already has a parent
                // cannot be added to another container.
                return StripReferences(values.DeepClone());
            }
            var result = new System.Text.Json.Nodes.JsonObject();
            foreach (var (key, child) in value)
            {
                if (key is not ("$id" or "$ref"))
                {
                    result[key] = StripReferences(child?.DeepClone());
                }
            }
            return result;
        }
        if (node is System.Text.Json.Nodes.JsonArray array)
        {
            var result = new System.Text.Json.Nodes.JsonArray();
            foreach (var item in array)
            {
                result.Add(StripReferences(item?.DeepClone()));
            }
            return result;
        }
        return node;
    }

    private async ValueTask RecordActivityAsync(string account, AdminActor actor, Guid operationId, bool remove,
        string status, string reason, CancellationToken cancellationToken)
    {
        // The activity log plug-in's settings supply only the retention period used below.
        var saved = await ReadSettingsAsync<ActivityLogConfiguration>(typeof(ActivityLogPlugIn), cancellationToken)
            .ConfigureAwait(false);
        var entry = new ActivityLogEntry
        {
            TimestampUtc = clock.GetUtcNow().UtcDateTime,
            Kind = ActivityKind.Administration,
            Account = account,
            PartnerAccount = actor.Name,
            Details = JsonSerializer.Serialize(new
            {
                Action = remove ? "vip_remove" : "vip_grant",
                OperationId = operationId,
                ActorId = actor.Id,
                ActorName = actor.Name,
                Status = status,
                Reason = reason
            })
        };
        // An injected sink takes the entry instead of the state file, and no retention value is
        // applied.
        if (activity != null)
        {
            activity(entry);
            return;
        }
        // Without saved activity log settings, entries are kept for 30 days.
        ActivityLogStore.Open(Path.Combine(AppContext.BaseDirectory, "save", "renvolor-state.json"))
            .Append(entry, saved.Configuration?.RetentionDays ?? 30);
    }
}
