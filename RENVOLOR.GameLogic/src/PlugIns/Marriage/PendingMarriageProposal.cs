/*
 * A proposal from proposer to target, carrying the proposer's login and a UTC expiry.
 */
namespace RENVOLOR.GameLogic.PlugIns.Marriage;

public sealed record PendingMarriageProposal(
    string ProposerName,
    string ProposerLogin,
    string TargetName,
    DateTime ExpiresAtUtc);
