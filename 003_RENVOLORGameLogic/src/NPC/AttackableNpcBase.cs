using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Attributes;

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
    protected AttackableNpcBase(MonsterSpawnArea spawnInfo, MonsterDefinition stats, GameMap map, IAttributeSystem? attributeSystem = null)
        : base(spawnInfo, stats, map)
    {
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

    /// <inheritdoc />
    public override void Initialize()
    {
        base.Initialize();
        var maximumHealth = this.SpawnArea.MaximumHealthOverride ?? (int)this.Attributes[Stats.MaximumHealth];
        this.Attributes[Stats.CurrentHealth] = maximumHealth;
        this.IsAlive = true;
    }
}
