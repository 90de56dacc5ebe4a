/*
 * Wraps the data-model option definition for JSON storage, adding a Guid Id and exposing
 * PossibleOptions to the serializer as RawPossibleOptions, a list of basic-model
 * IncreasableItemOption entries. The data-model PossibleOptions is a JsonIgnore override that
 * lazily wraps that list in a CollectionAdapter. Cloning goes through AssignValuesOf, and equality
 * and hash code depend on Id only.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.Items.ItemOptionDefinition"/> which is serialized as JSON with resolved references.
/// </summary>
public class ItemOptionDefinition : global::RENVOLOR.DataModel.Configuration.Items.ItemOptionDefinition, IIdentifiable, IConvertibleTo<ItemOptionDefinition>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets the serialized items of <see cref="PossibleOptions"/>.</summary>
    [JsonPropertyName("possibleOptions")]
    public ICollection<IncreasableItemOption> RawPossibleOptions { get; } = new List<IncreasableItemOption>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Items.IncreasableItemOption> PossibleOptions
    {
        // RawPossibleOptions is created with the object and has no setter, so the adapter built
        // here stays tied to that list for the life of the object.
        get => base.PossibleOptions ?? (base.PossibleOptions = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Items.IncreasableItemOption, IncreasableItemOption>(this.RawPossibleOptions));
        protected set
        {
            // Clear and Add go through the getter, so assigning to the protected setter first
            // makes sure the adapter exists.
            this.PossibleOptions.Clear();
            foreach (var item in value)
            {
                this.PossibleOptions.Add(item);
            }
        }
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.Items.ItemOptionDefinition Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // Starts from a new basic-model instance so the copy has the same Raw properties and JSON
        // mapping as the source.
        var clone = new ItemOptionDefinition();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.Items.ItemOptionDefinition other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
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
    public ItemOptionDefinition Convert()
    {
        return this;
    }
}
