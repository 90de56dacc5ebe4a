/*
 * Wraps the data-model monster attribute in a type that can be written as JSON, with a Guid
 * identity. Its attribute definition reference is written through a raw property typed as the
 * basic-model AttributeDefinition, and the inherited property is hidden from the serializer.
 * Cloning copies the base values and then the id, equality depends only on that id, and Convert
 * returns the instance itself.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.MonsterAttribute"/> which is serialized as JSON with resolved references.
/// </summary>
public class MonsterAttribute : global::RENVOLOR.DataModel.Configuration.MonsterAttribute, IIdentifiable, IConvertibleTo<MonsterAttribute>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="AttributeDefinition"/> as its basic model.</summary>
    [JsonPropertyName("attributeDefinition")]
    public AttributeDefinition? RawAttributeDefinition
    {
        // `as` gives null when the stored definition is not the AttributeDefinition type of this
        // namespace, so the serializer then writes null for this reference.
        get => this.AttributeDefinition as AttributeDefinition;
        set => this.AttributeDefinition = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.AttributeSystem.AttributeDefinition? AttributeDefinition
    {
        get => base.AttributeDefinition;
        // This property is marked JsonIgnore so the reference is written only once, under
        // "attributeDefinition" through the raw property, even though both names reach the same
        // base value.
        set => base.AttributeDefinition = value;
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.MonsterAttribute Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new MonsterAttribute();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.MonsterAttribute other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Comparing by Id lets two separately loaded copies of one attribute compare equal.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public MonsterAttribute Convert()
    {
        return this;
    }
}
