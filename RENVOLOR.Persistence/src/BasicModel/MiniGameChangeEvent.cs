/*
 * Persistence-side mini game change event. Its spawn area and target definition are exposed to
 * JSON through typed Raw properties, and its terrain changes are held in a plain list serialized
 * under "terrainChanges" and wrapped for the data model. Clone builds this type through
 * AssignValuesOf, which copies the base values first and then the identifier. Equals and
 * GetHashCode use only Id.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.MiniGameChangeEvent"/> which is serialized as JSON with resolved references.
/// </summary>
public class MiniGameChangeEvent : global::RENVOLOR.DataModel.Configuration.MiniGameChangeEvent, IIdentifiable, IConvertibleTo<MiniGameChangeEvent>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="SpawnArea"/> as its basic model.</summary>
    [JsonPropertyName("spawnArea")]
    public MonsterSpawnArea? RawSpawnArea
    {
        // The as-cast returns null when the spawn area is not the persistence MonsterSpawnArea, so
        // JSON records null for it.
        get => this.SpawnArea as MonsterSpawnArea;
        // A null from JSON passes through to the base property because of the null-forgiving
        // operator.
        set => this.SpawnArea = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.MonsterSpawnArea? SpawnArea
    {
        // Forwarding override that only adds JsonIgnore, so the spawn area is written once, as
        // "spawnArea".
        get => base.SpawnArea;
        set => base.SpawnArea = value;
    }

    /// <summary>Gets or sets <see cref="TargetDefinition"/> as its basic model.</summary>
    [JsonPropertyName("targetDefinition")]
    public MonsterDefinition? RawTargetDefinition
    {
        // Same cast rule for the target monster definition: other implementations read as null.
        get => this.TargetDefinition as MonsterDefinition;
        set => this.TargetDefinition = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.MonsterDefinition? TargetDefinition
    {
        get => base.TargetDefinition;
        set => base.TargetDefinition = value;
    }

    /// <summary>Gets the serialized items of <see cref="TerrainChanges"/>.</summary>
    [JsonPropertyName("terrainChanges")]
    public ICollection<MiniGameTerrainChange> RawTerrainChanges { get; } = new List<MiniGameTerrainChange>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.MiniGameTerrainChange> TerrainChanges
    {
        // The adapter over RawTerrainChanges is created on the first read and cached in
        // base.TerrainChanges.
        get => base.TerrainChanges ?? (base.TerrainChanges = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.MiniGameTerrainChange, MiniGameTerrainChange>(this.RawTerrainChanges));
        protected set
        {
            // The getter ensures the adapter exists before clearing. A null value throws in the
            // foreach after the clear.
            this.TerrainChanges.Clear();
            foreach (var item in value)
            {
                this.TerrainChanges.Add(item);
            }
        }
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.MiniGameChangeEvent Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new MiniGameChangeEvent();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.MiniGameChangeEvent other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // The identifier is set after the base copy, so it ends up as the value taken from other.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Any IIdentifiable with the same Id is equal. Non-identifiable values use base equality.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // Hash from Id only. Mutating Id while the object is hashed breaks lookups.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public MiniGameChangeEvent Convert()
    {
        return this;
    }
}
