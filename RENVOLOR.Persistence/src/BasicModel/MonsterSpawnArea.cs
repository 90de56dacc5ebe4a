/*
 * Wraps the data-model monster spawn area in a type that can be written as JSON, with a Guid
 * identity. Its game map and monster definition references are written through raw properties
 * typed as basic-model classes, and the inherited properties are hidden from JSON. Cloning copies
 * the base values and then the source id, and equality and hashing depend only on that id.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.MonsterSpawnArea"/> which is serialized as JSON with resolved references.
/// </summary>
public class MonsterSpawnArea : global::RENVOLOR.DataModel.Configuration.MonsterSpawnArea, IIdentifiable, IConvertibleTo<MonsterSpawnArea>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="GameMap"/> as its basic model.</summary>
    [JsonPropertyName("gameMap")]
    public GameMapDefinition? RawGameMap
    {
        // A map that is not the GameMapDefinition type of this namespace reads as null through
        // `as`, so it is written as null.
        get => this.GameMap as GameMapDefinition;
        set => this.GameMap = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.GameMapDefinition? GameMap
    {
        get => base.GameMap;
        // This property is marked JsonIgnore so the map is written once, under "gameMap" through
        // the raw property.
        set => base.GameMap = value;
    }

    /// <summary>Gets or sets <see cref="MonsterDefinition"/> as its basic model.</summary>
    [JsonPropertyName("monsterDefinition")]
    public MonsterDefinition? RawMonsterDefinition
    {
        // Here the property name and the type name are the same. The getter casts the base
        // reference to the MonsterDefinition of this namespace, and a different implementation
        // yields null.
        get => this.MonsterDefinition as MonsterDefinition;
        set => this.MonsterDefinition = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.MonsterDefinition? MonsterDefinition
    {
        get => base.MonsterDefinition;
        set => base.MonsterDefinition = value;
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.MonsterSpawnArea Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new MonsterSpawnArea();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.MonsterSpawnArea other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // The id is copied after the base values, so AssignValuesOf also gives the target the
        // source's identity for equality.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public MonsterSpawnArea Convert()
    {
        return this;
    }
}
