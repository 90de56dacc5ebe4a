namespace RENVOLOR.GameLogic.PlugIns.Marriage;

/// <summary>
/// Returns how a marriage action turned out.
/// </summary>
public enum MarriageActionResult
{
    /// <summary>
    /// Success is 0. Inserting a result shifts the numbers of all later ones.
    /// </summary>
    Success,
    Disabled,
    InvalidTarget,
    AlreadyMarried,
    NotMarried,
    LevelTooLow,
    NotAtCeremonyLocation,
    NotEnoughZen,
    CooldownActive,
    NoPendingProposal,
    InvalidTitle,
    ProposalTooSoon,
    TargetHasProposal
}
