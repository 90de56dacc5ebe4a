/*
 * Wraps the data-model power-up value in a type that can be written as JSON, with a Guid identity.
 * Its related values are stored in a get-only raw list that the serializer fills. The model-facing
 * RelatedValues property wraps that list in an adapter the first time it is read. Cloning,
 * id-based equality and Convert follow the pattern shared by the other basic-model types.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue"/> which is serialized as JSON with resolved references.
/// </summary>
public class PowerUpDefinitionValue : global::RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue, IIdentifiable, IConvertibleTo<PowerUpDefinitionValue>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets the serialized items of <see cref="RelatedValues"/>.</summary>
    [JsonPropertyName("relatedValues")]
    public ICollection<AttributeRelationship> RawRelatedValues { get; } = new List<AttributeRelationship>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.AttributeSystem.AttributeRelationship> RelatedValues
    {
        // On first access this creates an adapter over RawRelatedValues and stores it in the base
        // property, so every later read returns the same adapter, working on the list the
        // serializer uses.
        get => base.RelatedValues ?? (base.RelatedValues = new CollectionAdapter<global::RENVOLOR.AttributeSystem.AttributeRelationship, AttributeRelationship>(this.RawRelatedValues));
        protected set
        {
            // Contents are copied item by item through the adapter, because the raw list cannot be
            // replaced. Assigning two relationships leaves RawRelatedValues with just those two.
            this.RelatedValues.Clear();
            foreach (var item in value)
            {
                this.RelatedValues.Add(item);
            }
        }
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new PowerUpDefinitionValue();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // The id comes from the source after the base copy, so the target ends up equal to the
        // source.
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
    public PowerUpDefinitionValue Convert()
    {
        return this;
    }
}
