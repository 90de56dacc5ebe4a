/*
 * Zen cost, success rate on a 0–10,000 scale, and an operation token.
 */
namespace RENVOLOR.GameLogic.PlugIns.SeasonNineSystems;

public readonly record struct PentagramTerms(int Zen, int SuccessRate, uint Token);
