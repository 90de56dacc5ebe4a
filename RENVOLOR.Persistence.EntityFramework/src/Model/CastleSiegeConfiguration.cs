/*
 * Maps the castle siege configuration onto database tables by extending the data model class. Each
 * collection is stored in a getter-only Raw list of persistence entities. It is exposed through an
 * unmapped, base-typed override that wraps that list in a CollectionAdapter on first read. Each
 * single reference has three parts: a nullable Guid key, a mapped Raw navigation that casts the
 * base value to the persistence type, and an unmapped override whose setter writes the base value
 * and then refreshes the key from the Raw view. Clone and AssignValuesOf copy the base values
 * first and set the Id last.
 */
using RENVOLOR.DataModel.Configuration;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace RENVOLOR.Persistence.EntityFramework.Model;

/// <summary>
/// Rows go to a table named after the class in the config schema. The class is internal, so code
/// outside the assembly reaches it only through the data model base type.
/// </summary>
[Table(nameof(CastleSiegeConfiguration), Schema = "config")]
internal class CastleSiegeConfiguration : DataModel.Configuration.CastleSiegeConfiguration, IIdentifiable
{
    #region Properties

    /// <summary>
    /// Primary key. Equals and GetHashCode both read it, so changing it while the object sits in a
    /// hash-based set or dictionary makes the object unfindable there.
    /// </summary>
    public Guid Id { get; set; }

    #endregion
    #region Navigation-Properties

    /// <summary>
    /// NotMapped keeps Entity Framework away from this base-typed view. Only RawStateSchedule is
    /// mapped, and the adapter returned here is built over that list.
    /// </summary>
    [NotMapped]
    public override ICollection<DataModel.Configuration.CastleSiegeStateScheduleEntry> StateSchedule
    {
        // The ??= stores the adapter in the base property on the first read and returns the stored
        // one on later reads, so callers keep getting the same wrapper rather than a new one each
        // time.
        get => (
            base.StateSchedule ??=
            new CollectionAdapter<DataModel.Configuration.CastleSiegeStateScheduleEntry, CastleSiegeStateScheduleEntry>(RawStateSchedule)
            );
    }
    /// <summary>
    /// Mapped list of persistence entries. It is getter-only and starts as an empty list, so it is
    /// never null and never replaced, and the adapter built over it keeps pointing at the live
    /// list.
    /// </summary>
    public ICollection<CastleSiegeStateScheduleEntry> RawStateSchedule { get; } = [];

    [NotMapped]
    public override ICollection<DataModel.Configuration.CastleSiegeNpcDefinition> NpcDefinitions
    {
        get => (
            base.NpcDefinitions ??=
            new CollectionAdapter<DataModel.Configuration.CastleSiegeNpcDefinition, CastleSiegeNpcDefinition>(RawNpcDefinitions)
            );
    }
    public ICollection<CastleSiegeNpcDefinition> RawNpcDefinitions { get; } = [];

    /// <summary>
    /// The same pattern repeats for every remaining collection. The five gate and statue upgrade
    /// lists share one element type and the two machine-zone lists share another, yet each property
    /// has its own Raw list.
    /// </summary>
    [NotMapped]
    public override ICollection<DataModel.Configuration.CastleSiegeUpgradeDefinition> GateDefenseUpgrades
    {
        get => (
            base.GateDefenseUpgrades ??=
            new CollectionAdapter<DataModel.Configuration.CastleSiegeUpgradeDefinition, CastleSiegeUpgradeDefinition>(RawGateDefenseUpgrades)
            );
    }
    public ICollection<CastleSiegeUpgradeDefinition> RawGateDefenseUpgrades { get; } = [];

    [NotMapped]
    public override ICollection<DataModel.Configuration.CastleSiegeUpgradeDefinition> GateLifeUpgrades
    {
        get => (
            base.GateLifeUpgrades ??=
            new CollectionAdapter<DataModel.Configuration.CastleSiegeUpgradeDefinition, CastleSiegeUpgradeDefinition>(RawGateLifeUpgrades)
            );
    }
    public ICollection<CastleSiegeUpgradeDefinition> RawGateLifeUpgrades { get; } = [];

    [NotMapped]
    public override ICollection<DataModel.Configuration.CastleSiegeUpgradeDefinition> StatueDefenseUpgrades
    {
        get => (
            base.StatueDefenseUpgrades ??=
            new CollectionAdapter<DataModel.Configuration.CastleSiegeUpgradeDefinition, CastleSiegeUpgradeDefinition>(RawStatueDefenseUpgrades)
            );
    }
    public ICollection<CastleSiegeUpgradeDefinition> RawStatueDefenseUpgrades { get; } = [];

    [NotMapped]
    public override ICollection<DataModel.Configuration.CastleSiegeUpgradeDefinition> StatueLifeUpgrades
    {
        get => (
            base.StatueLifeUpgrades ??=
            new CollectionAdapter<DataModel.Configuration.CastleSiegeUpgradeDefinition, CastleSiegeUpgradeDefinition>(RawStatueLifeUpgrades)
            );
    }
    public ICollection<CastleSiegeUpgradeDefinition> RawStatueLifeUpgrades { get; } = [];

    [NotMapped]
    public override ICollection<DataModel.Configuration.CastleSiegeUpgradeDefinition> StatueRegenUpgrades
    {
        get => (
            base.StatueRegenUpgrades ??=
            new CollectionAdapter<DataModel.Configuration.CastleSiegeUpgradeDefinition, CastleSiegeUpgradeDefinition>(RawStatueRegenUpgrades)
            );
    }
    public ICollection<CastleSiegeUpgradeDefinition> RawStatueRegenUpgrades { get; } = [];

    [NotMapped]
    public override ICollection<DataModel.Configuration.CastleSiegeZoneDefinition> AttackMachineZones
    {
        get => (
            base.AttackMachineZones ??=
            new CollectionAdapter<DataModel.Configuration.CastleSiegeZoneDefinition, CastleSiegeZoneDefinition>(RawAttackMachineZones)
            );
    }
    public ICollection<CastleSiegeZoneDefinition> RawAttackMachineZones { get; } = [];

    [NotMapped]
    public override ICollection<DataModel.Configuration.CastleSiegeZoneDefinition> DefenseMachineZones
    {
        get => (
            base.DefenseMachineZones ??=
            new CollectionAdapter<DataModel.Configuration.CastleSiegeZoneDefinition, CastleSiegeZoneDefinition>(RawDefenseMachineZones)
            );
    }
    public ICollection<CastleSiegeZoneDefinition> RawDefenseMachineZones { get; } = [];

    /// <summary>
    /// Nullable key for the sign item. It is updated by the SignOfLordItemDefinition setter, not by
    /// the Raw navigation setter.
    /// </summary>
    public Guid? SignOfLordItemDefinitionId { get; set; }

    [ForeignKey(nameof(SignOfLordItemDefinitionId))]
    public ItemDefinition? RawSignOfLordItemDefinition
    {
        // The as-cast means a base value that is not the persistence ItemDefinition reads as null
        // through this navigation.
        get => base.SignOfLordItemDefinition as ItemDefinition;
        // Writes the base value directly and leaves SignOfLordItemDefinitionId as it was.
        set => base.SignOfLordItemDefinition = value;
    }

    [NotMapped]
    public override DataModel.Configuration.Items.ItemDefinition? SignOfLordItemDefinition
    {
        get => base.SignOfLordItemDefinition;
        set
        {
            // The base value must be written first, because the next line reads the key back
            // through the Raw view of that same value.
            base.SignOfLordItemDefinition = value;
            // Example: assigning a persistence ItemDefinition with Id g sets the key to g.
            // Assigning null, or an ItemDefinition of any other subtype, sets the key to null.
            SignOfLordItemDefinitionId = RawSignOfLordItemDefinition?.Id;
        }
    }

    /// <summary>
    /// The same key, navigation and override triple as the sign item, here for the siege map.
    /// </summary>
    public Guid? CastleSiegeMapDefinitionId { get; set; }

    [ForeignKey(nameof(CastleSiegeMapDefinitionId))]
    public GameMapDefinition? RawCastleSiegeMapDefinition
    {
        get => base.CastleSiegeMapDefinition as GameMapDefinition;
        set => base.CastleSiegeMapDefinition = value;
    }

    [NotMapped]
    public override DataModel.Configuration.GameMapDefinition? CastleSiegeMapDefinition
    {
        get => base.CastleSiegeMapDefinition;
        set
        {
            base.CastleSiegeMapDefinition = value;
            CastleSiegeMapDefinitionId = RawCastleSiegeMapDefinition?.Id;
        }
    }

    /// <summary>
    /// This map reference has its own key, independent of CastleSiegeMapDefinitionId.
    /// </summary>
    public Guid? LandOfTrialsMapDefinitionId { get; set; }

    [ForeignKey(nameof(LandOfTrialsMapDefinitionId))]
    public GameMapDefinition? RawLandOfTrialsMapDefinition
    {
        get => base.LandOfTrialsMapDefinition as GameMapDefinition;
        set => base.LandOfTrialsMapDefinition = value;
    }

    [NotMapped]
    public override DataModel.Configuration.GameMapDefinition? LandOfTrialsMapDefinition
    {
        get => base.LandOfTrialsMapDefinition;
        set
        {
            base.LandOfTrialsMapDefinition = value;
            // As with the siege map, a value that is not the persistence GameMapDefinition leaves
            // the key null.
            LandOfTrialsMapDefinitionId = RawLandOfTrialsMapDefinition?.Id;
        }
    }

    /// <summary>
    /// The reward item uses the same key, navigation and override triple as the sign item.
    /// </summary>
    public Guid? RewardItemDefinitionId { get; set; }

    [ForeignKey(nameof(RewardItemDefinitionId))]
    public ItemDefinition? RawRewardItemDefinition
    {
        get => base.RewardItemDefinition as ItemDefinition;
        set => base.RewardItemDefinition = value;
    }

    [NotMapped]
    public override DataModel.Configuration.Items.ItemDefinition? RewardItemDefinition
    {
        get => base.RewardItemDefinition;
        set
        {
            base.RewardItemDefinition = value;
            RewardItemDefinitionId = RawRewardItemDefinition?.Id;
        }
    }

    /// <summary>
    /// Each respawn area is a single zone reference held by its own key, separate from the two zone
    /// collections above.
    /// </summary>
    public Guid? DefenseRespawnAreaId { get; set; }

    [ForeignKey(nameof(DefenseRespawnAreaId))]
    public CastleSiegeZoneDefinition? RawDefenseRespawnArea
    {
        get => base.DefenseRespawnArea as CastleSiegeZoneDefinition;
        set => base.DefenseRespawnArea = value;
    }

    [NotMapped]
    public override DataModel.Configuration.CastleSiegeZoneDefinition? DefenseRespawnArea
    {
        get => base.DefenseRespawnArea;
        set
        {
            base.DefenseRespawnArea = value;
            // Only a persistence CastleSiegeZoneDefinition yields a non-null key here; any other
            // value stores null.
            DefenseRespawnAreaId = RawDefenseRespawnArea?.Id;
        }
    }

    public Guid? AttackRespawnAreaId { get; set; }

    [ForeignKey(nameof(AttackRespawnAreaId))]
    public CastleSiegeZoneDefinition? RawAttackRespawnArea
    {
        get => base.AttackRespawnArea as CastleSiegeZoneDefinition;
        set => base.AttackRespawnArea = value;
    }

    [NotMapped]
    public override DataModel.Configuration.CastleSiegeZoneDefinition? AttackRespawnArea
    {
        get => base.AttackRespawnArea;
        set
        {
            base.AttackRespawnArea = value;
            AttackRespawnAreaId = RawAttackRespawnArea?.Id;
        }
    }

    #endregion

    #region Object-implementations

    /// <summary>
    /// Any IIdentifiable with the same Id counts as equal, even one of another entity type. Objects
    /// that do not implement IIdentifiable fall back to the base comparison.
    /// </summary>
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == Id : base.Equals(obj);

    /// <summary>
    /// The hash depends on Id alone, matching Equals.
    /// </summary>
    public override int GetHashCode() => Id.GetHashCode();

    #endregion
    #region ICloneable<CastleSiegeConfiguration>-implementations

    public override DataModel.Configuration.CastleSiegeConfiguration Clone(DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // A persistence instance is created rather than a base one, so the clone carries the Raw
        // lists and key members.
        var result = new CastleSiegeConfiguration();
        result.AssignValuesOf(this, gameConfiguration);
        return result;
    }

    #endregion
    #region IAssignable<CastleSiegeConfiguration>-implementations

    public override void AssignValuesOf(
        DataModel.Configuration.CastleSiegeConfiguration other,
        DataModel.Configuration.GameConfiguration gameConfiguration
        )
    {
        // The base values are copied first, with gameConfiguration passed through unchanged.
        base.AssignValuesOf(other, gameConfiguration);
        // Set after the base copy, so the result always ends with the value GetId yields for
        // other.
        Id = other.GetId();
    }

    #endregion
}
