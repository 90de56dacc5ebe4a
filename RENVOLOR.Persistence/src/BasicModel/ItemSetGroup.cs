/*
 * Gives the data-model item set group a Guid identity and JSON shape. Its option definition is
 * exposed as RawOptions and its member entries as RawItems, a list of basic-model ItemOfItemSet
 * objects. The serializer ignores the Options and Items overrides: Options shares base storage
 * with RawOptions, and Items is a CollectionAdapter over RawItems built on first read. Clone,
 * AssignValuesOf and Id-based equality complete the type.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.Items.ItemSetGroup"/> which is serialized as JSON with resolved references.
/// </summary>
public class ItemSetGroup : global::RENVOLOR.DataModel.Configuration.Items.ItemSetGroup, IIdentifiable, IConvertibleTo<ItemSetGroup>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="Options"/> as its basic model.</summary>
    [JsonPropertyName("options")]
    public ItemOptionDefinition? RawOptions
    {
        // Yields null if Options holds an ItemOptionDefinition that is not the basic-model
        // subclass.
        get => this.Options as ItemOptionDefinition;
        set => this.Options = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.Items.ItemOptionDefinition? Options
    {
        get => base.Options;
        set => base.Options = value;
    }

    /// <summary>Gets the serialized items of <see cref="Items"/>.</summary>
    [JsonPropertyName("items")]
    public ICollection<ItemOfItemSet> RawItems { get; } = new List<ItemOfItemSet>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Items.ItemOfItemSet> Items
    {
        // Once stored in base.Items the adapter is reused; it is rebuilt only if the base property
        // is set back to null.
        get => base.Items ?? (base.Items = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Items.ItemOfItemSet, ItemOfItemSet>(this.RawItems));
        protected set
        {
            // Reading Items here creates the adapter if needed, then its contents are replaced
            // entry by entry.
            this.Items.Clear();
            foreach (var item in value)
            {
                this.Items.Add(item);
            }
        }
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.Items.ItemSetGroup Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemSetGroup();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.Items.ItemSetGroup other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Identity only: groups with equal Id are equal regardless of their items or options.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public ItemSetGroup Convert()
    {
        return this;
    }
}
