/*
 * Serializes the data-model item appearance with its definition and its visible option types typed
 * as basic models. The base properties are ignored by the JSON serializer. Their Raw counterparts
 * carry the names. The single reference is type-tested on read. The option types are held in a
 * plain list behind a lazily built adapter. A Guid Id governs equality, hashing and what Clone
 * copies over.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Entities.ItemAppearance"/> which is serialized as JSON with resolved references.
/// </summary>
public class ItemAppearance : global::RENVOLOR.DataModel.Entities.ItemAppearance, IIdentifiable, IConvertibleTo<ItemAppearance>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="Definition"/> as its basic model.</summary>
    [JsonPropertyName("definition")]
    public ItemDefinition? RawDefinition
    {
        // A definition of a different concrete type reads as null here and so is left out of the
        // JSON.
        get => this.Definition as ItemDefinition;
        set => this.Definition = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition? Definition
    {
        get => base.Definition;
        set => base.Definition = value;
    }

    /// <summary>Gets the serialized items of <see cref="VisibleOptions"/>.</summary>
    [JsonPropertyName("visibleOptions")]
    public ICollection<ItemOptionType> RawVisibleOptions { get; } = new List<ItemOptionType>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Items.ItemOptionType> VisibleOptions
    {
        // The adapter is made once, when the base property is still null, and reused afterwards
        // over RawVisibleOptions.
        get => base.VisibleOptions ?? (base.VisibleOptions = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Items.ItemOptionType, ItemOptionType>(this.RawVisibleOptions));
        protected set
        {
            // Clears through the adapter, then adds each given option type in turn, so storage
            // stays in RawVisibleOptions.
            this.VisibleOptions.Clear();
            foreach (var item in value)
            {
                this.VisibleOptions.Add(item);
            }
        }
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Entities.ItemAppearance Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // A new ItemAppearance is filled by AssignValuesOf instead of being copied field by field
        // here, so the Id step there also applies to clones.
        var clone = new ItemAppearance();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Entities.ItemAppearance other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Equal Ids mean equal objects for any IIdentifiable; other objects use the base rule.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // Only the Id feeds the hash, matching Equals.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public ItemAppearance Convert()
    {
        return this;
    }
}
