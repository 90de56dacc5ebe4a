/*
 * Serves an admin event-rewards editor over the game configuration owned under Guid.Empty. The two
 * load methods read that configuration from the shared data source and flatten it into tuples and
 * MiniGameRewardEntryDto rows for pickers and grids. The save method replaces one mini-game
 * definition's rewards through a fresh configuration context. It then copies the saved rewards
 * into the shared configuration's matching definition, so later loads from that source return
 * them. Every method awaits the executor's Administrator role requirement before reading or
 * writing anything.
 */
using System.ComponentModel;
using System.Linq;

namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>
/// Admin Panel operations used by the event rewards editor.
/// Exposes generic MiniGameReward rows (Rank/RewardType/RewardAmount/...).
/// </summary>
public sealed class EventRewardsOperations
{
    /// <summary>
    /// persistence opens the write context used only by saves, configurations supplies the shared
    /// configuration read by all methods, and executor applies the role requirement.
    /// </summary>
    private readonly RENVOLOR.Persistence.IPersistenceContextProvider persistence;
    private readonly RENVOLOR.Persistence.IDataSource<RENVOLOR.DataModel.Configuration.GameConfiguration> configurations;
    private readonly AdminOperationExecutor executor;

    public EventRewardsOperations(
        RENVOLOR.Persistence.IPersistenceContextProvider persistence,
        RENVOLOR.Persistence.IDataSource<RENVOLOR.DataModel.Configuration.GameConfiguration> configurations,
        AdminOperationExecutor executor)
    {
        this.persistence = persistence;
        this.configurations = configurations;
        this.executor = executor;
    }

    /// <summary>
    /// (recipeNumber, displayName) pairs for the Chaos Machine rate picker.
    /// The targetable set is the union of ItemCraftings over all monsters.
    /// </summary>
    [NotExposedToAgents("Admin panel Chaos Machine rate picker only.")]
    public async System.Threading.Tasks.ValueTask<System.Collections.Generic.IReadOnlyList<(byte Number, string Name)>> LoadChaosRecipesAsync(
        System.Threading.CancellationToken cancellationToken)
    {
        // Awaited before the configuration is fetched, so nothing is read until the role
        // requirement call has completed.
        await this.executor.RequireAsync(
            RENVOLOR.Persistence.AdminAuth.AdminRoles.Administrator,
            cancellationToken).ConfigureAwait(false);

        RENVOLOR.DataModel.Configuration.GameConfiguration configuration =
            await this.configurations.GetOwnerAsync(System.Guid.Empty, cancellationToken).ConfigureAwait(false);

        // Recipes sharing a Number across monsters collapse into one entry named after the first
        // recipe in the group. For example, recipe 3 crafted by two monsters yields a single (3,
        // name) pair, or "Recipe #3" if that name has no neutral-language value.
        return configuration.Monsters
            .SelectMany(m => m.ItemCraftings)
            .GroupBy(c => c.Number)
            .Select(g => (Number: g.Key, Name: g.First().Name.ValueInNeutralLanguage ?? $"Recipe #{g.Key}"))
            .OrderBy(r => r.Number)
            .ToList();
    }

    /// <summary>
    /// Loads mini-game event definitions joined with their reward rows plus the
    /// DropItemGroup catalogue used to pick item rewards.
    /// </summary>
    [NotExposedToAgents("Admin panel event rewards editor UI only.")]
    public async System.Threading.Tasks.ValueTask<(
        System.Collections.Generic.IReadOnlyList<(System.Guid Id, RENVOLOR.DataModel.Configuration.MiniGameType Type, byte GameLevel, string Name)> Events,
        System.Collections.Generic.IReadOnlyList<MiniGameRewardEntryDto> Rewards,
        System.Collections.Generic.IReadOnlyList<(System.Guid Id, string Name)> ItemGroups)> LoadRewardsAsync(
        System.Threading.CancellationToken cancellationToken)
    {
        await this.executor.RequireAsync(
            RENVOLOR.Persistence.AdminAuth.AdminRoles.Administrator,
            cancellationToken).ConfigureAwait(false);

        var configuration = await this.configurations
            .GetOwnerAsync(System.Guid.Empty, cancellationToken)
            .ConfigureAwait(false);

        // Definitions not implementing IIdentifiable get Guid.Empty as Id. The Type-then-GameLevel
        // order and the name fallback match the rewards loop below, so reward rows line up with
        // the event list.
        var events = configuration.MiniGameDefinitions
            .OrderBy(d => d.Type)
            .ThenBy(d => d.GameLevel)
            .Select(d => (
                Id: (d as RENVOLOR.Persistence.IIdentifiable)?.Id ?? System.Guid.Empty,
                d.Type,
                d.GameLevel,
                Name: d.Name.ValueInNeutralLanguage ?? $"{d.Type} #{d.GameLevel}"))
            .ToList();

        var rewards = new System.Collections.Generic.List<MiniGameRewardEntryDto>();
        // Each reward becomes one flattened row that carries its definition's id and name;
        // definitions without rewards contribute no rows.
        foreach (var definition in configuration.MiniGameDefinitions.OrderBy(d => d.Type).ThenBy(d => d.GameLevel))
        {
            var defId = (definition as RENVOLOR.Persistence.IIdentifiable)?.Id ?? System.Guid.Empty;
            var eventName = definition.Name.ValueInNeutralLanguage ?? $"{definition.Type} #{definition.GameLevel}";

            foreach (var reward in definition.Rewards)
            {
                // ItemRewardGroupId stays null when the reward has no item group, and the
                // description is then an empty string.
                rewards.Add(new MiniGameRewardEntryDto
                {
                    MiniGameDefinitionId = defId,
                    Type = definition.Type,
                    GameLevel = definition.GameLevel,
                    EventName = eventName,

                    RewardId = (reward as RENVOLOR.Persistence.IIdentifiable)?.Id ?? System.Guid.Empty,
                    Rank = reward.Rank,
                    RewardType = reward.RewardType,
                    RewardAmount = reward.RewardAmount,
                    RequiredSuccess = reward.RequiredSuccess,
                    ItemRewardGroupId = (reward.ItemReward as RENVOLOR.Persistence.IIdentifiable)?.Id,
                    ItemRewardDescription = reward.ItemReward?.Description.Value ?? string.Empty
                });
            }
        }

        // Groups without a non-empty IIdentifiable Id are left out, because the save looks item
        // groups up by Id. A blank description falls back to the Id in "N" format, which is 32 hex
        // digits without hyphens. The list is sorted case-insensitively by name.
        var itemGroups = configuration.DropItemGroups
            .Where(g => g is RENVOLOR.Persistence.IIdentifiable identifiable && identifiable.Id != System.Guid.Empty)
            .Select(g =>
            {
                var id = ((RENVOLOR.Persistence.IIdentifiable)g).Id;
                return (
                    Id: id,
                    Name: string.IsNullOrWhiteSpace(g.Description.Value) ? id.ToString("N") : g.Description.Value);
            })
            .OrderBy(g => g.Name, System.StringComparer.OrdinalIgnoreCase)
            .ToList();

        return (events, rewards, itemGroups);
    }

    /// <summary>
    /// Replaces all rewards of <paramref name="miniGameDefinitionId"/> with the supplied
    /// rows.
    /// </summary>
    [NotExposedToAgents("Admin panel event rewards editor UI only.")]
    public System.Threading.Tasks.ValueTask<int> SaveRewardsForDefinitionAsync(
        System.Guid miniGameDefinitionId,
        System.Collections.Generic.IReadOnlyList<MiniGameRewardEntryDto> updatedRows,
        System.Threading.CancellationToken cancellationToken)
    {
        // The executor receives an operation name and an anonymous object holding the definition
        // id and row count. The delegate ignores its parameter and returns the resulting reward
        // count.
        return this.executor.ExecuteAsync(
            RENVOLOR.Persistence.AdminAuth.AdminRoles.Administrator,
            "event_rewards_save",
            new { miniGameDefinitionId, rowCount = updatedRows.Count },
            async _ =>
            {
                // The context is disposed when the delegate finishes, after the save and the cache
                // sync.
                using var context = this.persistence.CreateNewConfigurationContext();

                // Prefers the configuration loaded through this context, so the deletions and new
                // rows belong to the context that saves them. If the context returns none, it
                // falls back to the shared configuration.
                var owner = (await context.GetAsync<RENVOLOR.DataModel.Configuration.GameConfiguration>(cancellationToken).ConfigureAwait(false)).FirstOrDefault()
                    ?? await this.configurations.GetOwnerAsync(System.Guid.Empty, cancellationToken).ConfigureAwait(false);

                // An unknown id throws before any reward is removed.
                var def = owner.MiniGameDefinitions.FirstOrDefault(d => (d as RENVOLOR.Persistence.IIdentifiable)?.Id == miniGameDefinitionId)
                    ?? throw new System.InvalidOperationException($"MiniGameDefinition {miniGameDefinitionId} was not found.");

                // Copied first because removing from def.Rewards while enumerating it would
                // invalidate the enumeration.
                var existing = def.Rewards.ToList();
                foreach (var r in existing)
                {
                    // Replace-all semantics: an empty updatedRows leaves the definition with no
                    // rewards at all.
                    def.Rewards.Remove(r);
                    await context.DeleteAsync(r).ConfigureAwait(false);
                }

                foreach (var row in updatedRows)
                {
                    // The row's RewardId is ignored, so every row becomes a new entity. Saving
                    // three rows creates three rewards and returns 3.
                    var newReward = context.CreateNew<RENVOLOR.DataModel.Configuration.MiniGameReward>();
                    newReward.Rank = row.Rank;
                    newReward.RewardType = row.RewardType;
                    newReward.RewardAmount = row.RewardAmount;
                    newReward.RequiredSuccess = row.RequiredSuccess;

                    // A null or empty group id leaves ItemReward unset. An id missing from
                    // owner.DropItemGroups also leaves it null.
                    if (row.ItemRewardGroupId is { } groupId && groupId != System.Guid.Empty)
                    {
                        newReward.ItemReward = owner.DropItemGroups.FirstOrDefault(g =>
                            (g as RENVOLOR.Persistence.IIdentifiable)?.Id == groupId);
                    }

                    def.Rewards.Add(newReward);
                }

                // One save commits the deletions and the inserts together.
                await context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);

                // The shared configuration may be a different object graph from owner. In that
                // case its definition's rewards are replaced by the saved entities so it matches.
                // When both are the same object, as on the fallback path, they are already in
                // sync.
                var refreshed = await this.configurations.GetOwnerAsync(System.Guid.Empty, cancellationToken).ConfigureAwait(false);
                var refreshedDef = refreshed.MiniGameDefinitions.FirstOrDefault(d => (d as RENVOLOR.Persistence.IIdentifiable)?.Id == miniGameDefinitionId);
                if (refreshedDef is not null && !ReferenceEquals(refreshedDef, def))
                {
                    refreshedDef.Rewards.Clear();
                    foreach (var r in def.Rewards)
                    {
                        refreshedDef.Rewards.Add(r);
                    }
                }

                // Because every old reward was removed and each row was added once, this equals
                // updatedRows.Count.
                return def.Rewards.Count;
            },
            cancellationToken);
    }
}
