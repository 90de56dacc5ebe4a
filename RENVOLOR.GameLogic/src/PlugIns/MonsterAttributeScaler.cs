using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using RENVOLOR.AttributeSystem;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Makes the monsters stronger by percentages of their base damage, attack rate, defense rate, defense and health,
/// for every map or per map (see <see cref="MonsterAttributeScalerConfiguration"/>).
/// </summary>
/// <remarks>
/// Each monster gets one multiplying element per stat in its attribute system when it is added to a map. A changed
/// configuration sets these elements of the monsters on the maps at the next periodic task; switching the plug-in off
/// sets them back to neutral.
/// </remarks>
[PlugIn]
[Display(Name = "Monster strength", Description = "Makes the monsters stronger by percentages of their base damage, attack rate, defense rate, defense and health.")]
[Guid("702F105B-B429-4E91-984F-D70AB7884588")]
public sealed class MonsterAttributeScaler : IObjectAddedToMapPlugIn, IPeriodicTaskPlugIn, IDisabledByDefault,
                                             ISupportCustomConfiguration<MonsterAttributeScalerConfiguration>,
                                             ISupportDefaultCustomConfiguration
{
    /// <summary>
    /// The elements of each monster which was scaled, so that they are changed instead of added again.
    /// </summary>
    private readonly ConditionalWeakTable<Monster, Scaling> scalings = new();

    /// <summary>
    /// The configuration which the monsters on the maps of each game context were last scaled with; a context
    /// without one gets its monsters scaled again at its next periodic task.
    /// </summary>
    private readonly ConditionalWeakTable<GameContext, StrongBox<MonsterAttributeScalerConfiguration?>> appliedConfigurations = new();

    private PlugInManager? watchedPlugInManager;

    /// <inheritdoc />
    public MonsterAttributeScalerConfiguration? Configuration { get; set; }

    /// <summary>
    /// The default makes no monster stronger.
    /// </summary>
    public object CreateDefaultConfig() => new MonsterAttributeScalerConfiguration();

    /// <inheritdoc />
    public ValueTask ObjectAddedToMapAsync(GameMap map, ILocateable addedObject)
    {
        if (addedObject is Monster monster)
        {
            this.Apply(monster, this.GetPercentages(map));
        }

        return ValueTask.CompletedTask;
    }

    /// <inheritdoc />
    public async ValueTask ExecuteTaskAsync(GameContext gameContext)
    {
        if (Interlocked.CompareExchange(ref this.watchedPlugInManager, gameContext.PlugInManager, null) is null)
        {
            gameContext.PlugInManager.PlugInDeactivated += this.OnPlugInDeactivated;
        }

        var configuration = this.Configuration;
        var applied = this.appliedConfigurations.GetValue(gameContext, _ => new StrongBox<MonsterAttributeScalerConfiguration?>());
        if (ReferenceEquals(configuration, Interlocked.Exchange(ref applied.Value, configuration)))
        {
            return;
        }

        foreach (var map in await gameContext.GetMapsAsync().ConfigureAwait(false))
        {
            var percentages = this.GetPercentages(map);
            foreach (var monster in map.GetAttackableNpcs().OfType<Monster>())
            {
                this.Apply(monster, percentages);
            }
        }
    }

    /// <summary>
    /// Makes the next periodic task scale the monsters on the maps again.
    /// </summary>
    public void ForceStart()
    {
        this.appliedConfigurations.Clear();
    }

    private MonsterAttributeScalerConfiguration.StrengthPercentages GetPercentages(GameMap map) =>
        this.Configuration?.GetPercentages(map.Definition.Number) ?? default;

    private void Apply(Monster monster, MonsterAttributeScalerConfiguration.StrengthPercentages percentages)
    {
        Rescale(monster, this.scalings.GetValue(monster, m => new Scaling(m.Attributes)), percentages);
    }

    private void OnPlugInDeactivated(object? sender, PlugInEventArgs e)
    {
        if (e.PlugInType != typeof(MonsterAttributeScaler))
        {
            return;
        }

        this.appliedConfigurations.Clear();
        foreach (var (monster, scaling) in this.scalings)
        {
            Rescale(monster, scaling, default);
        }
    }

    /// <summary>
    /// Sets the elements of the monster; a living monster keeps the share of its maximum health it had.
    /// </summary>
    private static void Rescale(Monster monster, Scaling scaling, MonsterAttributeScalerConfiguration.StrengthPercentages percentages)
    {
        var maximumHealth = monster.Attributes[Stats.MaximumHealth];
        scaling.Set(percentages);
        if (monster.IsAlive && monster.SpawnArea.MaximumHealthOverride is null && maximumHealth > 0)
        {
            monster.Attributes[Stats.CurrentHealth] = monster.Attributes[Stats.CurrentHealth] * monster.Attributes[Stats.MaximumHealth] / maximumHealth;
        }
    }

    /// <summary>
    /// The multiplying elements of one monster.
    /// </summary>
    private sealed class Scaling
    {
        private readonly SimpleElement damage = new(1, AggregateType.Multiplicate);
        private readonly SimpleElement attackRate = new(1, AggregateType.Multiplicate);
        private readonly SimpleElement defenseRate = new(1, AggregateType.Multiplicate);
        private readonly SimpleElement defense = new(1, AggregateType.Multiplicate);
        private readonly SimpleElement health = new(1, AggregateType.Multiplicate);

        public Scaling(IAttributeSystem attributes)
        {
            attributes.AddElement(this.damage, Stats.MinimumPhysBaseDmg);
            attributes.AddElement(this.damage, Stats.MaximumPhysBaseDmg);
            attributes.AddElement(this.attackRate, Stats.AttackRatePvm);
            attributes.AddElement(this.defenseRate, Stats.DefenseRatePvm);
            attributes.AddElement(this.defense, Stats.DefenseBase);
            attributes.AddElement(this.health, Stats.MaximumHealth);
        }

        public void Set(MonsterAttributeScalerConfiguration.StrengthPercentages percentages)
        {
            this.damage.Value = Factor(percentages.Damage);
            this.attackRate.Value = Factor(percentages.AttackRate);
            this.defenseRate.Value = Factor(percentages.DefenseRate);
            this.defense.Value = Factor(percentages.Defense);
            this.health.Value = Factor(percentages.Health);
        }

        private static float Factor(int percent) => 1 + (percent / 100f);
    }
}
