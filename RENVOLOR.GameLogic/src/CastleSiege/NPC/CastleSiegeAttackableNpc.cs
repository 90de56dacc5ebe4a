using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.NPC;

namespace RENVOLOR.GameLogic.CastleSiege.NPC;

/// <summary>
/// A defense structure of the castle which can be attacked: a gate or a statue.
/// Its maximum health comes from its upgrade level, not from its monster definition.
/// </summary>
public class CastleSiegeAttackableNpc : AttackableNpcBase
{
    private readonly int maximumHealth;

    /// <summary>
    /// Initializes a new instance of the <see cref="CastleSiegeAttackableNpc"/> class.
    /// </summary>
    /// <param name="spawnInfo">The spawn information.</param>
    /// <param name="stats">The monster definition.</param>
    /// <param name="map">The map.</param>
    /// <param name="maximumHealth">The maximum health.</param>
    /// <param name="currentHealth">The health with which it spawns.</param>
    /// <param name="plugInManager">The plug-in manager, whose plug-ins learn of hits and deaths.</param>
    public CastleSiegeAttackableNpc(MonsterSpawnArea spawnInfo, MonsterDefinition stats, GameMap map, int maximumHealth, int currentHealth, RENVOLOR.PlugIns.PlugInManager? plugInManager = null)
        : base(spawnInfo, stats, map, plugInManager: plugInManager)
    {
        this.maximumHealth = maximumHealth;
        this.SpawnHealth = currentHealth;
    }

    /// <summary>
    /// Gets the maximum health.
    /// </summary>
    public int MaximumHealth => this.maximumHealth;

    private int SpawnHealth { get; }

    /// <inheritdoc />
    public override void Initialize()
    {
        base.Initialize();
        this.Attributes[Stats.CurrentHealth] = Math.Clamp(this.SpawnHealth, 1, this.maximumHealth);
    }

    /// <summary>
    /// Restores the full health.
    /// </summary>
    public void RestoreFullHealth()
    {
        this.Attributes[Stats.CurrentHealth] = this.maximumHealth;
        this.IsAlive = true;
    }

    /// <summary>
    /// Heals the structure up to its maximum health.
    /// </summary>
    /// <param name="amount">The amount to heal.</param>
    /// <returns>The applied amount.</returns>
    protected int Heal(int amount)
    {
        if (!this.IsAlive || amount <= 0)
        {
            return 0;
        }

        var applied = Math.Min(amount, this.maximumHealth - this.Health);
        if (applied > 0)
        {
            this.Attributes[Stats.CurrentHealth] = this.Health + applied;
        }

        return Math.Max(applied, 0);
    }
}
