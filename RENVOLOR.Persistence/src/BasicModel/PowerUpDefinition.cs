/*
 * Wraps the data-model power-up definition in a type that can be written as JSON, with a Guid
 * identity. Its boost value and target attribute are written through raw properties typed as
 * basic-model classes, and the inherited properties are hidden from JSON. Clone and AssignValuesOf
 * copy the base values and then the id, and equality and hashing depend on that id alone.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Attributes.PowerUpDefinition"/> which is serialized as JSON with resolved references.
/// </summary>
public class PowerUpDefinition : global::RENVOLOR.DataModel.Attributes.PowerUpDefinition, IIdentifiable, IConvertibleTo<PowerUpDefinition>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="Boost"/> as its basic model.</summary>
    [JsonPropertyName("boost")]
    public PowerUpDefinitionValue? RawBoost
    {
        // A Boost that is some other PowerUpDefinitionValue implementation reads as null here, so
        // it is dropped from the JSON.
        get => this.Boost as PowerUpDefinitionValue;
        set => this.Boost = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue? Boost
    {
        get => base.Boost;
        set => base.Boost = value;
    }

    /// <summary>Gets or sets <see cref="TargetAttribute"/> as its basic model.</summary>
    [JsonPropertyName("targetAttribute")]
    public AttributeDefinition? RawTargetAttribute
    {
        get => this.TargetAttribute as AttributeDefinition;
        // `as` narrows the target attribute to the AttributeDefinition of this namespace. Any
        // other implementation gives null for serialization.
        set => this.TargetAttribute = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.AttributeSystem.AttributeDefinition? TargetAttribute
    {
        get => base.TargetAttribute;
        set => base.TargetAttribute = value;
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Attributes.PowerUpDefinition Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new PowerUpDefinition();
        // The copy goes through AssignValuesOf, so cloning reuses the base copy logic plus the id
        // copy.
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Attributes.PowerUpDefinition other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Any identifiable object with the same Id is equal; other objects fall back to the base
        // Equals.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public PowerUpDefinition Convert()
    {
        return this;
    }
}
