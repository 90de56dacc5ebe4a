/*
 * Basic-model AccountAttributeGrant: the Attribute reference is hidden from JSON and exposed as
 * RawAttribute under "attribute", typed as the basic AttributeDefinition. Cloning, id copying and
 * equality by Id follow the same pattern as the other basic models.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Entities.AccountAttributeGrant"/> which is serialized as JSON with resolved references.
/// </summary>
public class AccountAttributeGrant : global::RENVOLOR.DataModel.Entities.AccountAttributeGrant, IIdentifiable, IConvertibleTo<AccountAttributeGrant>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="Attribute"/> as its basic model.</summary>
    [JsonPropertyName("attribute")]
    public AttributeDefinition? RawAttribute
    {
        // Yields null if Attribute holds an AttributeDefinition that is not the basic model.
        get => this.Attribute as AttributeDefinition;
        set => this.Attribute = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.AttributeSystem.AttributeDefinition? Attribute
    {
        get => base.Attribute;
        set => base.Attribute = value;
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Entities.AccountAttributeGrant Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // Creating the basic type keeps the JSON mapping on the copy.
        var clone = new AccountAttributeGrant();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Entities.AccountAttributeGrant other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // The Id is taken from the source after the base copy, so a clone carries its source's id.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Equality is by Id against any IIdentifiable.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public AccountAttributeGrant Convert()
    {
        return this;
    }
}
