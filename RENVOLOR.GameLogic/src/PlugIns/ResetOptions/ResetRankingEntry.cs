/*
 * Holds one ranked row of a monthly or relife ranking, for public output.
 */
namespace RENVOLOR.GameLogic.PlugIns.ResetOptions;

public sealed record ResetRankingEntry(int Rank, string CharacterId, string Name, int Class, int Value, int Resets, int Relifes);
