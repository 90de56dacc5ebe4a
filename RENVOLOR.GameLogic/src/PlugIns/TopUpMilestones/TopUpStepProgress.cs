namespace RENVOLOR.GameLogic.PlugIns.TopUpMilestones;

/// <summary>
/// Progress of one account on one milestone step.
/// </summary>
public sealed record TopUpStepProgress(TopUpMilestoneStep Step, bool Reached, bool Claimed, bool Claimable);
