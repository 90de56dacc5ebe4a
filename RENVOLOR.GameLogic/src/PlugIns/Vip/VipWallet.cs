/*
 * Charges an account's cash-shop coins for a VIP level and adds three attribute grants for it: VIP
 * level, experience rate and money rate. An administrative removal instead ends those grants, and
 * either way a coin-history row is kept as durable proof. Every operation runs under a per-account
 * semaphore and first records an intent in the shared store. It then changes the account entities
 * in the caller's context, attaches a coin grant whose Reason holds the serialized receipt, and
 * calls the caller's save delegate. If that save fails, the receipt stays tracked against the
 * context, so a retry with the same operation id saves and confirms again instead of charging
 * twice. Confirmation projects payments, memberships, owned grant ids and wallet references into
 * the store, and reading the active state rebuilds that projection from coin history when it is
 * missing.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.Persistence;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.PlugIns.Vip;

/// <summary>Commits account-local coins and VIP grants in one owning save boundary.</summary>
public sealed class VipWallet
{
    /// <summary>
    /// The configuration supplies the enabled flag, the level table and the quote rules. The
    /// store's Data and SyncRoot hold the shared intents, refusals, payments and projections that
    /// every method here reads or writes under its lock.
    /// </summary>
    private VipConfiguration configuration;
    private VipStateStore store;
    private GameConfiguration gameConfiguration;
    private ILogger logger;
    /// <summary>
    /// Marker written into every purchase receipt; ReadReceipt rejects any row whose Kind differs,
    /// so unrelated coin-history rows never match.
    /// </summary>
    private const string ReceiptKind = "vip-wallet-v1";
    /// <summary>
    /// Static, so every wallet instance shares one single-entry semaphore per account id; purchase,
    /// removal and active reads for the same account therefore run one at a time.
    /// </summary>
    private static readonly ConcurrentDictionary<Guid, SemaphoreSlim> AccountGates = new();
    /// <summary>
    /// Per player context, maps an operation id to the coin grant that was attached but whose save
    /// has not yet been confirmed. The weak table ties each entry's lifetime to the context object,
    /// and any entry left here makes new operations in that context return Pending.
    /// </summary>
    private static readonly ConditionalWeakTable<IPlayerContext, Dictionary<Guid, CashShopCoinGrant>> TrackedReceipts = new();
    /// <summary>Creates a wallet over one plugin owner and its grant plugin state.</summary>
    public VipWallet(VipConfiguration configuration, VipStateStore store, GameConfiguration gameConfiguration,
        ILogger logger)
    { this.configuration = configuration; this.store = store; this.gameConfiguration = gameConfiguration; this.logger = logger; }
    /// <summary>Decodes the exact compact wallet proof known to non-sensitive clients.</summary>
    public static VipWalletReceipt? ReadReceipt(string? reason)
    {
        // Cheap rejections before deserializing: null text, text longer than 16384 characters, or
        // text that does not start as a JSON object all yield null.
        if(reason == null || reason.Length > 16384 || !reason.StartsWith('{')) return null;
        try
        {
            var row = JsonSerializer.Deserialize<VipWalletReceipt>(reason);
            // Accepts only a receipt of this kind with non-null plan, membership and previous ids
            // and exactly three distinct, non-empty grant ids. An administrative receipt must also
            // be valid and free. For example, grant ids [a, a, b] give a distinct count of 2 and
            // return null.
            return row is { Kind: ReceiptKind, Intent.Plan: not null, Intent.Membership: not null,
                Intent.PreviousGrantIds: not null, GrantIds.Count: 3 } &&
                row.GrantIds.Distinct().Count() == 3 && !row.GrantIds.Contains(Guid.Empty) &&
                (row.Intent.Administration is null || row.Intent.Administration.IsValid && row.Intent.Plan.Price == 0) ? row : null;
        }
        catch(JsonException) { return null; }
    }

    /// <summary>
    /// Parses a removal receipt with the same early rejections but an 8192 limit. It requires kind
    /// "vip-remove-v1", a valid attribution, non-empty account and operation ids, and exactly three
    /// distinct, non-empty grant ids.
    /// </summary>
    public static VipRemovalReceipt? ReadRemovalReceipt(string? reason)
    {
        if(reason == null || reason.Length > 8192 || !reason.StartsWith('{')) return null;
        try
        {
            var row = JsonSerializer.Deserialize<VipRemovalReceipt>(reason);
            return row is { Kind: "vip-remove-v1", Intent: { Attribution.IsValid: true } } &&
                row.Intent is { GrantIds.Count: 3 } && row.Intent.AccountId != Guid.Empty && row.Intent.OperationId != Guid.Empty &&
                row.Intent.GrantIds.Distinct().Count() == 3 && !row.Intent.GrantIds.Contains(Guid.Empty) ? row : null;
        }
        catch(JsonException) { return null; }
    }

    /// <summary>Debits and grants one durable VIP purchase, returning only runtime-applied access.</summary>
    public ValueTask<VipWalletResult> PurchaseAsync(IPlayerContext context, Account account, Guid operationId,
        int levelId, int days, DateTime nowUtc, Func<ValueTask<bool>> save, string? offerToken = null, CancellationToken cancellationToken = default)
        => PurchaseCoreAsync(context, account, operationId, levelId, days, nowUtc, save, offerToken, cancellationToken);

    /// <summary>Reads the single active wallet proof known to this account-scoped context.</summary>
    public async ValueTask<VipWalletReceipt?> ReadActiveAsync(IPlayerContext context, Account account, DateTime nowUtc,
        CancellationToken cancellationToken = default)
    {
        // Returns null instead of throwing for an account without an id or a time that is not UTC.
        if(account.GetId() == Guid.Empty || nowUtc.Kind != DateTimeKind.Utc) return null;
        // Uses the same gate as purchase and removal, because the read may call ConfirmProof and
        // write the shared store.
        var gate = AccountGates.GetOrAdd(account.GetId(), static _ => new SemaphoreSlim(1, 1));
        await gate.WaitAsync(cancellationToken).ConfigureAwait(false);
        try { return await ReadActiveOwnedAsync(context, account, nowUtc).ConfigureAwait(false); }
        finally { gate.Release(); }
    }
    /// <summary>Whether this undisposed context has uncertain wallet work of its own.</summary>
    internal static bool IsUnconfirmed(IPlayerContext context, Guid operationId)
        => TrackedReceipts.TryGetValue(context, out var rows) && rows.ContainsKey(operationId);
    /// <summary>
    /// True when this context has any attached-but-unconfirmed wallet receipt, whatever its
    /// operation.
    /// </summary>
    internal static bool HasUnconfirmed(IPlayerContext context)
        => TrackedReceipts.TryGetValue(context, out var rows) && rows.Count > 0;
    /// <summary>
    /// Host path for administrative grants: it takes no offer token and no cancellation, and
    /// further down only a zero-price plan is allowed.
    /// </summary>
    internal ValueTask<VipWalletResult> PurchaseFromHostAsync(IPlayerContext context, Account account,
        Guid operationId, int levelId, int days, DateTime nowUtc, Func<ValueTask<bool>> save,
        VipAdministrativeGrant administration)
        => PurchaseCoreAsync(context, account, operationId, levelId, days, nowUtc, save, null, default, administration);

    private async ValueTask<VipWalletResult> PurchaseCoreAsync(IPlayerContext context, Account account, Guid operationId,
        int levelId, int days, DateTime nowUtc, Func<ValueTask<bool>> save, string? offerToken = null,
        CancellationToken cancellationToken = default, VipAdministrativeGrant? administration = null)
    {
        // Request-level checks that are not recorded as refusals; they fail before any gate is
        // taken or any state is touched.
        var accountId = account.GetId();
        if(accountId == Guid.Empty || operationId == Guid.Empty || string.IsNullOrWhiteSpace(account.LoginName) ||
            nowUtc.Kind != DateTimeKind.Utc || (administration != null && !administration.IsValid))
            return new(VipWalletFailure.Refused, VipRuleResult.Invalid);
        // Only the wait honours cancellation; once the gate is held, the purchase runs to
        // completion.
        var gate = AccountGates.GetOrAdd(accountId, static _ => new SemaphoreSlim(1, 1));
        await gate.WaitAsync(cancellationToken).ConfigureAwait(false);
        try { return await PurchaseOwnedAsync(context, account, operationId, levelId, days, nowUtc, save,
            offerToken, administration).ConfigureAwait(false); }
        finally { gate.Release(); }
    }
    /// <summary>
    /// Resumes an earlier attempt of the same operation if one exists. Otherwise it records a new
    /// intent, changes the account and saves it together with a debit row carrying the receipt,
    /// then confirms the receipt into the store.
    /// </summary>
    private async ValueTask<VipWalletResult> PurchaseOwnedAsync(IPlayerContext context, Account account, Guid operationId,
        int levelId, int days, DateTime nowUtc, Func<ValueTask<bool>> save, string? offerToken,
        VipAdministrativeGrant? administration)
    {
        // Creates an empty map for a context seen for the first time.
        var tracked = TrackedReceipts.GetOrCreateValue(context);
        // Deterministic per account and operation, so a retry looks up exactly the debit row an
        // earlier attempt may have saved.
        var reference = $"vip:{account.GetId():N}:{operationId:N}";
        // The in-memory tracked receipt takes precedence, since it may not be persisted yet;
        // otherwise a saved row is looked up by reference.
        var uncertain = tracked.TryGetValue(operationId, out var receipt)
            ? receipt : await context.GetCashShopCoinGrantByReferenceAsync(reference).ConfigureAwait(false);
        if(uncertain != null) // Confirmation success clears exactly this context's receipt.
        {
            // A receipt that cannot be parsed is treated like any other mismatch and returns
            // Conflict.
            var proof = ReadReceipt(uncertain.Reason);
            // Every request parameter and every row field must agree with the receipt, so reusing
            // an operation id with another level, duration or login never confirms. The debit must
            // be the exact negative price: a price of 500 needs Amount -500.
            if(proof is not { } || proof.Intent.AccountId != account.GetId() || proof.Intent.OperationId != operationId ||
                proof.Intent.Plan.LevelId != levelId || proof.Intent.Plan.Days != days ||
                proof.Intent.Administration != administration ||
                uncertain.AccountId != account.GetId() || uncertain.Reference != reference ||
                uncertain.AppliedAt is null || proof.Intent.Plan.LoginName != account.LoginName.Trim().ToUpperInvariant() ||
                proof.Intent.Plan.Price < 0 || uncertain.CoinType != proof.Intent.Plan.CoinType ||
                uncertain.Amount != -proof.Intent.Plan.Price)
                return new(VipWalletFailure.Conflict);
            // The offer token is compared case-insensitively with the token derived from the
            // recorded intent.
            if(offerToken != null && !string.Equals(offerToken, VipOfferToken.FromIntent(proof.Intent),
                StringComparison.OrdinalIgnoreCase)) return new(VipWalletFailure.Conflict);
            // Only a tracked receipt still needs saving; a row found by reference is already
            // persisted. A failed save keeps it tracked and returns Pending.
            if(tracked.ContainsKey(operationId) && !await TrySaveAsync(save, operationId).ConfigureAwait(false))
                return new(VipWalletFailure.Pending);
            tracked.Remove(operationId);
            return ConfirmProof(account, proof, nowUtc);
        }
        // While another operation in this context is unconfirmed, new work waits instead of
        // stacking a second debit.
        if(tracked.Count > 0) return new(VipWalletFailure.Pending);
        // The result is discarded; the call rebuilds a missing store projection for an active
        // wallet grant before the ownership checks below read it.
        await ReadActiveOwnedAsync(context, account, nowUtc).ConfigureAwait(false);
        VipWalletIntent intent;
        // The intent decision and its save happen under one lock; there are no awaits inside it.
        lock(store.SyncRoot)
        {
            // A recorded refusal is final for that operation id, and every retry returns the same
            // reason.
            if(store.Data.WalletRefusals.TryGetValue(operationId, out var refused))
                return new(VipWalletFailure.Refused, refused);
            if(store.Data.WalletIntents.TryGetValue(operationId, out var existing))
            {
                // A resumed intent must match the account, level, days and administration it was
                // created with.
                if(existing.AccountId != account.GetId() || existing.Plan.LevelId != levelId ||
                    existing.Plan.Days != days || existing.Administration != administration)
                    return new(VipWalletFailure.Conflict);
                // A quote dated in the future or older than five minutes, or a disabled
                // configuration, is refused permanently. For example, quoted at 12:00 and retried
                // at 12:06 records PriceChanged.
                if(!configuration.Enabled || existing.Plan.QuotedAtUtc > nowUtc ||
                    nowUtc - existing.Plan.QuotedAtUtc > TimeSpan.FromMinutes(5))
                    return RefuseIntent(operationId, configuration.Enabled ? VipRuleResult.PriceChanged : VipRuleResult.Disabled);
                if(offerToken != null && !string.Equals(offerToken, VipOfferToken.FromIntent(existing),
                    StringComparison.OrdinalIgnoreCase)) return new(VipWalletFailure.Conflict);
                intent = existing;
            }
            else
            {
                // Operation ids are not shared with payments or removals.
                if(store.Data.Payments.ContainsKey(operationId) || store.Data.RemovalIntents.ContainsKey(operationId))
                    return new(VipWalletFailure.Conflict);
                // An account may have only one open intent, meaning one that is neither paid nor
                // refused.
                if(store.Data.WalletIntents.Values.Any(value => value.AccountId == account.GetId() &&
                    !store.Data.Payments.ContainsKey(value.OperationId) &&
                    !store.Data.WalletRefusals.ContainsKey(value.OperationId))) return new(VipWalletFailure.Pending);
                // Store keys use the trimmed, upper-cased login name.
                var name = account.LoginName.Trim().ToUpperInvariant();
                var owned = store.Data.OwnedGrants.TryGetValue(name, out var existingGrantIds) ? existingGrantIds.ToList() : [];
                // Adopts older grants that match an unexpired membership record (same expiry and
                // level) but are not yet listed as owned. The change is persisted by the Save
                // below.
                if(store.Data.Memberships.TryGetValue(name, out var legacyMembership) && legacyMembership.UntilUtc > nowUtc)
                {
                    var legacy = account.AttributeGrants.Where(grant => grant.IsValidAt(nowUtc) &&
                        !owned.Contains(grant.GetId()) && grant.Attribute?.Id == Stats.IsVip.Id &&
                        grant.ValidUntil == legacyMembership.UntilUtc && (int)grant.Value == legacyMembership.LevelId)
                        .Select(grant => grant.GetId()).ToList();
                    if(legacy.Count > 0) { owned.AddRange(legacy); store.Data.OwnedGrants[name] = owned; }
                }
                // Refuses with Conflict when VIP state is not fully accounted for by this wallet:
                // an unowned active VIP grant, a positive VIP base attribute, an owned active
                // grant that disagrees with the membership record, or an unexpired membership with
                // no owned active grant.
                if(account.AttributeGrants.Any(grant => grant.Attribute?.Id == Stats.IsVip.Id && grant.IsValidAt(nowUtc) &&
                    !owned.Contains(grant.GetId())) ||
                    account.Attributes.Any(attribute => attribute.Definition?.Id == Stats.IsVip.Id && attribute.Value > 0) ||
                    account.AttributeGrants.Any(grant => owned.Contains(grant.GetId()) &&
                        grant.Attribute?.Id == Stats.IsVip.Id && grant.IsValidAt(nowUtc) &&
                        (!store.Data.Memberships.TryGetValue(name, out var outsideGrant) ||
                            grant.ValidUntil != outsideGrant.UntilUtc || grant.Value != outsideGrant.LevelId)) ||
                    (store.Data.Memberships.TryGetValue(name, out var existingMembership) && existingMembership.UntilUtc > nowUtc &&
                        !account.AttributeGrants.Any(grant => owned.Contains(grant.GetId()) &&
                            grant.Attribute?.Id == Stats.IsVip.Id && grant.IsValidAt(nowUtc))))
                    return new(VipWalletFailure.Conflict);
                // A quote without a plan is refused with the quote's own result, and that refusal
                // is not recorded.
                var quote = new VipRules(configuration, store).Quote(account.LoginName, levelId, days, long.MaxValue, nowUtc);
                if(quote.Plan is not VipPurchasePlan plan)
                    return new(VipWalletFailure.Refused, quote.Result);
                if(administration != null && plan.Price != 0)
                    return new(VipWalletFailure.Refused, VipRuleResult.Invalid);
                // Single throws unless exactly one configured level has this id.
                var level = configuration.Levels.Single(value => value.Id == levelId);
                // Level names are copied into the intent and receipt, so names over 120 characters
                // are refused.
                if(level.NameEn.Length > 120 || level.NameVi.Length > 120)
                    return new(VipWalletFailure.Refused, VipRuleResult.Invalid);
                // A renewal keeps the start of the unexpired membership; otherwise the membership
                // starts now. The end always comes from the plan.
                var renewalStart = store.Data.Memberships.TryGetValue(name, out var existingVip) && existingVip.UntilUtc > nowUtc
                    ? existingVip.FromUtc : nowUtc;
                intent = new(account.GetId(), operationId, plan, new(name, levelId, renewalStart, plan.UntilUtc),
                    level.ExperiencePercent, level.ZenPercent, level.NameEn, level.NameVi, owned,
                    level.DailyCoins, level.DailyCoinType, administration);
                // A fresh intent whose token differs returns PriceChanged without being stored, so
                // the caller can retry with a new quote.
                if(offerToken != null && !string.Equals(offerToken, VipOfferToken.FromIntent(intent),
                    StringComparison.OrdinalIgnoreCase)) return new(VipWalletFailure.PriceChanged);
                // This balance check refuses without storing the intent; the later recheck does
                // record a refusal.
                if(account.GetCashShopCoins(plan.CoinType) < plan.Price)
                    return new(VipWalletFailure.Refused, VipRuleResult.InsufficientCoins);
                store.Data.WalletIntents.Add(operationId, intent);
            }
            // Persists the new intent, any adopted legacy grants, or the resumed intent before the
            // account entities are changed.
            store.Save();
        }
        // The balance is rechecked outside the lock. A shortfall now is recorded, so a price of
        // 500 against 300 coins refuses every later retry of this id.
        var coins = account.GetCashShopCoins(intent.Plan.CoinType);
        if(coins < intent.Plan.Price) return RefuseIntent(operationId, VipRuleResult.InsufficientCoins);
        // Each definition is looked up by id in the game configuration; a missing one records an
        // Invalid refusal.
        var definitions = new[] { Stats.IsVip, Stats.BonusExperienceRate, Stats.MoneyAmountRate }
            .Select(attribute => gameConfiguration.Attributes.SingleOrDefault(value => value.Id == attribute.Id)).ToArray();
        if(definitions.Any(attribute => attribute == null)) return RefuseIntent(operationId, VipRuleResult.Invalid);
        // Values in definition order: the level id, then the percentages as fractions, so 25
        // becomes 0.25f.
        var values = new[] { intent.Plan.LevelId, intent.ExperiencePercent / 100f, intent.ZenPercent / 100f };
        var grantIds = new List<Guid>();
        // Creates three grants that all expire with the membership, and collects their ids in the
        // same order as the receipt.
        for(var index = 0; index < definitions.Length; index++)
        {
            var grant = context.CreateNew<AccountAttributeGrant>();
            grant.Attribute = definitions[index];
            grant.Value = values[index];
            grant.ValidUntil = intent.Membership.UntilUtc;
            account.AttributeGrants.Add(grant);
            grantIds.Add(grant.GetId());
        }
        // Previously owned grants that are still valid end now, so only the new grants stay
        // active.
        foreach(var previous in account.AttributeGrants.Where(value => intent.PreviousGrantIds.Contains(value.GetId()) &&
            value.IsValidAt(nowUtc))) previous.ValidUntil = nowUtc;
        // The debit row carries the reference, the negative price and the receipt JSON, so once
        // saved it proves the charge and the grant ids together.
        var debit = context.CreateNew<CashShopCoinGrant>();
        debit.AccountId = account.GetId(); debit.Reference = reference; debit.CoinType = intent.Plan.CoinType;
        debit.Amount = -intent.Plan.Price;
        debit.CreatedAt = nowUtc; debit.AppliedAt = nowUtc;
        var completed = new VipWalletReceipt(ReceiptKind, intent, grantIds);
        debit.Reason = JsonSerializer.Serialize(completed);
        // The balance changes only in memory here; it becomes durable only through the save
        // delegate, along with the grants and the debit.
        account.SetCashShopCoins(intent.Plan.CoinType, coins - intent.Plan.Price);
        // Tracked before saving, so a failed save leaves the receipt in this context for a retry.
        tracked.Add(operationId, debit);
        if(!await TrySaveAsync(save, operationId).ConfigureAwait(false)) return new(VipWalletFailure.Pending);
        tracked.Remove(operationId);
        return ConfirmProof(account, completed, nowUtc);
    }
    /// <summary>
    /// Projects a receipt into the store and can be repeated without adding a second payment or
    /// audit entry for the same operation.
    /// </summary>
    private VipWalletResult ConfirmProof(Account account, VipWalletReceipt proof, DateTime nowUtc)
    {
        var intent = proof.Intent;
        lock(store.SyncRoot)
        {
            // The payment and its audit entry are added only the first time this operation id is
            // confirmed.
            if(!store.Data.Payments.ContainsKey(intent.OperationId))
            {
                store.Data.Payments[intent.OperationId] = intent.Plan;
                // Wallet purchases are audited as "purchase" with the actor "wallet" and the
                // operation id as the reason; administrative grants use their own actor and
                // reason.
                store.Data.Audit.Add(new(nowUtc, intent.Plan.LoginName, intent.Administration is null ? "purchase" : "grant",
                    intent.Administration?.Actor ?? "wallet", intent.Administration?.Reason ?? intent.OperationId.ToString("N")));
            }
            // Finds the receipt's VIP-level grant among the account's grants; SingleOrDefault
            // throws if more than one matches.
            var grant = account.AttributeGrants.SingleOrDefault(grant => proof.GrantIds.Contains(grant.GetId()) &&
                grant.Attribute?.Id == Stats.IsVip.Id);
            // Membership, ownership and reference are projected only while that grant is active
            // and unchanged. An expired or altered grant leaves the payment recorded but the
            // membership untouched.
            if(grant?.ValidUntil == intent.Membership.UntilUtc && grant.Value == intent.Plan.LevelId &&
                grant.IsValidAt(nowUtc))
            {
                store.Data.Memberships[intent.Plan.LoginName] = intent.Membership;
                store.Data.OwnedGrants[intent.Plan.LoginName] = proof.GrantIds.ToList();
                store.Data.WalletReferences[intent.Plan.LoginName] = $"vip:{intent.AccountId:N}:{intent.OperationId:N}";
            }
            // A failed store save is logged and returns Pending, even though the store data was
            // already changed in memory.
            try { store.Save(); }
            catch(Exception ex)
            {
                logger.LogError(ex, "VIP payment {OperationId} is committed but its shared-state confirmation needs retry.",
                    intent.OperationId);
                return new(VipWalletFailure.Pending);
            }
        }
        // Applied is returned in either case, but it carries the membership only if the grant is
        // active now.
        var active = account.AttributeGrants.Any(grant => proof.GrantIds.Contains(grant.GetId()) &&
            grant.Attribute?.Id == Stats.IsVip.Id && grant.IsValidAt(nowUtc) && grant.ValidUntil == intent.Membership.UntilUtc &&
            grant.Value == intent.Plan.LevelId)
            ? intent.Membership : null;
        return new(VipWalletFailure.Applied, Membership: active);
    }

    /// <summary>
    /// Returns null while the context has unconfirmed receipts or the account has no active VIP
    /// grant. Otherwise it tries the stored wallet reference first, then scans coin history for a
    /// receipt matching an active grant, repairing the store projection when it differs.
    /// </summary>
    private async ValueTask<VipWalletReceipt?> ReadActiveOwnedAsync(IPlayerContext context, Account account, DateTime nowUtc)
    {
        if(TrackedReceipts.TryGetValue(context, out var unconfirmed) && unconfirmed.Count > 0) return null;
        var activeIds = account.AttributeGrants.Where(grant => grant.Attribute?.Id == Stats.IsVip.Id && grant.IsValidAt(nowUtc))
            .Select(grant => grant.GetId()).ToHashSet();
        if(activeIds.Count == 0) return null;
        string? reference;
        lock(store.SyncRoot)
        {
            store.Data.WalletReferences.TryGetValue(account.LoginName.Trim().ToUpperInvariant(), out reference);
        }
        if(reference != null)
        {
            var debit = await context.GetCashShopCoinGrantByReferenceAsync(reference).ConfigureAwait(false);
            if(debit != null)
            {
                var recoveredProof = MatchActiveProof(debit, account, activeIds);
                if(recoveredProof is not null)
                {
                    bool applied;
                    lock(store.SyncRoot)
                    {
                        var name = recoveredProof.Intent.Plan.LoginName;
                        // The projection counts as applied only if payment, membership and the
                        // ordered owned ids all equal the receipt; otherwise ConfirmProof rebuilds
                        // it.
                        applied = store.Data.Payments.ContainsKey(recoveredProof.Intent.OperationId) &&
                            store.Data.Memberships.TryGetValue(name, out var membership) &&
                            membership == recoveredProof.Intent.Membership &&
                            store.Data.OwnedGrants.TryGetValue(name, out var owned) &&
                            owned.SequenceEqual(recoveredProof.GrantIds);
                    }
                    if(!applied) ConfirmProof(account, recoveredProof, nowUtc);
                    return recoveredProof;
                }
            }
        }
        // Scans at most 200 pages of 100 rows, that is 20,000 rows, and stops at the first receipt
        // that matches an active grant.
        for(var page = 0; page < 200; page++)
        {
            var rows = await context.GetCashShopCoinHistoryAsync(account.GetId(), page * 100, 100).ConfigureAwait(false);
            foreach(var row in rows)
            {
                var proof = MatchActiveProof(row, account, activeIds);
                if(proof is not null)
                {
                    ConfirmProof(account, proof, nowUtc);
                    return proof;
                }
            }
            // A short page means the history has ended.
            if(rows.Count < 100) break;
        }
        return null;
    }
    /// <summary>
    /// Accepts a row only if it is an applied debit for this account and login, with the exact
    /// negative price, coin type and reference. The receipt's single active VIP grant must also
    /// still carry its expiry and level.
    /// </summary>
    private static VipWalletReceipt? MatchActiveProof(CashShopCoinGrant row, Account account, HashSet<Guid> activeIds)
    {
        var proof = ReadReceipt(row.Reason);
        if(proof is null || row.AppliedAt is null || row.AccountId != account.GetId() ||
            proof.Intent.AccountId != account.GetId() ||
            proof.Intent.Plan.LoginName != account.LoginName.Trim().ToUpperInvariant() ||
            proof.Intent.Plan.Price < 0 || row.Amount != -proof.Intent.Plan.Price ||
            row.CoinType != proof.Intent.Plan.CoinType ||
            row.Reference != $"vip:{proof.Intent.AccountId:N}:{proof.Intent.OperationId:N}")
            return null;
        var current = account.AttributeGrants.SingleOrDefault(grant => activeIds.Contains(grant.GetId()) &&
            proof.GrantIds.Contains(grant.GetId()));
        return current?.ValidUntil == proof.Intent.Membership.UntilUtc &&
            current.Value == proof.Intent.Plan.LevelId ? proof : null;
    }
    private VipWalletResult RefuseIntent(Guid operationId, VipRuleResult reason)
    {
        lock(store.SyncRoot)
        {
            store.Data.WalletRefusals[operationId] = reason;
            store.Save();
        }
        return new(VipWalletFailure.Refused, reason);
    }

    /// <summary>
    /// Exceptions thrown by the caller's save are logged and reported as false, which leaves the
    /// tracked receipt in place for recovery.
    /// </summary>
    private async ValueTask<bool> TrySaveAsync(Func<ValueTask<bool>> save, Guid operationId)
    {
        try { return await save().ConfigureAwait(false); }
        catch(Exception ex)
        {
            logger.LogError(ex, "VIP payment {OperationId} needs recovery; its account context retains the debit and grant proof together.", operationId);
            return false;
        }
    }

    internal ValueTask<VipWalletResult> RemoveFromHostAsync(IPlayerContext context, Account account, Guid operationId,
        VipAdministrativeGrant attribution, DateTime nowUtc, Func<ValueTask<bool>> save)
    {
        // Validation returns a completed result synchronously; only the gated part is
        // asynchronous, and its wait takes no cancellation.
        if(account.GetId() == Guid.Empty || operationId == Guid.Empty || !attribution.IsValid || nowUtc.Kind != DateTimeKind.Utc)
            return ValueTask.FromResult(new VipWalletResult(VipWalletFailure.Refused, VipRuleResult.Invalid));
        var gate = AccountGates.GetOrAdd(account.GetId(), static _ => new SemaphoreSlim(1, 1));
        return RemoveCoreAsync();
        async ValueTask<VipWalletResult> RemoveCoreAsync()
        {
            await gate.WaitAsync().ConfigureAwait(false);
            try { return await RemoveOwnedAsync(context, account, operationId, attribution, nowUtc, save).ConfigureAwait(false); }
            finally { gate.Release(); }
        }
    }
    /// <summary>
    /// Mirrors the purchase flow with a "vipremove" reference and a zero-amount VIP cash row as the
    /// receipt. It ends the grants owned by the active purchase receipt.
    /// </summary>
    private async ValueTask<VipWalletResult> RemoveOwnedAsync(IPlayerContext context, Account account, Guid operationId,
        VipAdministrativeGrant attribution, DateTime nowUtc, Func<ValueTask<bool>> save)
    {
        var tracked = TrackedReceipts.GetOrCreateValue(context);
        var reference = $"vipremove:{account.GetId():N}:{operationId:N}";
        var uncertain = tracked.TryGetValue(operationId, out var receipt)
            ? receipt : await context.GetCashShopCoinGrantByReferenceAsync(reference).ConfigureAwait(false);
        if(uncertain != null)
        {
            var proof = ReadRemovalReceipt(uncertain.Reason);
            // The removal receipt must match account, operation, attribution, login and reference,
            // with a zero amount and an applied time.
            if(proof is not { } || proof.Intent.AccountId != account.GetId() || proof.Intent.OperationId != operationId ||
                proof.Intent.Attribution != attribution || proof.Intent.LoginName != account.LoginName.Trim().ToUpperInvariant() ||
                uncertain.AccountId != account.GetId() || uncertain.Reference != reference || uncertain.Amount != 0 ||
                uncertain.AppliedAt is null) return new(VipWalletFailure.Conflict);
            if(tracked.ContainsKey(operationId) && !await TrySaveAsync(save, operationId).ConfigureAwait(false))
                return new(VipWalletFailure.Pending);
            tracked.Remove(operationId);
            return ConfirmRemoval(proof.Intent, nowUtc);
        }
        if(tracked.Count > 0) return new(VipWalletFailure.Pending);
        // The active purchase receipt defines which grants a removal may end.
        var owned = await ReadActiveOwnedAsync(context, account, nowUtc).ConfigureAwait(false);
        VipRemovalIntent intent;
        lock(store.SyncRoot)
        {
            // An id already used for a purchase intent or payment cannot be reused for a removal.
            if(store.Data.WalletIntents.ContainsKey(operationId) || store.Data.Payments.ContainsKey(operationId))
                return new(VipWalletFailure.Conflict);
            if(store.Data.RemovalIntents.TryGetValue(operationId, out var existing))
            {
                if(existing.AccountId != account.GetId() || existing.Attribution != attribution)
                    return new(VipWalletFailure.Conflict);
                intent = existing;
            }
            else
            {
                // With no active wallet-owned VIP, a new removal is refused as Conflict and no
                // intent is stored.
                if(owned is null) return new(VipWalletFailure.Conflict);
                intent = new(account.GetId(), operationId, account.LoginName.Trim().ToUpperInvariant(),
                    attribution, nowUtc, owned.GrantIds.ToList());
                store.Data.RemovalIntents.Add(operationId, intent);
            }
            // The active receipt's grants must equal the intent's as a set. If a new purchase
            // happened between attempts, the ids differ and the result is Conflict.
            if(owned is null || !owned.GrantIds.ToHashSet().SetEquals(intent.GrantIds))
                return new(VipWalletFailure.Conflict);
            store.Save();
        }
        // Ends all of the intent's grants now, including ones already expired.
        foreach(var grant in account.AttributeGrants.Where(value => intent.GrantIds.Contains(value.GetId())))
            grant.ValidUntil = nowUtc;
        // A zero-amount row serves only as the durable receipt of the removal; it moves no coins.
        var receiptGrant = context.CreateNew<CashShopCoinGrant>();
        receiptGrant.AccountId = account.GetId(); receiptGrant.CoinType = CashShopCoinType.VipCash;
        receiptGrant.Amount = 0; receiptGrant.CreatedAt = nowUtc; receiptGrant.AppliedAt = nowUtc;
        receiptGrant.Reference = reference;
        receiptGrant.Reason = JsonSerializer.Serialize(new VipRemovalReceipt("vip-remove-v1", intent));
        tracked.Add(operationId, receiptGrant);
        if(!await TrySaveAsync(save, operationId).ConfigureAwait(false)) return new(VipWalletFailure.Pending);
        tracked.Remove(operationId);
        return ConfirmRemoval(intent, nowUtc);
    }
    /// <summary>
    /// Idempotent like ConfirmProof: the audit entry is added only when the operation is first
    /// recorded as removed.
    /// </summary>
    private VipWalletResult ConfirmRemoval(VipRemovalIntent intent, DateTime nowUtc)
    {
        lock(store.SyncRoot)
        {
            if(store.Data.RemovedOperations.Add(intent.OperationId)) store.Data.Audit.Add(new(nowUtc, intent.LoginName,
                "remove", intent.Attribution.Actor, intent.Attribution.Reason));
            // Clears the projections only if ownership still matches the removed grants, so a
            // later purchase's projection survives.
            if(store.Data.OwnedGrants.TryGetValue(intent.LoginName, out var current) &&
                current.ToHashSet().SetEquals(intent.GrantIds))
            {
                store.Data.OwnedGrants.Remove(intent.LoginName);
                store.Data.Memberships.Remove(intent.LoginName);
                store.Data.WalletReferences.Remove(intent.LoginName);
            }
            // A failed save is logged and returns Pending so the projection can be retried.
            try { store.Save(); }
            catch(Exception ex)
            {
                logger.LogError(ex, "VIP removal {OperationId} is committed but its shared-state projection needs retry.",
                    intent.OperationId);
                return new(VipWalletFailure.Pending);
            }
        }
        return new(VipWalletFailure.Applied);
    }
}
