/*
 * Tells the website what just happened after an action.
 */
namespace RENVOLOR.GameLogic.PlugIns.Community;

public sealed record CommunityStateEvent(
    string Type,
    string? Result = null,
    int Coins = 0,
    string? EventId = null);
