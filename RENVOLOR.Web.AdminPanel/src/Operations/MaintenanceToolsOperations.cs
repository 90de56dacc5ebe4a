/*
 * Admin-only maintenance tools, each with a dry-run preview and a matching destructive action:
 * purging inactive accounts, removing items that share an id, and clamping character experience to
 * the level's range. Every entry point resolves the configuration owner, opens a new player
 * context, loads all accounts page by page, and then runs the same selection helper as its
 * counterpart. Previews only check the Administrator role through the executor. Actions run their
 * work inside executor.ExecuteAsync with an operation name and a parameter object, and save only
 * when something changed.
 */
using Microsoft.Extensions.Logging;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlugIns.AccountSafety;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.AdminAuth;
using IIdentifiable = RENVOLOR.Persistence.IIdentifiable;

namespace RENVOLOR.Web.AdminPanel.Operations;

public sealed class MaintenanceToolsOperations
{
    private readonly IPersistenceContextProvider persistence;
    private readonly IDataSource<GameConfiguration> configurations;
    private readonly AdminOperationExecutor executor;
    /// <summary>
    /// Supplies the current UTC time for both the inactivity cutoff and the timestamps on deletion
    /// records.
    /// </summary>
    private readonly TimeProvider timeProvider;

    public MaintenanceToolsOperations(
        IPersistenceContextProvider persistence,
        IDataSource<GameConfiguration> configurations,
        AdminOperationExecutor executor,
        TimeProvider timeProvider)
    {
        this.persistence = persistence;
        this.configurations = configurations;
        this.executor = executor;
        this.timeProvider = timeProvider;
    }

    /// <summary>
    /// Lists accounts the purge would select, without changing anything. Balance is the sum of
    /// WCoinC, WCoinP and GoblinPoints, and a missing vault counts as zero items. Rows are sorted
    /// by registration date, then by login name ignoring case.
    /// </summary>
    [NotExposedToAgents("Admin panel dry-run maintenance preview only.")]
    public async ValueTask<IReadOnlyList<MaintenanceAccountCandidate>> PreviewInactiveAccountsAsync(
        int minInactiveDays,
        bool emptyOnly,
        CancellationToken cancellationToken)
    {
        await executor.RequireAsync(AdminRoles.Administrator, cancellationToken).ConfigureAwait(false);
        var owner = await configurations.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
        using var context = persistence.CreateNewPlayerContext(owner);
        var accounts = await LoadAllAccountsAsync(context, cancellationToken).ConfigureAwait(false);
        return FilterInactiveAccounts(accounts, minInactiveDays, emptyOnly)
            .Select(a => new MaintenanceAccountCandidate(
                (a as IIdentifiable)?.Id ?? Guid.Empty,
                a.LoginName,
                a.RegistrationDate,
                a.Characters.Count,
                a.Vault?.Items.Count ?? 0,
                a.WCoinC + a.WCoinP + a.GoblinPoints))
            .OrderBy(c => c.RegistrationDateUtc)
            .ThenBy(c => c.LoginName, StringComparer.OrdinalIgnoreCase)
            .ToList();
    }

    /// <summary>
    /// Purging does not delete accounts. It bans each match and writes an AccountDeletionStore
    /// record that keeps the previous state, with PurgeAfterUtc set to now plus the retention days
    /// (for example, 30 retention days gives now + 30 days). It returns the number of accounts
    /// newly banned.
    /// </summary>
    [NotExposedToAgents("Destructive maintenance cleanup requires interactive dry-run confirmation in admin panel.")]
    public ValueTask<int> PurgeInactiveAccountsAsync(
        int minInactiveDays,
        bool emptyOnly,
        CancellationToken cancellationToken)
        => executor.ExecuteAsync(
            AdminRoles.Administrator,
            "maintenance_purge_inactive_accounts",
            new { minInactiveDays, emptyOnly },
            async _ =>
            {
                var owner = await configurations.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
                using var context = persistence.CreateNewPlayerContext(owner);
                var accounts = await LoadAllAccountsAsync(context, cancellationToken).ConfigureAwait(false);
                var matches = FilterInactiveAccounts(accounts, minInactiveDays, emptyOnly).ToList();
                var now = timeProvider.GetUtcNow().UtcDateTime;
                var retentionDays = AccountDeletionStore.GetRetentionDays();
                var pending = new List<AccountDeletionStore.DeletedAccountRecord>();
                foreach (var account in matches)
                {
                    // Checks the store once more right before banning; an account already recorded
                    // is left as it is and is not counted.
                    if (AccountDeletionStore.FindByLogin(account.LoginName) is not null)
                        continue;
                    // The state is read before it is overwritten so the record can keep it.
                    var previousState = account.State;
                    account.State = AccountState.Banned;
                    pending.Add(new AccountDeletionStore.DeletedAccountRecord
                    {
                        LoginName = account.LoginName,
                        DeletedAtUtc = now,
                        PurgeAfterUtc = now.AddDays(retentionDays),
                        DeletedBy = "maintenance",
                        Reason = $"Inactive account cleanup (>{minInactiveDays} days)",
                        PreviousState = previousState,
                    });
                }
                // Database changes are saved before any record is upserted, so if SaveChangesAsync
                // throws, no store record is written. With no matches, nothing is saved or
                // recorded.
                if (pending.Count > 0)
                {
                    await context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
                    foreach (var r in pending)
                        AccountDeletionStore.Upsert(r);
                }
                return pending.Count;
            },
            cancellationToken);

    /// <summary>
    /// Returns every location of each item id that appears more than once, including the copy that
    /// removal would keep. Sorted by item id, then by login ignoring case.
    /// </summary>
    [NotExposedToAgents("Admin panel dry-run maintenance preview only.")]
    public async ValueTask<IReadOnlyList<MaintenanceDuplicateItemOccurrence>> PreviewDuplicateItemIdsAsync(
        CancellationToken cancellationToken)
    {
        await executor.RequireAsync(AdminRoles.Administrator, cancellationToken).ConfigureAwait(false);
        var owner = await configurations.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
        using var context = persistence.CreateNewPlayerContext(owner);
        var accounts = await LoadAllAccountsAsync(context, cancellationToken).ConfigureAwait(false);
        return CollectAllItemLocations(accounts)
            .GroupBy(e => e.ItemId)
            .Where(g => g.Count() > 1)
            .SelectMany(g => g)
            .Select(e => new MaintenanceDuplicateItemOccurrence(
                e.ItemId,
                e.AccountLogin,
                e.LocationLabel,
                AccountSafetyPlugIn.Describe(e.Item),
                e.Item.ItemSlot))
            .OrderBy(d => d.ItemId)
            .ThenBy(d => d.AccountLogin, StringComparer.OrdinalIgnoreCase)
            .ToList();
    }

    /// <summary>
    /// Keeps the first occurrence of each duplicated id in collection order and deletes the rest.
    /// Accounts come in login-name order and a vault comes before characters. So if an id sits in
    /// the vault of "alpha" and in an inventory of "beta", alpha's vault copy stays and beta's copy
    /// is removed.
    /// </summary>
    [NotExposedToAgents("Destructive duplicate item removal requires interactive dry-run confirmation in admin panel.")]
    public ValueTask<int> RemoveDuplicateItemsAsync(CancellationToken cancellationToken)
        => executor.ExecuteAsync(
            AdminRoles.Administrator,
            "maintenance_remove_duplicate_items",
            new { policy = "remove_extra_copies" },
            async _ =>
            {
                var owner = await configurations.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
                using var context = persistence.CreateNewPlayerContext(owner);
                var accounts = await LoadAllAccountsAsync(context, cancellationToken).ConfigureAwait(false);
                var all = CollectAllItemLocations(accounts);
                var removed = 0;
                foreach (var group in all.GroupBy(e => e.ItemId).Where(g => g.Count() > 1))
                {
                    foreach (var extra in group.Skip(1))
                    {
                        // The item is taken out of its storage's collection and also deleted as an
                        // entity, so it neither stays attached nor lingers as a row.
                        extra.Storage.Items.Remove(extra.Item);
                        await context.DeleteAsync<Item>(extra.Item).ConfigureAwait(false);
                        removed++;
                    }
                }
                if (removed > 0)
                    await context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
                return removed;
            },
            cancellationToken);

    /// <summary>
    /// The experience table is built from the configured formula and maximum level, the same way
    /// the fix does it, so both see the same issues. Sorted by account login, then character name.
    /// </summary>
    [NotExposedToAgents("Admin panel dry-run maintenance preview only.")]
    public async ValueTask<IReadOnlyList<MaintenanceExperienceIssue>> PreviewExperienceIssuesAsync(
        CancellationToken cancellationToken)
    {
        await executor.RequireAsync(AdminRoles.Administrator, cancellationToken).ConfigureAwait(false);
        var config = await configurations.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
        using var context = persistence.CreateNewPlayerContext(config);
        var accounts = await LoadAllAccountsAsync(context, cancellationToken).ConfigureAwait(false);
        var expTable = GameContext.BuildExperienceTable(config.ExperienceFormula, config.MaximumLevel);
        return InspectExperienceIssues(accounts, expTable, config.MaximumLevel)
            .Select(x => x.Issue)
            .OrderBy(x => x.AccountLogin, StringComparer.OrdinalIgnoreCase)
            .ThenBy(x => x.CharacterName, StringComparer.OrdinalIgnoreCase)
            .ToList();
    }

    /// <summary>
    /// Sets each flagged character's experience to the floor or cap the inspector reported, then
    /// saves once. ToList runs the lazy inspector to the end before anything is saved and gives the
    /// count returned.
    /// </summary>
    [NotExposedToAgents("Character experience repair requires interactive dry-run confirmation in admin panel.")]
    public ValueTask<int> FixExperienceIssuesAsync(CancellationToken cancellationToken)
        => executor.ExecuteAsync(
            AdminRoles.Administrator,
            "maintenance_fix_experience",
            new { policy = "clamp_character_experience" },
            async _ =>
            {
                var config = await configurations.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
                using var context = persistence.CreateNewPlayerContext(config);
                var accounts = await LoadAllAccountsAsync(context, cancellationToken).ConfigureAwait(false);
                var expTable = GameContext.BuildExperienceTable(config.ExperienceFormula, config.MaximumLevel);
                var matches = InspectExperienceIssues(accounts, expTable, config.MaximumLevel).ToList();
                foreach (var x in matches)
                    x.Character.Experience = x.Issue.FixedExperience;
                if (matches.Count > 0)
                    await context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
                return matches.Count;
            },
            cancellationToken);

    /// <summary>
    /// Reads accounts in pages of 500 ordered by login name and keeps all of them in memory. For
    /// example, 1200 accounts give pages of 500, 500 and 200, and the short page ends the loop.
    /// Exactly 1000 accounts need a third call that comes back empty.
    /// </summary>
    private static async ValueTask<List<Account>> LoadAllAccountsAsync(
        IPlayerContext context,
        CancellationToken cancellationToken)
    {
        var result = new List<Account>();
        var skip = 0;
        while (true)
        {
            var page = (await context.GetAccountsOrderedByLoginNameAsync(skip, 500, cancellationToken).ConfigureAwait(false)).ToList();
            if (page.Count == 0)
                break;
            result.AddRange(page);
            if (page.Count < 500)
                break;
            // Skip grows by the rows received, so each call continues where the last page ended.
            skip += page.Count;
        }
        return result;
    }

    /// <summary>
    /// Flattens every vault and inventory item of non-bot, non-template accounts into tuples. Each
    /// tuple keeps the owning storage so removal can detach the item. Vault items are labelled
    /// "Vault" and inventory items "Character:" plus the name. Items that aren't IIdentifiable, or
    /// whose id is Guid.Empty, are left out and so are never treated as duplicates.
    /// </summary>
    private static List<(Guid ItemId, string AccountLogin, string LocationLabel, ItemStorage Storage, Item Item)> CollectAllItemLocations(
        IReadOnlyList<Account> accounts)
    {
        var list = new List<(Guid, string, string, ItemStorage, Item)>();
        foreach (var account in accounts)
        {
            if (account.IsBot || account.IsTemplate)
                continue;
            var vault = account.Vault;
            if (vault is not null)
            {
                foreach (var item in vault.Items)
                {
                    if (item is IIdentifiable { Id: var id } && id != Guid.Empty)
                        list.Add((id, account.LoginName, "Vault", vault, item));
                }
            }
            foreach (var character in account.Characters)
            {
                var inventory = character.Inventory;
                if (inventory is null)
                    continue;
                foreach (var item in inventory.Items)
                {
                    if (item is IIdentifiable { Id: var id } && id != Guid.Empty)
                        list.Add((id, account.LoginName, $"Character:{character.Name}", inventory, item));
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Lazily yields each character whose experience falls outside its level's range, together with
    /// the character so the fix can write to it. The valid range is expTable[level] up to
    /// expTable[level + 1] - 1. For example, with 1000 at level 5 and 1500 at level 6, a level-5
    /// character must have 1000..1499: 900 is below the floor (fixed to 1000) and 1600 exceeds the
    /// cap (fixed to 1499).
    /// </summary>
    private static IEnumerable<(Character Character, MaintenanceExperienceIssue Issue)> InspectExperienceIssues(
        IReadOnlyList<Account> accounts,
        long[] expTable,
        short maximumLevel)
    {
        foreach (var account in accounts)
        {
            if (account.IsBot || account.IsTemplate)
                continue;
            foreach (var character in account.Characters)
            {
                // The level comes from the Level attribute, 1 if it is missing, truncated to int
                // (5.7 gives 5) and clamped to 1..max(1, maximumLevel).
                var level = Math.Clamp(
                    (int)(character.Attributes.FirstOrDefault(a => a.Definition?.Id == Stats.Level.Id)?.Value ?? 1f),
                    1,
                    Math.Max(1, (int)maximumLevel));
                // A level beyond the table gets a floor of 0.
                var minExp = level < expTable.Length ? expTable[level] : 0L;
                // At the maximum level, or when the table has no next entry, the cap equals the
                // floor, so any experience above the floor is flagged. Math.Max stops the cap from
                // dropping below the floor.
                var maxExp = level < maximumLevel && level + 1 < expTable.Length
                    ? Math.Max(minExp, expTable[level + 1] - 1L)
                    : minExp;
                if (character.Experience < minExp)
                {
                    yield return (character, new MaintenanceExperienceIssue(
                        (character as IIdentifiable)?.Id ?? Guid.Empty,
                        account.LoginName,
                        character.Name,
                        level,
                        character.Experience,
                        minExp,
                        "Below level floor"));
                }
                else if (character.Experience > maxExp)
                {
                    yield return (character, new MaintenanceExperienceIssue(
                        (character as IIdentifiable)?.Id ?? Guid.Empty,
                        account.LoginName,
                        character.Name,
                        level,
                        character.Experience,
                        maxExp,
                        "Exceeds level cap"));
                }
            }
        }
    }

    /// <summary>
    /// Picks accounts whose last activity is at or before now minus the given days. Bots,
    /// templates, game-master states and accounts already in the deletion store are excluded. The
    /// result is a lazy Where, so the store lookup runs when the caller enumerates it.
    /// </summary>
    private IEnumerable<Account> FilterInactiveAccounts(
        IReadOnlyList<Account> accounts,
        int minInactiveDays,
        bool emptyOnly)
    {
        // Zero or negative input becomes 1 day, and values above 36500 become 36500.
        var days = Math.Clamp(minInactiveDays, 1, 36500);
        var cutoff = timeProvider.GetUtcNow().UtcDateTime.AddDays(-days);
        var lastLogins = AccountDeletionStore.LoadLastLogins();
        return accounts.Where(a =>
        {
            if (a.IsBot || a.IsTemplate || a.State == AccountState.GameMaster || a.State == AccountState.GameMasterInvisible)
                return false;
            if (AccountDeletionStore.FindByLogin(a.LoginName) is not null)
                return false;
            // The last login from the store is used when there is one; otherwise the registration
            // date counts as activity. With 90 days, a login 100 days ago qualifies and one 80
            // days ago does not.
            var lastActivity = lastLogins.TryGetValue(a.LoginName, out var loginTime) ? loginTime : a.RegistrationDate;
            if (lastActivity > cutoff)
                return false;
            // && binds tighter than ||, so with emptyOnly an account qualifies only if it has no
            // characters and no vault items.
            return !emptyOnly || a.Characters.Count == 0 && (a.Vault?.Items.Count ?? 0) == 0;
        });
    }
}
