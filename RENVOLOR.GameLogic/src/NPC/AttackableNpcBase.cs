using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.NPC;

/// <summary>
/// The base of the NPCs which can be attacked, with attributes from their definition.
/// </summary>
public abstract class AttackableNpcBase : NonPlayerCharacter, IAttackable, IAttacker
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AttackableNpcBase"/> class.
    /// </summary>
    /// <param name="spawnInfo">The spawn area.</param>
    /// <param name="stats">The definition of the NPC.</param>
    /// <param name="map">The map.</param>
    /// <param name="attributeSystem">The attribute system; if <c>null</c>, one is built from the attributes of the definition.</param>
    /// <param name="plugInManager">The plug-in manager, which is told about hits and deaths.</param>
    protected AttackableNpcBase(MonsterSpawnArea spawnInfo, MonsterDefinition stats, GameMap map, IAttributeSystem? attributeSystem = null, PlugInManager? plugInManager = null)
        : base(spawnInfo, stats, map)
    {
        this.PlugInManager = plugInManager;
        this.Attributes = attributeSystem ?? new AttributeSystem.AttributeSystem(
            [],
            (stats.Attributes ?? [])
                .Where(a => a.AttributeDefinition is not null)
                .Select(a => new ConstValueAttribute(a.Value, a.AttributeDefinition!)),
            []);
        this.MagicEffectList = new MagicEffectsList(this);
    }

    /// <inheritdoc />
    public IAttributeSystem Attributes { get; }

    /// <inheritdoc />
    public MagicEffectsList MagicEffectList { get; }

    /// <inheritdoc />
    public bool IsAlive { get; protected set; }

    /// <summary>
    /// Gets the plug-in manager, which is told about hits and deaths.
    /// </summary>
    public PlugInManager? PlugInManager { get; }

    /// <summary>
    /// Gets the current health.
    /// </summary>
    public int Health => (int)this.Attributes[Stats.CurrentHealth];

    /// <summary>
    /// Gets the information about the last death, if the NPC died before.
    /// </summary>
    public DeathInformation? LastDeath { get; private set; }

    /// <summary>
    /// Receives a hit: the shield damage lowers the shield, the health damage the health. The NPC dies when its
    /// health reaches zero.
    /// </summary>
    /// <param name="attacker">The attacker.</param>
    /// <param name="hitInfo">The hit.</param>
    /// <returns><c>true</c> if the hit was received; <c>false</c> if the NPC was not alive.</returns>
    public async ValueTask<bool> ReceiveHitAsync(IAttacker attacker, HitInfo hitInfo)
    {
        if (!this.IsAlive)
        {
            return false;
        }

        if (hitInfo.ShieldDamage > 0)
        {
            this.Attributes[Stats.CurrentShield] = Math.Max(0, this.Attributes[Stats.CurrentShield] - hitInfo.ShieldDamage);
        }

        var health = Math.Max(0, this.Attributes[Stats.CurrentHealth] - hitInfo.HealthDamage);
        this.Attributes[Stats.CurrentHealth] = health;
        this.PlugInManager?.GetPlugInPoint<IAttackableGotHitPlugIn>()?.AttackableGotHit(this, attacker, hitInfo);
        this.Intelligence?.RegisterHit(attacker);
        if (health <= 0)
        {
            await this.DieAsync(attacker, hitInfo).ConfigureAwait(false);
        }

        return true;
    }

    /// <summary>
    /// Kills the NPC at once, e.g. by a game master.
    /// </summary>
    /// <param name="killer">The killer, if any.</param>
    public ValueTask KillInstantlyAsync(IAttacker? killer = null) =>
        this.IsAlive ? this.DieAsync(killer, new HitInfo(this.Health, 0, null)) : ValueTask.CompletedTask;

    /// <summary>
    /// Restores health of the living NPC, up to its maximum health.
    /// </summary>
    /// <param name="amount">The health to restore.</param>
    /// <returns>The health which was restored.</returns>
    public int RestoreHealth(int amount)
    {
        var maximumHealth = this.SpawnArea.MaximumHealthOverride ?? (int)this.Attributes[Stats.MaximumHealth];
        var restored = this.IsAlive ? Math.Clamp(maximumHealth - this.Health, 0, Math.Max(0, amount)) : 0;
        this.Attributes[Stats.CurrentHealth] = this.Health + restored;
        return restored;
    }

    /// <summary>
    /// Gets the intelligence of the NPC, which learns about the hits it receives.
    /// </summary>
    public virtual INpcIntelligence? Intelligence => null;

    /// <summary>
    /// Is called after the NPC died and the plug-ins were told.
    /// </summary>
    /// <param name="killer">The killer, if known.</param>
    /// <returns>The task.</returns>
    protected virtual ValueTask OnDeathAsync(IAttacker? killer) => ValueTask.CompletedTask;

    private async ValueTask DieAsync(IAttacker? killer, HitInfo finalHit)
    {
        this.IsAlive = false;
        this.Attributes[Stats.CurrentHealth] = 0;
        this.LastDeath = new DeathInformation(
            killer?.Id ?? 0,
            (killer as Player)?.Name ?? killer?.ToString() ?? string.Empty,
            finalHit,
            finalHit.SkillEntry?.Skill?.Number ?? 0);
        if (this.PlugInManager?.GetPlugInPoint<IAttackableGotKilledPlugIn>() is { } plugIn)
        {
            await plugIn.AttackableGotKilledAsync(this, killer).ConfigureAwait(false);
        }

        if (killer is Player { CurrentMiniGame: { } miniGame } player)
        {
            await miniGame.CountKillAsync(player, this).ConfigureAwait(false);
        }

        await this.OnDeathAsync(killer).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public override void Initialize()
    {
        base.Initialize();
        var maximumHealth = this.SpawnArea.MaximumHealthOverride ?? (int)this.Attributes[Stats.MaximumHealth];
        this.Attributes[Stats.CurrentHealth] = maximumHealth;
        this.IsAlive = true;
    }
}
