/*
 * Immutable totals of the passive bonuses that TalismanEngine.EvaluateBagBonuses computes for one
 * inventory, together with the distinct magic effect numbers to grant.
 */
using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic.PlugIns.Talismans;

public sealed record TalismanBagSummary(
    int TalismanCount,
    float BonusExpPercent,
    float BonusZenPercent,
    int BonusDamage,
    int BonusDefense,
    int BonusMaxHp,
    int BonusAttackSpeed,
    float CriticalChancePercent,
    IReadOnlyList<short> GrantedEffectNumbers)
{
    /// <summary>
    /// Granted effect numbers are not considered, so a summary that only grants effects reports
    /// false here.
    /// </summary>
    public bool HasAnyStatBonus =>
        BonusExpPercent > 0f
        || BonusZenPercent > 0f
        || BonusDamage > 0
        || BonusDefense > 0
        || BonusMaxHp > 0
        || BonusAttackSpeed > 0
        || CriticalChancePercent > 0f;
}
