/*
 * Maps the data-model price definition to JSON with a Guid Id. Its per-level prices are listed in
 * RawPricePerLevel as basic-model ItemLevelPrice entries, and the JsonIgnore override
 * PricePerLevel wraps that list in a CollectionAdapter created on first use. Cloning routes
 * through AssignValuesOf, and identity comparisons use Id.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.Items.ItemPriceDefinition"/> which is serialized as JSON with resolved references.
/// </summary>
public class ItemPriceDefinition : global::RENVOLOR.DataModel.Configuration.Items.ItemPriceDefinition, IIdentifiable, IConvertibleTo<ItemPriceDefinition>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets the serialized items of <see cref="PricePerLevel"/>.</summary>
    [JsonPropertyName("pricePerLevel")]
    public ICollection<ItemLevelPrice> RawPricePerLevel { get; } = new List<ItemLevelPrice>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Items.ItemLevelPrice> PricePerLevel
    {
        // The adapter is typed with the data-model ItemLevelPrice on the outside and the
        // basic-model ItemLevelPrice on the inside. This lets the override match the base
        // signature while RawPricePerLevel keeps its basic-model element type.
        get => base.PricePerLevel ?? (base.PricePerLevel = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Items.ItemLevelPrice, ItemLevelPrice>(this.RawPricePerLevel));
        protected set
        {
            // Assignment replaces the contents, not the collection object, so existing references
            // to PricePerLevel see the new entries.
            this.PricePerLevel.Clear();
            foreach (var item in value)
            {
                this.PricePerLevel.Add(item);
            }
        }
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.Items.ItemPriceDefinition Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemPriceDefinition();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.Items.ItemPriceDefinition other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // For example, two definitions with the same Guid are equal even when their price lists
        // differ.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public ItemPriceDefinition Convert()
    {
        return this;
    }
}
