/*
 * Adapts the data-model item for JSON so that its item definition, its store price definition, its
 * option links and its set-group entries are emitted as basic-model objects. The base properties
 * carry JsonIgnore, and each Raw twin holds the JSON name. Reads of a single reference filter by
 * basic-model type. Writes pass through unchanged. Each collection is kept in a Raw list and
 * exposed to the data model through an adapter created on first use. Identity comes from the Guid
 * Id, which Equals and GetHashCode share and which Clone carries over.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Entities.Item"/> which is serialized as JSON with resolved references.
/// </summary>
public class Item : global::RENVOLOR.DataModel.Entities.Item, IIdentifiable, IConvertibleTo<Item>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="Definition"/> as its basic model.</summary>
    [JsonPropertyName("definition")]
    public ItemDefinition? RawDefinition
    {
        // Returns null when the definition is a data-model instance that is not the basic-model
        // ItemDefinition, so only basic-model definitions reach the JSON output.
        get => this.Definition as ItemDefinition;
        // The null-forgiving operator only quiets the nullability check; a null read from JSON
        // still reaches the base setter and clears the definition.
        set => this.Definition = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition? Definition
    {
        get => base.Definition;
        set => base.Definition = value;
    }

    /// <summary>Gets or sets <see cref="StorePriceItemDefinition"/> as its basic model.</summary>
    [JsonPropertyName("storePriceItemDefinition")]
    public ItemDefinition? RawStorePriceItemDefinition
    {
        // Same type test as RawDefinition: a store price definition of another concrete type reads
        // as null here.
        get => this.StorePriceItemDefinition as ItemDefinition;
        set => this.StorePriceItemDefinition = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition? StorePriceItemDefinition
    {
        get => base.StorePriceItemDefinition;
        set => base.StorePriceItemDefinition = value;
    }

    /// <summary>Gets the serialized items of <see cref="ItemOptions"/>.</summary>
    [JsonPropertyName("itemOptions")]
    public ICollection<ItemOptionLink> RawItemOptions { get; } = new List<ItemOptionLink>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Entities.ItemOptionLink> ItemOptions
    {
        // Created lazily and cached in the base property, so the data model and the serializer
        // both work off RawItemOptions through one adapter instance.
        get => base.ItemOptions ?? (base.ItemOptions = new CollectionAdapter<global::RENVOLOR.DataModel.Entities.ItemOptionLink, ItemOptionLink>(this.RawItemOptions));
        protected set
        {
            // Replaces the contents rather than the collection object, so the cached adapter and
            // RawItemOptions remain the storage after assignment.
            this.ItemOptions.Clear();
            foreach (var item in value)
            {
                this.ItemOptions.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="ItemSetGroups"/>.</summary>
    [JsonPropertyName("itemSetGroups")]
    public ICollection<ItemOfItemSet> RawItemSetGroups { get; } = new List<ItemOfItemSet>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Items.ItemOfItemSet> ItemSetGroups
    {
        // Same lazy pattern as ItemOptions, backed by RawItemSetGroups.
        get => base.ItemSetGroups ?? (base.ItemSetGroups = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Items.ItemOfItemSet, ItemOfItemSet>(this.RawItemSetGroups));
        protected set
        {
            this.ItemSetGroups.Clear();
            foreach (var item in value)
            {
                this.ItemSetGroups.Add(item);
            }
        }
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Entities.Item Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // Creates the basic-model type rather than the data-model base, so the clone keeps the Raw
        // properties the serializer looks for.
        var clone = new Item();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Entities.Item other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // Runs after the base copy and takes its value from GetId on the source, so the clone's
        // identity follows the source rather than any default set by the copy.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Compares by Id against any IIdentifiable, so a clone and its source can compare equal.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // Depends only on Id; keep Id fixed while the object is a key in a hash-based collection.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public Item Convert()
    {
        // Satisfies IConvertibleTo<Item> without copying, since the object already is the basic
        // model.
        return this;
    }
}
