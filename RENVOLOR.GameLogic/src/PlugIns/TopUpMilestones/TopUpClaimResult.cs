using RENVOLOR.GameLogic.PlugIns.GiftCodes;
using RENVOLOR.GameLogic.PlugIns.Missions;

namespace RENVOLOR.GameLogic.PlugIns.TopUpMilestones;

/// <summary>Idempotent credit outcome from <see cref="TopUpMilestonesService"/>.</summary>
/// <param name="Recorded">True only when this transaction changed this account's ledger.</param>
/// <param name="NewTotalVnd">Current account total after the call.</param>
/// <param name="NewlyUnlockedSteps">Definition-ordered tiers newly crossed by this call.</param>
public sealed record TopUpCreditOutcome(bool Recorded, long NewTotalVnd, IReadOnlyList<TopUpMilestoneStep> NewlyUnlockedSteps);

/// <summary>Claim result with the delivered step and rewards, if any.</summary>
public sealed record TopUpClaimOutcome(
    TopUpClaimResult Result,
    TopUpMilestoneStep? Step,
    CoinGrant? CoinGrant,
    GiftCodeOwedReward? OwedReward);

/// <summary>
/// The result of claiming a top-up milestone step.
/// </summary>
public enum TopUpClaimResult
{
    /// <summary>The step is claimed now and its rewards are delivered.</summary>
    Ok,

    /// <summary>The milestones are switched off.</summary>
    Disabled,

    /// <summary>No step has the id.</summary>
    StepNotFound,

    /// <summary>The account's total top-up hasn't reached the step yet.</summary>
    NotReached,

    /// <summary>The step was claimed before.</summary>
    AlreadyClaimed,

    /// <summary>The name the website's callers use for <see cref="Ok"/>.</summary>
    Claimed = Ok,

    /// <summary>The name the website's callers use for <see cref="NotReached"/>.</summary>
    NotEligible = NotReached,
}
