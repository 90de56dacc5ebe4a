/*
 * Lets simple crafting settings be serialized as JSON, keeping the required and result items in
 * plain lists under JSON names. The inherited collections are hidden from the serializer. On first
 * access each one is filled with a CollectionAdapter built over the matching raw list and stored
 * in the base property, so both sides work on that list. Clone and AssignValuesOf copy the base
 * values and then Id, and equality goes by Id.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.ItemCrafting.SimpleCraftingSettings"/> which is serialized as JSON with resolved references.
/// </summary>
public class SimpleCraftingSettings : global::RENVOLOR.DataModel.Configuration.ItemCrafting.SimpleCraftingSettings, IIdentifiable, IConvertibleTo<SimpleCraftingSettings>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets the serialized items of <see cref="RequiredItems"/>.</summary>
    [JsonPropertyName("requiredItems")]
    public ICollection<ItemCraftingRequiredItem> RawRequiredItems { get; } = new List<ItemCraftingRequiredItem>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCraftingRequiredItem> RequiredItems
    {
        // On first read the base property is null, so an adapter over RawRequiredItems is created
        // and cached there; later reads return that same adapter.
        get => base.RequiredItems ?? (base.RequiredItems = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCraftingRequiredItem, ItemCraftingRequiredItem>(this.RawRequiredItems));
        protected set
        {
            // The getter runs first and creates the adapter if needed, so the old entries are
            // cleared from the raw list it wraps.
            this.RequiredItems.Clear();
            // Each incoming item is added through the adapter one at a time, so an empty value
            // leaves the collection empty.
            foreach (var item in value)
            {
                this.RequiredItems.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="ResultItems"/>.</summary>
    [JsonPropertyName("resultItems")]
    public ICollection<ItemCraftingResultItem> RawResultItems { get; } = new List<ItemCraftingResultItem>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCraftingResultItem> ResultItems
    {
        // Created lazily and kept in the base property, so the result items are backed by
        // RawResultItems.
        get => base.ResultItems ?? (base.ResultItems = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCraftingResultItem, ItemCraftingResultItem>(this.RawResultItems));
        protected set
        {
            this.ResultItems.Clear();
            foreach (var item in value)
            {
                this.ResultItems.Add(item);
            }
        }
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.ItemCrafting.SimpleCraftingSettings Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // The copy is the persistence subclass, so its collections are again backed by their raw
        // lists.
        var clone = new SimpleCraftingSettings();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.ItemCrafting.SimpleCraftingSettings other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // Id comes from GetId of the source and is set once the base copy is done.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Equal Id means equal for any IIdentifiable; other objects use the base comparison.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public SimpleCraftingSettings Convert()
    {
        return this;
    }
}
