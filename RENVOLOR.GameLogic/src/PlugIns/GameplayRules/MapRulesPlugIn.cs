/*
 * Applies per-map rules from MapRulesConfiguration to PvP attacks, PK penalties, experience and
 * drops. Every hook looks up the rule for a map number through FindRule, which yields nothing
 * unless the configuration is enabled and has entries; a map without a rule keeps default
 * behaviour. The static Get and GetDropModifiers let code outside the plugin hooks reach the
 * active instance and the drop multipliers of a player's current map.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.GameplayRules;

/// <summary>
/// Per-map overrides for PvP, PK penalty, experience, item drop and zen drop.
/// </summary>
[PlugIn]
[Display(Name = "Per-map gameplay rules", Description = "Overrides PvP, PK penalty, EXP, item drop, and zen drop percentages per map.")]
[Guid("2E6F3A91-8D4B-4C7E-9A15-6B8D0E4C1F32")]
public sealed class MapRulesPlugIn :
    IFeaturePlugIn,
    IPlayerAttackRestrictionPlugIn,
    IPlayerKillPenaltyExemptionPlugIn,
    IExperienceCalculationPlugIn,
    ISupportCustomConfiguration<MapRulesConfiguration>,
    ISupportDefaultCustomConfiguration
{
    public MapRulesConfiguration? Configuration { get; set; }

    public static MapRulesPlugIn? Get(IGameContext? gameContext)
    {
        if (gameContext is null) return null;
        // The feature plugin lookup is tried first, then the active experience calculation
        // plugins.
        return gameContext.FeaturePlugIns.GetPlugIn<MapRulesPlugIn>()
            ?? gameContext.PlugInManager.GetActivePlugInsOf<IExperienceCalculationPlugIn>().OfType<MapRulesPlugIn>().FirstOrDefault();
    }

    /// <summary>Returns the item drop and zen drop multipliers of the player's current map.</summary>
    public static (double, double) GetDropModifiers(Player? player)
    {
        GameMapDefinition? map = player?.CurrentMap?.Definition;
        if (map is null) return (1d, 1d);
        // No active plugin, or no rule for the map, gives the neutral multipliers (1, 1).
        MapRuleEntry? rule = Get(player!.GameContext)?.FindRule(map.Number);
        if (rule is null) return (1d, 1d);
        return (PercentToMultiplier(rule.ItemDropBonusPercent), PercentToMultiplier(rule.ZenDropBonusPercent));
    }

    /// <summary>
    /// For example, 50 gives 1.5 and -50 gives 0.5, while -95 would give 0.05 and is raised to the
    /// floor of 0.1.
    /// </summary>
    public static double PercentToMultiplier(int bonusPercent) => Math.Max(0.1, (100d + bonusPercent) / 100d);

    public MapRuleEntry? FindRule(short mapNumber)
    {
        MapRulesConfiguration? c = Configuration;
        if (c is null || !c.Enabled || c.Rules is not { Count: > 0 } rules) return null;
        // When several entries share a map number, the first one wins.
        return rules.FirstOrDefault(r => r.MapNumber == mapNumber);
    }

    public object CreateDefaultConfig() => new MapRulesConfiguration();

    public void CheckAttack(Player attacker, Player defender, CancelEventArgs eventArgs)
    {
        ArgumentNullException.ThrowIfNull(eventArgs);
        // Whether PvP is allowed follows the defender's map, while the PK penalty check below
        // follows the attacker's map.
        GameMapDefinition? map = defender.CurrentMap?.Definition;
        if (map is null) return;
        MapRuleEntry? rule = FindRule(map.Number);
        if (rule is not null && !rule.PvpEnabled)
            eventArgs.Cancel = true;
    }

    public void CheckExemption(Player attacker, Player defender, PlayerKillPenaltyExemptionArgs eventArgs)
    {
        ArgumentNullException.ThrowIfNull(eventArgs);
        GameMapDefinition? map = attacker.CurrentMap?.Definition;
        if (map is null) return;
        MapRuleEntry? rule = FindRule(map.Number);
        if (rule is not null && !rule.PkPenaltyEnabled)
            eventArgs.IsExempted = true;
    }

    public ValueTask CalculateExperienceAsync(Player player, ExperienceCalculationArgs args)
    {
        ArgumentNullException.ThrowIfNull(args);
        GameMapDefinition? map = player.CurrentMap?.Definition;
        if (map is null) return ValueTask.CompletedTask;
        MapRuleEntry? rule = FindRule(map.Number);
        // For example, a bonus of 20 multiplies experience by 1.2; a bonus of 0 is skipped since
        // its multiplier would be 1.
        if (rule is not null && rule.ExpBonusPercent != 0)
            args.Experience *= PercentToMultiplier(rule.ExpBonusPercent);
        return ValueTask.CompletedTask;
    }
}
