/*
 * Keeps per-account cumulative top-up totals, claimed milestone steps, pending goods and a short
 * history inside a shared store. Every change to that state happens under Store.Lock and is
 * followed by Store.Changed, so a later save can persist it; nothing here writes the file.
 * RecordTopUp adds a ledger credit at most once per reference and reports the unclaimed steps the
 * new total passed. Claim then checks the total, marks the step claimed and builds a coin grant
 * plus an owed goods entry. TakeOwed hands pending goods to a deliverer, and ReturnOwed puts back
 * whatever could not be delivered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENVOLOR.GameLogic.PlugIns.GiftCodes;
using RENVOLOR.GameLogic.PlugIns.Missions;

namespace RENVOLOR.GameLogic.PlugIns.TopUpMilestones;

/// <summary>Cumulative-VND milestone rewards fed by account top-up credits.</summary>
public sealed class TopUpMilestoneEngine
{
    /// <summary>
    /// Label the plug-in passes to the mission coin granter when it grants a claim's coins.
    /// </summary>
    public const string GrantedBy = "RENVOLOR top-up milestones";
    /// <summary>Cap on retained history entries per account.</summary>
    public const int MaxHistoryPerAccount = 50;

    /// <summary>
    /// The enabled flag only gates Claim and the CanClaim flag in snapshots; RecordTopUp keeps
    /// adding credits while it is false.
    /// </summary>
    public TopUpMilestoneEngine(TopUpMilestonesConfiguration configuration, TopUpMilestoneStore store, bool enabled = true)
    {
        Configuration = configuration;
        Store = store;
        Enabled = enabled;
    }

    public TopUpMilestonesConfiguration Configuration { get; }

    public TopUpMilestoneStore Store { get; }

    /// <summary>Whether milestone claims are accepted.</summary>
    public bool Enabled { get; }

    public TimeZoneInfo TimeZone => RenvolorStateStore.ResolveTimeZone(Configuration.TimeZone);

    /// <summary>Valid steps sorted by ascending threshold.</summary>
    public IReadOnlyList<TopUpMilestoneStep> OrderedSteps()
        => Configuration.Steps.Where(s => !string.IsNullOrWhiteSpace(s.Id) && s.ThresholdVnd > 0).OrderBy(s => s.ThresholdVnd).ToList();

    /// <summary>
    /// Folds one ledger credit row into the account's running total and returns any steps the growth
    /// crossed. Idempotent per ledger reference; returns an unapplied outcome when the reference was
    /// already credited.
    /// </summary>
    public TopUpCreditOutcome RecordTopUp(string loginName, long amountVnd, string reference, string? note, DateTime nowUtc)
    {
        // Invalid input leaves the store untouched, and the outcome reports a total of 0 rather
        // than the account's real total.
        if (string.IsNullOrWhiteSpace(loginName) || amountVnd <= 0 || string.IsNullOrWhiteSpace(reference))
        {
            return new TopUpCreditOutcome(false, 0, Array.Empty<TopUpMilestoneStep>());
        }

        // Each public method keys accounts by the trimmed, invariant-lowercased login, so "Alice "
        // and "alice" share one account.
        string lower = loginName.Trim().ToLowerInvariant();
        string normalizedReference = reference.Trim();

        lock (Store.Lock)
        {
            TopUpAccountState account = GetOrCreateAccountLocked(lower);
            // Add both checks and records the reference. A replayed ledger row returns false here,
            // leaves the total unchanged and reports the current total.
            if (!account.CreditedReferences.Add(normalizedReference))
            {
                return new TopUpCreditOutcome(false, account.TotalVnd, Array.Empty<TopUpMilestoneStep>());
            }

            long previous = account.TotalVnd;
            long next = previous + amountVnd;
            account.TotalVnd = next;
            // History is kept newest first at index 0, which is why TrimHistory cuts from the
            // tail.
            account.History.Insert(0, new TopUpHistoryEntry
            {
                AtUtc = nowUtc,
                Kind = "topup",
                AmountVnd = amountVnd,
                Detail = string.IsNullOrWhiteSpace(note) ? normalizedReference : note.Trim(),
            });
            TrimHistory(account);

            // A step counts as crossed when its threshold lies in the half-open range (previous,
            // next]. For example, previous 90,000 plus a 20,000 credit gives next 110,000. That
            // crosses steps at 100,000 and 110,000 but not the one at 90,000, which was already
            // reached. Crossed steps are only reported here, not marked claimed.
            var crossed = OrderedSteps()
                .Where(s => s.ThresholdVnd > previous && s.ThresholdVnd <= next && !account.ClaimedStepIds.Contains(s.Id))
                .ToList();

            Store.Changed();
            return new TopUpCreditOutcome(true, next, crossed);
        }
    }

    /// <summary>
    /// Grants the web claim: validates eligibility, marks the step claimed, queues reward goods to
    /// <see cref="TopUpAccountState.Owed"/> and returns the plan for the caller to deliver.
    /// </summary>
    public TopUpClaimOutcome Claim(string loginName, string stepId, DateTime nowUtc)
    {
        // The Disabled check comes before input validation and step lookup.
        if (!Enabled)
        {
            return new TopUpClaimOutcome(TopUpClaimResult.Disabled, null, null, null);
        }

        // Blank input is reported as StepNotFound, not as a separate error.
        if (string.IsNullOrWhiteSpace(loginName) || string.IsNullOrWhiteSpace(stepId))
        {
            return new TopUpClaimOutcome(TopUpClaimResult.StepNotFound, null, null, null);
        }

        // Only steps that pass OrderedSteps' validity filter can be found. Matching ignores case
        // on the trimmed id, and with duplicate ids the lowest threshold wins. From here on the
        // configured step.Id is used, not the caller's spelling.
        TopUpMilestoneStep? step = OrderedSteps().FirstOrDefault(s => string.Equals(s.Id, stepId.Trim(), StringComparison.OrdinalIgnoreCase));
        if (step is null)
        {
            return new TopUpClaimOutcome(TopUpClaimResult.StepNotFound, null, null, null);
        }

        string lower = loginName.Trim().ToLowerInvariant();

        lock (Store.Lock)
        {
            TopUpAccountState account = GetOrCreateAccountLocked(lower);
            // Eligibility uses the current total, so reaching the threshold exactly is enough, and
            // it does not matter whether RecordTopUp ever reported the step as crossed.
            if (account.TotalVnd < step.ThresholdVnd)
            {
                return new TopUpClaimOutcome(TopUpClaimResult.NotReached, step, null, null);
            }

            // Add marks the step claimed atomically under the lock. From this point the claim is
            // committed, even if the caller later fails to deliver the coins or goods.
            if (!account.ClaimedStepIds.Add(step.Id))
            {
                return new TopUpClaimOutcome(TopUpClaimResult.AlreadyClaimed, step, null, null);
            }

            // This reference is deterministic per account and step. The coin grant and the owed
            // entry share it, and ReturnOwed deduplicates by it.
            string reference = "topup-milestone:" + lower + ":" + step.Id;
            // The coin grant is only built and returned here; the caller has to execute it.
            CoinGrant? coinGrant = step.Coins > 0
                ? new CoinGrant(lower, step.CoinType, step.Coins, $"Top-up milestone {step.ThresholdVnd:N0} VND ({step.Id})", reference)
                : null;

            GiftCodeOwedReward? owed = null;
            // Zen below zero is clamped to 0, and items with Quantity of zero or less are dropped.
            // For example, Zen -5 with one item of quantity 2 gives Zen 0 and one item of count 2.
            if (step.Zen > 0 || step.Items.Count > 0)
            {
                owed = new GiftCodeOwedReward
                {
                    Reference = reference,
                    Code = step.Id,
                    Zen = Math.Max(0, step.Zen),
                    Items = step.Items.Where(i => i.Quantity > 0).Select(i => new GiftCodeItem
                    {
                        Group = i.Group,
                        Number = i.Number,
                        Level = i.Level,
                        OptionLevel = i.OptionLevel,
                        Luck = i.WithLuck,
                        Skill = i.WithSkill,
                        Count = i.Quantity,
                    }).ToList(),
                };
                // Goods wait in Owed until TakeOwed removes them, so they survive until a
                // successful delivery.
                account.Owed.Add(owed);
            }

            // Claim entries carry amount 0 and the step id as detail, unlike top-up entries.
            account.History.Insert(0, new TopUpHistoryEntry
            {
                AtUtc = nowUtc,
                Kind = "claim",
                AmountVnd = 0,
                Detail = step.Id,
            });
            TrimHistory(account);
            Store.Changed();

            return new TopUpClaimOutcome(TopUpClaimResult.Ok, step, coinGrant, owed);
        }
    }

    /// <summary>Progress rows plus history for the dashboard snapshot.</summary>
    public (long TotalVnd, long? NextThresholdVnd, IReadOnlyList<TopUpStepProgress> Steps, IReadOnlyList<GiftCodeOwedReward> Owed, IReadOnlyList<TopUpHistoryEntry> History) SnapshotFor(string loginName)
    {
        string lower = loginName.Trim().ToLowerInvariant();
        // Steps are read from the configuration outside the lock, since they are not part of the
        // store.
        IReadOnlyList<TopUpMilestoneStep> steps = OrderedSteps();

        lock (Store.Lock)
        {
            // An unknown account is read as a throwaway empty state that is never added to the
            // store, so snapshots never mark the store changed.
            TopUpAccountState account = Store.Data.Accounts.TryGetValue(lower, out TopUpAccountState? existing)
                ? existing
                : new TopUpAccountState();
            long total = account.TotalVnd;

            var progress = steps.Select(s =>
            {
                bool reached = total >= s.ThresholdVnd;
                bool claimed = account.ClaimedStepIds.Contains(s.Id);
                // CanClaim mirrors Claim's checks: enabled, threshold reached and not yet claimed.
                return new TopUpStepProgress(s, reached, claimed, Enabled && reached && !claimed);
            }).ToList();

            // The next threshold is the first unreached step in ascending order. With total
            // 150,000 and steps 100,000, 200,000 and 500,000, it is 200,000. It is null when every
            // step is reached or none is valid.
            long? next = progress.FirstOrDefault(p => !p.Reached)?.Step.ThresholdVnd;
            // The lists are copied, so callers can read them after the lock is released.
            return (total, next, progress, account.Owed.ToList(), account.History.ToList());
        }
    }

    /// <summary>Takes all waiting rewards for delivery (move them back with <see cref="ReturnOwed"/> if
    /// the bag is full).</summary>
    public List<GiftCodeOwedReward> TakeOwed(string loginName)
    {
        string lower = loginName.Trim().ToLowerInvariant();
        lock (Store.Lock)
        {
            // A missing account or an empty list returns a new empty list without marking the
            // store changed.
            if (!Store.Data.Accounts.TryGetValue(lower, out TopUpAccountState? account) || account.Owed.Count == 0)
            {
                return [];
            }

            // The list is copied and then emptied, so the caller owns these rewards. Anything it
            // cannot deliver must come back through ReturnOwed.
            List<GiftCodeOwedReward> taken = account.Owed.ToList();
            account.Owed.Clear();
            Store.Changed();
            return taken;
        }
    }

    /// <summary>Puts undelivered rewards back into the owed list.</summary>
    public void ReturnOwed(string loginName, IReadOnlyCollection<GiftCodeOwedReward> rewards)
    {
        // An empty batch returns before the lock, so no account is created.
        if (rewards.Count == 0)
        {
            return;
        }

        string lower = loginName.Trim().ToLowerInvariant();
        lock (Store.Lock)
        {
            TopUpAccountState account = GetOrCreateAccountLocked(lower);
            // Rewards are deduplicated by Reference with ordinal comparison, both against entries
            // already waiting and within the batch itself.
            var existing = account.Owed.Select(o => o.Reference).ToHashSet(StringComparer.Ordinal);
            foreach (GiftCodeOwedReward reward in rewards)
            {
                if (existing.Add(reward.Reference))
                {
                    account.Owed.Add(reward);
                }
            }
            Store.Changed();
        }
    }

    private static void TrimHistory(TopUpAccountState account)
    {
        if (account.History.Count > MaxHistoryPerAccount)
        {
            // Keeps the first 50 entries, the newest ones. With 52 entries, the 2 entries from
            // index 50 on are removed.
            account.History.RemoveRange(MaxHistoryPerAccount, account.History.Count - MaxHistoryPerAccount);
        }
    }

    /// <summary>
    /// The caller must already hold Store.Lock. Creating a new account marks the store changed even
    /// if nothing else is written.
    /// </summary>
    private TopUpAccountState GetOrCreateAccountLocked(string lowerLogin)
    {
        if (!Store.Data.Accounts.TryGetValue(lowerLogin, out TopUpAccountState? account))
        {
            account = new TopUpAccountState();
            Store.Data.Accounts[lowerLogin] = account;
            Store.Changed();
        }

        return account;
    }
}
