/*
 * Makes the data-model item option link storable as JSON with a Guid Id. Its linked option is
 * exposed as RawItemOption, typed as the basic-model IncreasableItemOption, while the ItemOption
 * override stays hidden from the serializer. Both views share the base property, and cloning,
 * copying and Id-based equality follow the same pattern as the other basic-model classes.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Entities.ItemOptionLink"/> which is serialized as JSON with resolved references.
/// </summary>
public class ItemOptionLink : global::RENVOLOR.DataModel.Entities.ItemOptionLink, IIdentifiable, IConvertibleTo<ItemOptionLink>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="ItemOption"/> as its basic model.</summary>
    [JsonPropertyName("itemOption")]
    public IncreasableItemOption? RawItemOption
    {
        // Yields null for a stored option that is not the basic-model subclass.
        get => this.ItemOption as IncreasableItemOption;
        set => this.ItemOption = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.Items.IncreasableItemOption? ItemOption
    {
        get => base.ItemOption;
        set => base.ItemOption = value;
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Entities.ItemOptionLink Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemOptionLink();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Entities.ItemOptionLink other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Two links with equal Id compare equal even if their linked options differ; likewise a
        // new link equals any other IIdentifiable whose Id is still Guid.Empty.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public ItemOptionLink Convert()
    {
        return this;
    }
}
