/*
 * Stores a crafting requirement as JSON with its possible item definitions and required option
 * types kept as basic-model objects. Both collections live in plain Raw lists that carry the JSON
 * names. The data-model collections are adapters over these lists, created on first access and
 * cached in the base properties. The base collections themselves are skipped by the serializer. A
 * Guid Id sets equality and hashing and is carried into clones.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCraftingRequiredItem"/> which is serialized as JSON with resolved references.
/// </summary>
public class ItemCraftingRequiredItem : global::RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCraftingRequiredItem, IIdentifiable, IConvertibleTo<ItemCraftingRequiredItem>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets the serialized items of <see cref="PossibleItems"/>.</summary>
    [JsonPropertyName("possibleItems")]
    public ICollection<ItemDefinition> RawPossibleItems { get; } = new List<ItemDefinition>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition> PossibleItems
    {
        // Built only while the base property is null, so every read after the first returns the
        // same adapter over RawPossibleItems.
        get => base.PossibleItems ?? (base.PossibleItems = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition, ItemDefinition>(this.RawPossibleItems));
        protected set
        {
            // The getter runs first, so the adapter is in place; clearing and re-adding keeps
            // RawPossibleItems as the single store.
            this.PossibleItems.Clear();
            foreach (var item in value)
            {
                this.PossibleItems.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="RequiredItemOptions"/>.</summary>
    [JsonPropertyName("requiredItemOptions")]
    public ICollection<ItemOptionType> RawRequiredItemOptions { get; } = new List<ItemOptionType>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Items.ItemOptionType> RequiredItemOptions
    {
        // Same lazy adapter pattern, here over RawRequiredItemOptions.
        get => base.RequiredItemOptions ?? (base.RequiredItemOptions = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Items.ItemOptionType, ItemOptionType>(this.RawRequiredItemOptions));
        protected set
        {
            // Replaces contents item by item instead of swapping the collection object.
            this.RequiredItemOptions.Clear();
            foreach (var item in value)
            {
                this.RequiredItemOptions.Add(item);
            }
        }
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCraftingRequiredItem Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // A basic-model instance is created so the clone still exposes the Raw lists to the
        // serializer.
        var clone = new ItemCraftingRequiredItem();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCraftingRequiredItem other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // Copied after base.AssignValuesOf, using GetId on the source.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Two IIdentifiable objects with the same Id are equal regardless of type.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // Only the Id is hashed, matching Equals.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public ItemCraftingRequiredItem Convert()
    {
        return this;
    }
}
