/*
 * Persistence subtype of the attribute requirement that adds a Guid identity and JSON mapping. The
 * attribute is serialized as "attribute" through RawAttribute, typed with this layer's
 * AttributeDefinition, while the inherited Attribute is hidden from JSON; both read and write the
 * same base value. Clone and AssignValuesOf copy through the base and then set the Id that Equals
 * and GetHashCode compare.
 */
namespace RENVOLOR.Persistence.BasicModel;
using System.Text.Json.Serialization;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.AttributeSystem;
using RENVOLOR.Persistence.Json;

public class AttributeRequirement : RENVOLOR.DataModel.Configuration.Items.AttributeRequirement, IIdentifiable, IConvertibleTo<AttributeRequirement>
{
    public Guid Id { get; set; }

    [JsonPropertyName("attribute")]
    public AttributeDefinition? RawAttribute
    {
        // The as cast yields null when the stored attribute is not this layer's
        // AttributeDefinition, so such a value is not written to JSON.
        get => this.Attribute as AttributeDefinition;
        set => this.Attribute = value;
    }

    [JsonIgnore]
    public override RENVOLOR.AttributeSystem.AttributeDefinition? Attribute
    {
        get => base.Attribute;
        set => base.Attribute = value;
    }

    public override RENVOLOR.DataModel.Configuration.Items.AttributeRequirement Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        AttributeRequirement o = new AttributeRequirement();
        o.AssignValuesOf(this, gameConfiguration);
        return o;
    }

    public override void AssignValuesOf(RENVOLOR.DataModel.Configuration.Items.AttributeRequirement other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        this.Id = other.GetId();
    }

    public override bool Equals(object? obj)
    {
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    public override int GetHashCode()
    {
        return this.Id.GetHashCode();
    }

    public AttributeRequirement Convert()
    {
        return this;
    }
}
