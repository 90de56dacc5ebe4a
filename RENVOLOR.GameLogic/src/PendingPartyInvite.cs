using System;
using RENVOLOR.GameLogic.Offline;

namespace RENVOLOR.GameLogic;

/// <summary>Tracks a player who has requested an invite to an offline player's party.</summary>
/// <param name="Requester">The player requesting to join.</param>
/// <param name="AcceptAtUtc">When the owner should accept the request.</param>
internal sealed record PendingPartyInvite(
    Player Requester,
    DateTime AcceptAtUtc);
