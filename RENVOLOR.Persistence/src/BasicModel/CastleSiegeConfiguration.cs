/*
 * Makes the castle siege configuration storable as JSON by subclassing the data-model type and
 * pairing each collection and reference with a serialized Raw property. Each collection override
 * is ignored by JSON; on first read it builds a CollectionAdapter over its Raw list and caches it
 * in the base property, so callers using the data-model types work through an adapter built on the
 * same list the serializer writes. Each reference override just forwards to base, while its Raw
 * twin exposes that same base value typed for this namespace. Clone and AssignValuesOf copy values
 * and then the Id, and equality is decided by Id alone.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence.Json;
using System.Text.Json.Serialization;

namespace RENVOLOR.Persistence.BasicModel;

/// <summary>
/// Implements IIdentifiable through the public Id declared below, and IConvertibleTo by returning
/// itself, so no conversion copy is ever made.
/// </summary>
public class CastleSiegeConfiguration : RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration, IIdentifiable, IConvertibleTo<CastleSiegeConfiguration>
{
    /// <summary>
    /// Has no setter, so this list instance lives as long as the object, which lets the adapter
    /// cached by StateSchedule keep pointing at it.
    /// </summary>
    [JsonPropertyName("stateSchedule")]
    public ICollection<CastleSiegeStateScheduleEntry> RawStateSchedule { get; } = new List<CastleSiegeStateScheduleEntry>();

    /// <summary>
    /// JsonIgnore keeps the schedule from being written twice; it is serialized only through
    /// RawStateSchedule.
    /// </summary>
    [JsonIgnore]
    public override ICollection<RENVOLOR.DataModel.Configuration.CastleSiegeStateScheduleEntry> StateSchedule
    {
        get
        {
            // On first read base.StateSchedule is null, so an adapter over RawStateSchedule is
            // created and stored; every later read returns that same cached adapter.
            return base.StateSchedule ?? (base.StateSchedule = new CollectionAdapter<RENVOLOR.DataModel.Configuration.CastleSiegeStateScheduleEntry, BasicModel.CastleSiegeStateScheduleEntry>(this.RawStateSchedule));
        }
        protected set
        {
            // Goes through the getter, so the adapter exists before clearing and the base property
            // is never swapped for the incoming collection; its entries are copied in one by one
            // instead.
            this.StateSchedule.Clear();
            // value must not be null, because foreach over null throws; an empty value just leaves
            // the schedule empty.
            foreach (RENVOLOR.DataModel.Configuration.CastleSiegeStateScheduleEntry castleSiegeStateScheduleEntry in value)
                this.StateSchedule.Add(castleSiegeStateScheduleEntry);
        }
    }

    /// <summary>
    /// Same pattern as the schedule: serialized list that the NpcDefinitions adapter is built over.
    /// </summary>
    [JsonPropertyName("npcDefinitions")]
    public ICollection<CastleSiegeNpcDefinition> RawNpcDefinitions { get; } = new List<CastleSiegeNpcDefinition>();

    [JsonIgnore]
    public override ICollection<RENVOLOR.DataModel.Configuration.CastleSiegeNpcDefinition> NpcDefinitions
    {
        get
        {
            return base.NpcDefinitions ?? (base.NpcDefinitions = new CollectionAdapter<RENVOLOR.DataModel.Configuration.CastleSiegeNpcDefinition, BasicModel.CastleSiegeNpcDefinition>(this.RawNpcDefinitions));
        }
        protected set
        {
            this.NpcDefinitions.Clear();
            foreach (RENVOLOR.DataModel.Configuration.CastleSiegeNpcDefinition npcDefinition in value)
                this.NpcDefinitions.Add(npcDefinition);
        }
    }

    /// <summary>
    /// The five upgrade lists from here on all hold CastleSiegeUpgradeDefinition entries, but each
    /// has its own JSON name, its own Raw list and its own cached adapter.
    /// </summary>
    [JsonPropertyName("gateDefenseUpgrades")]
    public ICollection<CastleSiegeUpgradeDefinition> RawGateDefenseUpgrades { get; } = new List<CastleSiegeUpgradeDefinition>();

    [JsonIgnore]
    public override ICollection<RENVOLOR.DataModel.Configuration.CastleSiegeUpgradeDefinition> GateDefenseUpgrades
    {
        get
        {
            return base.GateDefenseUpgrades ?? (base.GateDefenseUpgrades = new CollectionAdapter<RENVOLOR.DataModel.Configuration.CastleSiegeUpgradeDefinition, BasicModel.CastleSiegeUpgradeDefinition>(this.RawGateDefenseUpgrades));
        }
        protected set
        {
            this.GateDefenseUpgrades.Clear();
            foreach (RENVOLOR.DataModel.Configuration.CastleSiegeUpgradeDefinition gateDefenseUpgrade in value)
                this.GateDefenseUpgrades.Add(gateDefenseUpgrade);
        }
    }

    [JsonPropertyName("gateLifeUpgrades")]
    public ICollection<CastleSiegeUpgradeDefinition> RawGateLifeUpgrades { get; } = new List<CastleSiegeUpgradeDefinition>();

    [JsonIgnore]
    public override ICollection<RENVOLOR.DataModel.Configuration.CastleSiegeUpgradeDefinition> GateLifeUpgrades
    {
        get
        {
            return base.GateLifeUpgrades ?? (base.GateLifeUpgrades = new CollectionAdapter<RENVOLOR.DataModel.Configuration.CastleSiegeUpgradeDefinition, BasicModel.CastleSiegeUpgradeDefinition>(this.RawGateLifeUpgrades));
        }
        protected set
        {
            this.GateLifeUpgrades.Clear();
            foreach (RENVOLOR.DataModel.Configuration.CastleSiegeUpgradeDefinition gateLifeUpgrade in value)
                this.GateLifeUpgrades.Add(gateLifeUpgrade);
        }
    }

    [JsonPropertyName("statueDefenseUpgrades")]
    public ICollection<CastleSiegeUpgradeDefinition> RawStatueDefenseUpgrades { get; } = new List<CastleSiegeUpgradeDefinition>();

    [JsonIgnore]
    public override ICollection<RENVOLOR.DataModel.Configuration.CastleSiegeUpgradeDefinition> StatueDefenseUpgrades
    {
        get
        {
            return base.StatueDefenseUpgrades ?? (base.StatueDefenseUpgrades = new CollectionAdapter<RENVOLOR.DataModel.Configuration.CastleSiegeUpgradeDefinition, BasicModel.CastleSiegeUpgradeDefinition>(this.RawStatueDefenseUpgrades));
        }
        protected set
        {
            this.StatueDefenseUpgrades.Clear();
            foreach (RENVOLOR.DataModel.Configuration.CastleSiegeUpgradeDefinition statueDefenseUpgrade in value)
                this.StatueDefenseUpgrades.Add(statueDefenseUpgrade);
        }
    }

    [JsonPropertyName("statueLifeUpgrades")]
    public ICollection<CastleSiegeUpgradeDefinition> RawStatueLifeUpgrades { get; } = new List<CastleSiegeUpgradeDefinition>();

    [JsonIgnore]
    public override ICollection<RENVOLOR.DataModel.Configuration.CastleSiegeUpgradeDefinition> StatueLifeUpgrades
    {
        get
        {
            return base.StatueLifeUpgrades ?? (base.StatueLifeUpgrades = new CollectionAdapter<RENVOLOR.DataModel.Configuration.CastleSiegeUpgradeDefinition, BasicModel.CastleSiegeUpgradeDefinition>(this.RawStatueLifeUpgrades));
        }
        protected set
        {
            this.StatueLifeUpgrades.Clear();
            foreach (RENVOLOR.DataModel.Configuration.CastleSiegeUpgradeDefinition statueLifeUpgrade in value)
                this.StatueLifeUpgrades.Add(statueLifeUpgrade);
        }
    }

    [JsonPropertyName("statueRegenUpgrades")]
    public ICollection<CastleSiegeUpgradeDefinition> RawStatueRegenUpgrades { get; } = new List<CastleSiegeUpgradeDefinition>();

    [JsonIgnore]
    public override ICollection<RENVOLOR.DataModel.Configuration.CastleSiegeUpgradeDefinition> StatueRegenUpgrades
    {
        get
        {
            return base.StatueRegenUpgrades ?? (base.StatueRegenUpgrades = new CollectionAdapter<RENVOLOR.DataModel.Configuration.CastleSiegeUpgradeDefinition, BasicModel.CastleSiegeUpgradeDefinition>(this.RawStatueRegenUpgrades));
        }
        protected set
        {
            this.StatueRegenUpgrades.Clear();
            foreach (RENVOLOR.DataModel.Configuration.CastleSiegeUpgradeDefinition statueRegenUpgrade in value)
                this.StatueRegenUpgrades.Add(statueRegenUpgrade);
        }
    }

    /// <summary>
    /// Attack and defense machine zones share the zone type but are kept in separate Raw lists and
    /// adapters.
    /// </summary>
    [JsonPropertyName("attackMachineZones")]
    public ICollection<CastleSiegeZoneDefinition> RawAttackMachineZones { get; } = new List<CastleSiegeZoneDefinition>();

    [JsonIgnore]
    public override ICollection<RENVOLOR.DataModel.Configuration.CastleSiegeZoneDefinition> AttackMachineZones
    {
        get
        {
            return base.AttackMachineZones ?? (base.AttackMachineZones = new CollectionAdapter<RENVOLOR.DataModel.Configuration.CastleSiegeZoneDefinition, BasicModel.CastleSiegeZoneDefinition>(this.RawAttackMachineZones));
        }
        protected set
        {
            this.AttackMachineZones.Clear();
            foreach (RENVOLOR.DataModel.Configuration.CastleSiegeZoneDefinition attackMachineZone in value)
                this.AttackMachineZones.Add(attackMachineZone);
        }
    }

    [JsonPropertyName("defenseMachineZones")]
    public ICollection<CastleSiegeZoneDefinition> RawDefenseMachineZones { get; } = new List<CastleSiegeZoneDefinition>();

    [JsonIgnore]
    public override ICollection<RENVOLOR.DataModel.Configuration.CastleSiegeZoneDefinition> DefenseMachineZones
    {
        get
        {
            return base.DefenseMachineZones ?? (base.DefenseMachineZones = new CollectionAdapter<RENVOLOR.DataModel.Configuration.CastleSiegeZoneDefinition, BasicModel.CastleSiegeZoneDefinition>(this.RawDefenseMachineZones));
        }
        protected set
        {
            this.DefenseMachineZones.Clear();
            foreach (RENVOLOR.DataModel.Configuration.CastleSiegeZoneDefinition defenseMachineZone in value)
                this.DefenseMachineZones.Add(defenseMachineZone);
        }
    }

    /// <summary>
    /// Reads the base reference through an as-cast to the ItemDefinition type resolved in this
    /// namespace, so a base value of any other type reads as null and is written to JSON as null.
    /// </summary>
    [JsonPropertyName("signOfLordItemDefinition")]
    public ItemDefinition? RawSignOfLordItemDefinition
    {
        get => base.SignOfLordItemDefinition as ItemDefinition;
        set => base.SignOfLordItemDefinition = value;
    }

    /// <summary>
    /// Ignored by JSON; both this and RawSignOfLordItemDefinition read and write the same base
    /// slot, so the value is serialized only once.
    /// </summary>
    [JsonIgnore]
    public override RENVOLOR.DataModel.Configuration.Items.ItemDefinition? SignOfLordItemDefinition
    {
        get => base.SignOfLordItemDefinition;
        set => base.SignOfLordItemDefinition = value;
    }

    /// <summary>
    /// Same as-cast pairing for the map references; setting null through either property clears the
    /// shared base value.
    /// </summary>
    [JsonPropertyName("castleSiegeMapDefinition")]
    public GameMapDefinition? RawCastleSiegeMapDefinition
    {
        get => base.CastleSiegeMapDefinition as GameMapDefinition;
        set => base.CastleSiegeMapDefinition = value;
    }

    [JsonIgnore]
    public override RENVOLOR.DataModel.Configuration.GameMapDefinition? CastleSiegeMapDefinition
    {
        get => base.CastleSiegeMapDefinition;
        set => base.CastleSiegeMapDefinition = value;
    }

    [JsonPropertyName("landOfTrialsMapDefinition")]
    public GameMapDefinition? RawLandOfTrialsMapDefinition
    {
        get => base.LandOfTrialsMapDefinition as GameMapDefinition;
        set => base.LandOfTrialsMapDefinition = value;
    }

    [JsonIgnore]
    public override RENVOLOR.DataModel.Configuration.GameMapDefinition? LandOfTrialsMapDefinition
    {
        get => base.LandOfTrialsMapDefinition;
        set => base.LandOfTrialsMapDefinition = value;
    }

    [JsonPropertyName("rewardItemDefinition")]
    public ItemDefinition? RawRewardItemDefinition
    {
        get => base.RewardItemDefinition as ItemDefinition;
        set => base.RewardItemDefinition = value;
    }

    [JsonIgnore]
    public override RENVOLOR.DataModel.Configuration.Items.ItemDefinition? RewardItemDefinition
    {
        get => base.RewardItemDefinition;
        set => base.RewardItemDefinition = value;
    }

    /// <summary>
    /// Respawn areas reuse the zone type; reading through the Raw property yields null for a base
    /// zone of any other type.
    /// </summary>
    [JsonPropertyName("defenseRespawnArea")]
    public CastleSiegeZoneDefinition? RawDefenseRespawnArea
    {
        get => base.DefenseRespawnArea as CastleSiegeZoneDefinition;
        set => base.DefenseRespawnArea = value;
    }

    [JsonIgnore]
    public override RENVOLOR.DataModel.Configuration.CastleSiegeZoneDefinition? DefenseRespawnArea
    {
        get => base.DefenseRespawnArea;
        set => base.DefenseRespawnArea = value;
    }

    [JsonPropertyName("attackRespawnArea")]
    public CastleSiegeZoneDefinition? RawAttackRespawnArea
    {
        get => base.AttackRespawnArea as CastleSiegeZoneDefinition;
        set => base.AttackRespawnArea = value;
    }

    [JsonIgnore]
    public override RENVOLOR.DataModel.Configuration.CastleSiegeZoneDefinition? AttackRespawnArea
    {
        get => base.AttackRespawnArea;
        set => base.AttackRespawnArea = value;
    }

    /// <summary>
    /// Identity used by Equals, GetHashCode and AssignValuesOf; because the hash follows it,
    /// changing it while the object sits in a hash-based collection breaks lookups there.
    /// </summary>
    public Guid Id { get; set; }

    public override RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // Creating this type rather than the data-model base keeps the clone serializable through
        // the Raw properties.
        CastleSiegeConfiguration clone = new CastleSiegeConfiguration();
        // Copies the base values using gameConfiguration and then sets the clone's Id from this
        // instance.
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    public override void AssignValuesOf(RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // Base values are copied first; the Id is then set from other.GetId(), so the copy takes
        // whatever identity that call reports.
        base.AssignValuesOf(other, gameConfiguration);
        this.Id = other.GetId();
    }

    public override bool Equals(object? obj)
    {
        // Any IIdentifiable with the same Id counts as equal, even one of another type; objects
        // without an Id fall back to base.Equals.
        return obj is IIdentifiable identifiable ? (identifiable.Id == this.Id) : base.Equals(obj);
    }

    /// <summary>
    /// Uses only the Id, matching Equals.
    /// </summary>
    public override int GetHashCode() => this.Id.GetHashCode();

    /// <summary>
    /// Returns this same instance, so changes through the result affect this object.
    /// </summary>
    public CastleSiegeConfiguration Convert() => this;
}
