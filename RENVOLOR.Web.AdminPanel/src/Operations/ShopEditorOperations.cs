/*
 * Saves an edited merchant shop into the game configuration as a single unit that either fully
 * succeeds or is fully discarded. The public SaveAsync forks the draft and passes it to the admin
 * operation executor, whose callback runs the private SaveAsync. That method checks the actor and
 * takes the confirmation gate, then rejects conflicting or invalid drafts. It reloads every
 * referenced definition from the context and checks the reloaded draft again before ApplyAsync
 * rewrites the store's items and saves. ShopItemDraft supplies copies, stable keys and signatures,
 * and the audit repository stub throws on each of its four methods.
 */
namespace RENVOLOR.Web.AdminPanel.Operations;

using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.AdminAuth;
using Microsoft.Extensions.Logging;

/// <summary>Saves a validated editor draft to the shop owned by a merchant.</summary>
public sealed class ShopEditorOperations(IDataSource<GameConfiguration> source,
    AdminOperationExecutor executor, AdminChangeConfirmation confirmation,
    ILogger<ShopEditorOperations> logger)
{
    [AdminOperation(AdminRole.Administrator), NotExposedToAgents(
        "A graphical shop draft with local undo and native confirmation has no stateless agent equivalent.")]
    public ValueTask<ShopChangeSummary> SaveAsync(Guid merchantId, ShopDraft draft,
        CancellationToken cancellationToken = default)
    {
        // Snapshot at the call; editing a retained draft must not alter a queued or retried save.
        draft = draft.Fork();
        // The summary is taken from the forked copy, so the details handed to the executor
        // describe exactly the draft that the callback later saves.
        return executor.ExecuteAsync(AdminRoles.Administrator, "merchant_shop_save",
            new { merchantId, draft = draft.Summary },
            actor => SaveAsync(actor, merchantId, draft, cancellationToken), cancellationToken);
    }

    private async ValueTask<ShopChangeSummary> SaveAsync(AdminActor actor, Guid merchantId,
        ShopDraft draft, CancellationToken cancellationToken)
    {
        // The comparison is ordinal and case-sensitive, so only the exact frontend value "panel"
        // passes.
        if (actor.Frontend != "panel")
            throw new AdminOperationException("This graphical operation is available only to the panel.",
                AdminOperationErrorKind.Forbidden);
        // The lock is held until the method returns or throws, covering apply, save and discard.
        // Saves that share this gate therefore run one at a time.
        using var _ = await confirmation.Gate.LockAsync(cancellationToken).ConfigureAwait(false);
        await source.GetOwnerAsync(default, cancellationToken).ConfigureAwait(false);
        var context = await source.GetContextAsync(cancellationToken).ConfigureAwait(false);
        // SingleOrDefault throws if two definitions share the id. No match gives null, which the
        // conflict check below turns into a reload request.
        var merchant = source.GetAll<MonsterDefinition>().SingleOrDefault(m => m.GetId() == merchantId);
        var storage = merchant?.MerchantStore;
        // This is a conflict when the merchant or its store is missing, when the context already
        // holds pending changes, or when the draft no longer matches the stored items.
        if (storage is null || context.HasChanges || !draft.MatchesSource(storage))
            throw new AdminOperationException("The shop or configuration changed. Reload before saving.",
                AdminOperationErrorKind.Conflict);
        if (!draft.IsValid())
            throw new AdminOperationException(
                "The shop has invalid items, overlaps or out-of-bounds rectangles.",
                AdminOperationErrorKind.InvalidInput);
        var summary = draft.Summary;
        // A draft without changes returns its summary without resolving anything, writing anything
        // or logging.
        if (!summary.HasChanges)
            return summary;

        // Resolve and prove the entire draft before this unit is converted into source changes.
        var items = draft.Items.Select(i => ShopItemDraft.Copy(i)).ToArray();
        foreach (var item in items)
            await ResolveAsync(context, item, cancellationToken).ConfigureAwait(false);
        // The resolved copies are wrapped in a new storage and validated again, using the
        // definitions as they exist in the context now.
        var proof = new ShopDraftStorage();
        foreach (var item in items) proof.Items.Add(item);
        // Cross-references are resolved above, so this catches stale required payloads too.
        if (!new ShopDraft(proof).IsValid())
            throw new AdminOperationException("Item definitions changed and no longer fit this draft.",
                AdminOperationErrorKind.Conflict);

        // All-or-nothing: a mid-apply failure would otherwise leave parked source changes saved by
        // the next flush, so any failure discards the whole partial unit.
        try
        {
            await ApplyAsync(context, storage, items).ConfigureAwait(false);
            // A false result is thrown as Unavailable inside the try. The catch below therefore
            // discards the partial changes for this case as well.
            if (!await context.SaveChangesAsync(cancellationToken).ConfigureAwait(false))
                throw new AdminOperationException("The configuration save did not complete.",
                    AdminOperationErrorKind.Unavailable);
        }
        catch (Exception failure)
        {
            // No cancellation token is passed, so the discard is not skipped when the failure was
            // itself a cancellation.
            await source.ForceDiscardChangesAsync().ConfigureAwait(false);
            // Rethrowing through ExceptionDispatchInfo keeps the original stack trace and
            // exception type for the executor.
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
        }
        // A non-null storage implies the merchant was found, which justifies the null-forgiving
        // operator.
        logger.LogInformation("Merchant shop saved by {Actor} ({ActorId}): {Merchant} ({MerchantId}), added {Added}, removed {Removed}, moved {Moved}, updated {Updated}.",
            actor.Name, actor.Id, merchant!.Designation.ValueInNeutralLanguage, merchantId,
            summary.Added, summary.Removed, summary.Moved, summary.Updated);
        return summary;
    }

    private static async ValueTask ResolveAsync(IContext context, ShopItemDraft item,
        CancellationToken token)
    {
        // Each reference is replaced by the instance loaded from this context. If an id no longer
        // loads, the save fails as a conflict.
        item.Definition = await context.GetByIdAsync<ItemDefinition>(item.Definition.GetId(), token)
            .ConfigureAwait(false) ?? throw new AdminOperationException(
                "The item definition no longer exists.", AdminOperationErrorKind.Conflict);
        if (item.StorePriceItemDefinition is { } currency)
            item.StorePriceItemDefinition = await context.GetByIdAsync<ItemDefinition>(
                    currency.GetId(), token).ConfigureAwait(false) ?? throw new AdminOperationException(
                    "The currency definition no longer exists.", AdminOperationErrorKind.Conflict);
        foreach (var option in item.ItemOptions)
            option.ItemOption = await context.GetByIdAsync<IncreasableItemOption>(
                    option.ItemOption.GetId(), token).ConfigureAwait(false) ?? throw new AdminOperationException(
                    "An item option no longer exists.", AdminOperationErrorKind.Conflict);
        // The groups are copied to an array first, because the same list is cleared and refilled
        // while they are reloaded.
        var originalSets = item.ItemSetGroups.ToArray();
        item.ItemSetGroups.Clear();
        foreach (var group in originalSets)
            item.ItemSetGroups.Add(await context.GetByIdAsync<ItemOfItemSet>(
                    group.GetId(), token).ConfigureAwait(false) ?? throw new AdminOperationException(
                    "An item set no longer exists.", AdminOperationErrorKind.Conflict));
    }

    private static async ValueTask ApplyAsync(IContext context, ItemStorage storage,
        IReadOnlyList<ShopItemDraft> items)
    {
        // Drafts copied from stored items carry the stored id as their Key, while new drafts get
        // fresh Guids. Example: stored ids A and B with draft keys A and N deletes B, compares A
        // and creates N.
        var desired = items.Select(i => i.Key).ToHashSet();
        // The array snapshot lets items be removed from the collection that is being filtered.
        foreach (var item in storage.Items.Where(i => !desired.Contains(i.GetId())).ToArray())
        {
            storage.Items.Remove(item);
            await context.DeleteAsync(item).ConfigureAwait(false);
        }

        // ToDictionary throws if two remaining stored items share an id.
        var existing = storage.Items.ToDictionary(i => i.GetId());
        foreach (var draft in items)
        {
            if (!existing.TryGetValue(draft.Key, out var target))
            {
                target = context.CreateNew<Item>();
                storage.Items.Add(target);
            }
            else if (ShopItemDraft.Copy(target).Signature() == draft.Signature())
                continue; // Untouched rows remain untouched in the source overlay.
            // The old option links are deleted from the context before CopyValues clears the list
            // and creates fresh links through the context.
            foreach (var obsolete in target.ItemOptions.ToArray())
                await context.DeleteAsync(obsolete).ConfigureAwait(false);
            ShopItemDraft.CopyValues(draft, target, () => context.CreateNew<ItemOptionLink>());
        }
    }
}

/// <summary>An item plus an editor identity. The real item id remains the persistence identity.</summary>
public sealed class ShopItemDraft : Item
{
    /// <summary>
    /// This defaults to a fresh Guid. For copies of stored items, Copy sets it to the stored item's
    /// id.
    /// </summary>
    public Guid Key { get; set; } = Guid.NewGuid();
    public ShopItemDraft() => (ItemOptions, ItemSetGroups) =
        ([], new List<ItemOfItemSet>());

    public static ShopItemDraft Copy(Item item, bool newIdentity = false)
    {
        // Key precedence is a fresh Guid when newIdentity is requested, otherwise an existing
        // draft key, otherwise the item's persistence id.
        var copy = new ShopItemDraft { Key = newIdentity ? Guid.NewGuid()
            : (item as ShopItemDraft)?.Key ?? item.GetId() };
        // Option links become new, unattached objects filled through AssignValues, while item set
        // groups are shared by reference.
        CopyValues(item, copy, () => new ItemOptionLink());
        return copy;
    }

    public static void CopyValues(Item source, Item target,
        System.Func<ItemOptionLink> optionFactory)
    {
        target.Definition = source.Definition;
        target.ItemSlot = source.ItemSlot;
        target.Level = source.Level;
        target.Durability = source.Durability;
        target.HasSkill = source.HasSkill;
        target.SocketCount = source.SocketCount;
        target.PetExperience = source.PetExperience;
        target.StorePrice = source.StorePrice;
        target.StorePriceItemDefinition = source.StorePriceItemDefinition;
        target.StorePriceCoinType = source.StorePriceCoinType;
        target.ItemOptions.Clear();
        foreach (var option in source.ItemOptions)
        {
            var link = optionFactory();
            link.AssignValues(option);
            target.ItemOptions.Add(link);
        }
        target.ItemSetGroups.Clear();
        foreach (var group in source.ItemSetGroups)
            target.ItemSetGroups.Add(group);
    }

    /// <summary>
    /// Options and set ids are sorted, so list order never affects equality, and invariant
    /// formatting with "R" keeps durability text stable. With includeSlot false the slot is written
    /// as 0, so items that differ only in position get equal signatures.
    /// </summary>
    public string Signature(bool includeSlot = true) => System.FormattableString.Invariant(
        $"{(includeSlot ? ItemSlot : 0)}|{Definition?.GetId()}|{Definition?.Group}:{Definition?.Number}|{Level}|{Durability:R}|{HasSkill}|{SocketCount}|{PetExperience}|{StorePrice}|{StorePriceItemDefinition?.GetId()}|{StorePriceCoinType}|{string.Join(';', ItemOptions.Select(o => System.FormattableString.Invariant($"{o.ItemOption?.GetId()}:{o.Level}:{o.Index}")).Order())}|{string.Join(';', ItemSetGroups.Select(s => s.GetId()).Order())}");
}

/// <summary>Rejects audit access while no audit storage is configured.</summary>
internal sealed class UnconfiguredAdminAuditRepository : IAdminAuditRepository
{
    /// <summary>
    /// Only this lookup throws InvalidOperationException. The other three methods throw
    /// AdminOperationException with the Unavailable kind.
    /// </summary>
    public ValueTask<AdminAuditEntry> GetAsync(Guid id, CancellationToken cancellationToken = default)
        => throw new InvalidOperationException("Audit storage is not configured.");
    /// <summary>
    /// The message states that no action ran, so a failed audit write here stops the operation
    /// rather than letting it continue unrecorded.
    /// </summary>
    public ValueTask AddAsync(AdminAuditEntry entry, CancellationToken cancellationToken = default)
        => throw new AdminOperationException("Audit storage is not configured; no action was executed.",
            AdminOperationErrorKind.Unavailable);
    public ValueTask CompleteAsync(Guid id, string outcome, string? resultJson,
        CancellationToken cancellationToken = default)
        => throw new AdminOperationException("Audit storage is not configured.",
            AdminOperationErrorKind.Unavailable);
    public ValueTask<(IReadOnlyList<AdminAuditEntry> Items, int Total)> ReadAsync(int offset,
        int limit, CancellationToken cancellationToken = default)
        => throw new AdminOperationException("Audit storage is not configured.",
            AdminOperationErrorKind.Unavailable);
}
