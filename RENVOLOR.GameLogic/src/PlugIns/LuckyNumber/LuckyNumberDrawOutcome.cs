/*
 * Result of one draw: its date key, the drawn number and the list of winners.
 */
namespace RENVOLOR.GameLogic.PlugIns.LuckyNumber;

public sealed record LuckyNumberDrawOutcome(
    string DateKey,
    int DrawnNumber,
    IReadOnlyList<LuckyNumberWinnerEntry> Winners);
