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
