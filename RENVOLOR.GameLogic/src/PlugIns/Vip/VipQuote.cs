/*
 * Pairs a rule result with a plan that defaults to null.
 */
namespace RENVOLOR.GameLogic.PlugIns.Vip;

public sealed record VipQuote(VipRuleResult Result, VipPurchasePlan? Plan = null)
{
    public VipRuleResult Result { get; init; } = Result;
    public VipPurchasePlan? Plan { get; init; } = Plan;
}
