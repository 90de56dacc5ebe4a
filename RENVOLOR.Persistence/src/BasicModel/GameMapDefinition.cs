/*
 * Wraps the data-model game map so it can be stored as JSON. Each reference and collection appears
 * twice: as a JsonIgnore'd override that game code uses, and as a Raw member typed with the
 * concrete persistence classes, which alone carries a JSON name. The Raw single references read
 * and write the same base storage as their overrides, so setting either one changes both.
 * Collections live in Raw lists; the override getters lazily wrap them in a CollectionAdapter that
 * is cached in the base property. Cloning, value copying and equality are all keyed on the Guid
 * Id.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.GameMapDefinition"/> which is serialized as JSON with resolved references.
/// </summary>
public class GameMapDefinition : global::RENVOLOR.DataModel.Configuration.GameMapDefinition, IIdentifiable, IConvertibleTo<GameMapDefinition>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="BattleZone"/> as its basic model.</summary>
    [JsonPropertyName("battleZone")]
    public BattleZoneDefinition? RawBattleZone
    {
        // The cast yields null when no zone is set, and also when the stored zone is a data-model
        // object rather than this persistence type, so the serializer sees null in both cases.
        get => this.BattleZone as BattleZoneDefinition;
        // Writes through the override into base storage. The null-forgiving operator only silences
        // the warning, so assigning null clears the reference.
        set => this.BattleZone = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.BattleZoneDefinition? BattleZone
    {
        // The override adds only the JsonIgnore attribute. Reads and writes reach the same base
        // storage that RawBattleZone uses, so the zone is not written twice.
        get => base.BattleZone;
        set => base.BattleZone = value;
    }

    /// <summary>Gets or sets <see cref="SafezoneMap"/> as its basic model.</summary>
    [JsonPropertyName("safezoneMap")]
    public GameMapDefinition? RawSafezoneMap
    {
        // Uses the same cast rule as RawBattleZone. The target type is this class, so one map can
        // point at another stored map.
        get => this.SafezoneMap as GameMapDefinition;
        set => this.SafezoneMap = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.GameMapDefinition? SafezoneMap
    {
        get => base.SafezoneMap;
        set => base.SafezoneMap = value;
    }

    /// <summary>Gets the serialized items of <see cref="CharacterPowerUpDefinitions"/>.</summary>
    [JsonPropertyName("characterPowerUpDefinitions")]
    public ICollection<PowerUpDefinition> RawCharacterPowerUpDefinitions { get; } = new List<PowerUpDefinition>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Attributes.PowerUpDefinition> CharacterPowerUpDefinitions
    {
        // The first read finds the base collection null, builds an adapter over
        // RawCharacterPowerUpDefinitions and stores it in the base property. Later reads return
        // that same adapter.
        get => base.CharacterPowerUpDefinitions ?? (base.CharacterPowerUpDefinitions = new CollectionAdapter<global::RENVOLOR.DataModel.Attributes.PowerUpDefinition, PowerUpDefinition>(this.RawCharacterPowerUpDefinitions));
        protected set
        {
            // Reading the getter first makes sure the adapter exists. The adapter is then emptied
            // and refilled item by item instead of replaced, because the Raw list has no setter.
            this.CharacterPowerUpDefinitions.Clear();
            foreach (var item in value)
            {
                this.CharacterPowerUpDefinitions.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="DropItemGroups"/>.</summary>
    [JsonPropertyName("dropItemGroups")]
    public ICollection<DropItemGroup> RawDropItemGroups { get; } = new List<DropItemGroup>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.DropItemGroup> DropItemGroups
    {
        // This uses the same lazy, cached adapter, here over RawDropItemGroups.
        get => base.DropItemGroups ?? (base.DropItemGroups = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.DropItemGroup, DropItemGroup>(this.RawDropItemGroups));
        protected set
        {
            this.DropItemGroups.Clear();
            foreach (var item in value)
            {
                this.DropItemGroups.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="EnterGates"/>.</summary>
    [JsonPropertyName("enterGates")]
    public ICollection<EnterGate> RawEnterGates { get; } = new List<EnterGate>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.EnterGate> EnterGates
    {
        // This uses the same lazy adapter, over RawEnterGates.
        get => base.EnterGates ?? (base.EnterGates = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.EnterGate, EnterGate>(this.RawEnterGates));
        protected set
        {
            this.EnterGates.Clear();
            foreach (var item in value)
            {
                this.EnterGates.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="ExitGates"/>.</summary>
    [JsonPropertyName("exitGates")]
    public ICollection<ExitGate> RawExitGates { get; } = new List<ExitGate>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.ExitGate> ExitGates
    {
        // This uses the same lazy adapter, over RawExitGates.
        get => base.ExitGates ?? (base.ExitGates = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.ExitGate, ExitGate>(this.RawExitGates));
        protected set
        {
            this.ExitGates.Clear();
            foreach (var item in value)
            {
                this.ExitGates.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="MapRequirements"/>.</summary>
    [JsonPropertyName("mapRequirements")]
    public ICollection<AttributeRequirement> RawMapRequirements { get; } = new List<AttributeRequirement>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Items.AttributeRequirement> MapRequirements
    {
        // The item type comes from the Items namespace, the same one used for server join
        // requirements.
        get => base.MapRequirements ?? (base.MapRequirements = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Items.AttributeRequirement, AttributeRequirement>(this.RawMapRequirements));
        protected set
        {
            this.MapRequirements.Clear();
            foreach (var item in value)
            {
                this.MapRequirements.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="MonsterSpawns"/>.</summary>
    [JsonPropertyName("monsterSpawns")]
    public ICollection<MonsterSpawnArea> RawMonsterSpawns { get; } = new List<MonsterSpawnArea>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.MonsterSpawnArea> MonsterSpawns
    {
        // This uses the same lazy adapter, over RawMonsterSpawns.
        get => base.MonsterSpawns ?? (base.MonsterSpawns = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.MonsterSpawnArea, MonsterSpawnArea>(this.RawMonsterSpawns));
        protected set
        {
            this.MonsterSpawns.Clear();
            foreach (var item in value)
            {
                this.MonsterSpawns.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="TerrainVariants"/>.</summary>
    [JsonPropertyName("terrainVariants")]
    public ICollection<GameMapTerrainVariant> RawTerrainVariants { get; } = new List<GameMapTerrainVariant>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.GameMapTerrainVariant> TerrainVariants
    {
        // This uses the same lazy adapter, over RawTerrainVariants.
        get => base.TerrainVariants ?? (base.TerrainVariants = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.GameMapTerrainVariant, GameMapTerrainVariant>(this.RawTerrainVariants));
        protected set
        {
            this.TerrainVariants.Clear();
            foreach (var item in value)
            {
                this.TerrainVariants.Add(item);
            }
        }
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.GameMapDefinition Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // Creating the persistence type, not the data-model base, keeps the Raw members and the
        // JSON layout on the copy. All values then come from AssignValuesOf.
        var clone = new GameMapDefinition();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.GameMapDefinition other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // The base copies the data-model values first. The Id is then set from other.GetId(), so a
        // value the base step writes cannot end up as the final Id.
        base.AssignValuesOf(other, gameConfiguration);
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Any IIdentifiable with a matching Id counts as equal, even one of another class. Two
        // instances that still hold Guid.Empty are equal. Non-identifiable objects fall back to
        // the base comparison.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // Hashes only the Id, in line with Equals. Changing Id while the map sits in a hash set or
        // dictionary leaves it filed under its old hash.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public GameMapDefinition Convert()
    {
        // No copy is made, so edits through the result change this map.
        return this;
    }
}
