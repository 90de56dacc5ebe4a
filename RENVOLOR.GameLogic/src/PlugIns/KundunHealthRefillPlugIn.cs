/*
 * Periodically tops up the health of living monsters with one configured number, on every map
 * whose definition spawns that number. Each run of ExecuteTaskAsync adds a per-second amount once
 * a second has passed and a larger per-interval amount once the interval has elapsed, then passes
 * the total to Refill for each map. Both due times are instance fields, so the schedule lasts as
 * long as the plug-in object. ForceStart makes the next run add the per-second amount.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.InteropServices;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// The configuration of the plug-in <see cref="KundunHealthRefillPlugIn"/>.
/// </summary>
public class KundunHealthRefillConfiguration
{
    /// <summary>
    /// Monster number whose health will be restored.
    /// </summary>
    [Display(Name = nameof(PlugInResources.KundunHealthRefillConfiguration_MonsterNumber_Caption), Description = nameof(PlugInResources.KundunHealthRefillConfiguration_MonsterNumber_Description), ResourceType = typeof(PlugInResources))]
    public short MonsterNumber { get; set; } = 275;

    /// <summary>
    /// Health restored every second to <see cref="MonsterNumber"/> monsters.
    /// </summary>
    [Display(Name = nameof(PlugInResources.KundunHealthRefillConfiguration_HealthPerSecond_Caption), Description = nameof(PlugInResources.KundunHealthRefillConfiguration_HealthPerSecond_Description), ResourceType = typeof(PlugInResources))]
    public int HealthPerSecond { get; set; } = 400;

    /// <summary>
    /// Additional health restored every interval to <see cref="MonsterNumber"/> monsters.
    /// </summary>
    [Display(Name = nameof(PlugInResources.KundunHealthRefillConfiguration_HealthPerInterval_Caption), Description = nameof(PlugInResources.KundunHealthRefillConfiguration_HealthPerInterval_Description), ResourceType = typeof(PlugInResources))]
    public int HealthPerInterval { get; set; } = 15000;

    /// <summary>
    /// Defines how often <see cref="HealthPerInterval"/> is restored.
    /// </summary>
    [Display(Name = nameof(PlugInResources.KundunHealthRefillConfiguration_Interval_Caption), Description = nameof(PlugInResources.KundunHealthRefillConfiguration_Interval_Description), ResourceType = typeof(PlugInResources))]
    public TimeSpan Interval { get; set; } = TimeSpan.FromMinutes(10);
}

/// <summary>
/// Restores health of the configured monsters.
/// </summary>
[PlugIn]
[Display(Name = nameof(PlugInResources.KundunHealthRefillPlugIn_Name), Description = nameof(PlugInResources.KundunHealthRefillPlugIn_Description), ResourceType = typeof(PlugInResources))]
[Guid("C0A28D0E-E3A3-4A7C-AF10-500F46982379")]
public class KundunHealthRefillPlugIn : IPeriodicTaskPlugIn, ISupportCustomConfiguration<KundunHealthRefillConfiguration>, ISupportDefaultCustomConfiguration
{
    private static readonly TimeSpan Second = TimeSpan.FromSeconds(1);
    /// <summary>
    /// MinValue means the very first run always adds the per-second amount.
    /// </summary>
    private DateTime _nextSecondUtc = DateTime.MinValue;
    private DateTime _nextIntervalUtc = DateTime.MinValue;

    /// <inheritdoc />
    public KundunHealthRefillConfiguration Configuration { get; set; } = default!;

    /// <inheritdoc />
    public object? CreateDefaultConfig()
        => new KundunHealthRefillConfiguration();

    /// <inheritdoc />
    public async ValueTask ExecuteTaskAsync(GameContext gameContext)
    {
        var now = DateTime.UtcNow;
        // A missing configuration is replaced by the defaults and stored, so later runs reuse the
        // same object.
        var configuration = this.Configuration ?? (this.Configuration = new KundunHealthRefillConfiguration());
        // The first run only arms the interval timer. With the default 10 minutes, a first run at
        // time T grants the interval amount at T + 10 minutes or later, not at once.
        if (this._nextIntervalUtc == DateTime.MinValue)
        {
            this._nextIntervalUtc = now + configuration.Interval;
        }

        var amount = 0;
        if (now >= this._nextSecondUtc)
        {
            // The next due time counts from now rather than from the previous due time, so a late
            // run shifts the schedule and missed seconds are not made up.
            this._nextSecondUtc = now + Second;
            amount += configuration.HealthPerSecond;
        }

        // Without the positive check, an Interval of zero would set the due time to now at the
        // first run and grant the interval amount on every run.
        if (configuration.Interval > TimeSpan.Zero && now >= this._nextIntervalUtc)
        {
            this._nextIntervalUtc = now + configuration.Interval;
            amount += configuration.HealthPerInterval;
        }

        // Nothing is due, or the configured amounts add up to zero or less, so the maps are not
        // enumerated.
        if (amount <= 0)
        {
            return;
        }

        foreach (var map in await gameContext.GetMapsAsync().ConfigureAwait(false))
        {
            Refill(map, configuration.MonsterNumber, amount);
        }
    }

    /// <summary>
    /// Forces the next per-second execution.
    /// </summary>
    public void ForceStart()
        => this._nextSecondUtc = DateTime.UtcNow;

    internal static int Refill(GameMap map, short monsterNumber, int amount)
    {
        // A null definition or spawn list counts as not spawning the monster, so such maps are
        // skipped.
        if (map.IsTornDown || map.Definition?.MonsterSpawns?.Any(spawn => spawn.MonsterDefinition?.Number == monsterNumber) != true)
        {
            return 0;
        }

        var restored = 0;
        foreach (var npc in map.GetAttackableNpcs().Where(npc => npc.Definition?.Number == monsterNumber && npc.IsAlive))
        {
            // Returns the summed health actually restored; ExecuteTaskAsync ignores this total.
            restored += npc.RestoreHealth(amount);
        }

        return restored;
    }
}
