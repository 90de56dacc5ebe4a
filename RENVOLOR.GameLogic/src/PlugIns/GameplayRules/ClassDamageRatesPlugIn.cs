/*
 * Applies configured damage limits to a single hit. ApplyDamageLimits finds the player behind the
 * attack and reads the configuration of that player's game context. When enabled, it scales damage
 * down for PvP and on map 30, rounds the result to at least 1, and caps it. ClassDamageRateEntry
 * holds per-class PvP and PvM percents, each defaulting to 100.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.PlugIns;
namespace RENVOLOR.GameLogic.PlugIns.GameplayRules;

public sealed class ClassDamageRateEntry
{
    public byte ClassLine { get; set; }
    public string NameEn { get; set; } = string.Empty;
    public string NameVi { get; set; } = string.Empty;

    public int PvpDamagePercent { get; set; } = 100;

    public int PvmDamagePercent { get; set; } = 100;
}

public sealed class CombatLimitsConfiguration
{
    public bool Enabled { get; set; }

    /// <summary>
    /// 0 means no cap.
    /// </summary>
    [Range(0, 100000000)]
    public int MaxDamagePerHit { get; set; }

    /// <summary>
    /// Each reduction is a percent taken off the damage, and the multiplier is clamped so at least
    /// 5% of the damage remains.
    /// </summary>
    [Range(0, 95)]
    public int PvpDamageReductionPercent { get; set; }

    [Range(0, 95)]
    public int CastleSiegeDamageReductionPercent { get; set; }
}

[PlugIn]
[Display(
    Name = "Combat damage limits",
    Description = "Caps maximum hit damage and applies PvP and Castle Siege damage reductions.")]
[Guid("4A8D5E12-6C7F-4D90-B123-8F5E0A2C9D41")]
public sealed class CombatLimitsPlugIn : IFeaturePlugIn, ISupportCustomConfiguration<CombatLimitsConfiguration>, ISupportDefaultCustomConfiguration
{
    private const short ValleyOfLorenMapNumber = 30;

    public CombatLimitsConfiguration? Configuration { get; set; }

    public static int ApplyDamageLimits(IAttacker attacker, IAttackable defender, bool isPvp, int damage)
    {
        if (damage <= 0)
            return damage;

        // The player is the attacker, else a surrogate's owner, else the defender. If none is
        // found, the damage passes through unchanged.
        var player = attacker as Player
            ?? (attacker as IPlayerSurrogate)?.Owner
            ?? defender as Player;
        var config = player?.GameContext.FeaturePlugIns.GetPlugIn<CombatLimitsPlugIn>()?.Configuration;
        if (config is null || !config.Enabled)
            return damage;

        double result = damage;
        if (isPvp && config.PvpDamageReductionPercent > 0)
        {
            var pvpMult = Math.Clamp(1d - config.PvpDamageReductionPercent / 100d, 0.05, 1.0);
            result *= pvpMult;
        }

        // When checking for the siege map, the defender's map takes priority over the resolved
        // player's map.
        var mapNumber = (defender as Player)?.CurrentMap?.Definition?.Number
            ?? player?.CurrentMap?.Definition?.Number;
        if (mapNumber == ValleyOfLorenMapNumber && config.CastleSiegeDamageReductionPercent > 0)
        {
            var siegeMult = Math.Clamp(1d - config.CastleSiegeDamageReductionPercent / 100d, 0.05, 1.0);
            result *= siegeMult;
        }

        // Example: 1000 damage with 30% PvP and 20% siege reductions gives 1000 × 0.7 × 0.8 = 560,
        // and a cap of 500 then returns 500. Non-positive damage returns earlier and is never
        // raised to 1.
        var final = Math.Max(1, (int)Math.Round(result));
        if (config.MaxDamagePerHit > 0 && final > config.MaxDamagePerHit)
            final = config.MaxDamagePerHit;

        return final;
    }

    public object CreateDefaultConfig() => new CombatLimitsConfiguration();
}
