/*
 * Adds Guid identity and JSON mapping to the data-model option-of-level. Its one reference, the
 * power-up definition, is serialized through RawPowerUpDefinition, while the PowerUpDefinition
 * override carries JsonIgnore. Clone creates a new instance and copies into it with
 * AssignValuesOf, and Equals and GetHashCode use Id only.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.Items.ItemOptionOfLevel"/> which is serialized as JSON with resolved references.
/// </summary>
public class ItemOptionOfLevel : global::RENVOLOR.DataModel.Configuration.Items.ItemOptionOfLevel, IIdentifiable, IConvertibleTo<ItemOptionOfLevel>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="PowerUpDefinition"/> as its basic model.</summary>
    [JsonPropertyName("powerUpDefinition")]
    public PowerUpDefinition? RawPowerUpDefinition
    {
        // A PowerUpDefinition that is not the basic-model subclass reads as null here and is
        // written to JSON as null.
        get => this.PowerUpDefinition as PowerUpDefinition;
        // Writes through the override to base storage; a null from deserialization clears the
        // reference.
        set => this.PowerUpDefinition = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Attributes.PowerUpDefinition? PowerUpDefinition
    {
        get => base.PowerUpDefinition;
        set => base.PowerUpDefinition = value;
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.Items.ItemOptionOfLevel Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemOptionOfLevel();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.Items.ItemOptionOfLevel other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // Id assignment follows the base copy and takes whatever GetId returns for the source.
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
        // Keeps hashing consistent with Equals, which also looks only at Id.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public ItemOptionOfLevel Convert()
    {
        return this;
    }
}
