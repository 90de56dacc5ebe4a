/*
 * Gives the data-model crafting result item a JSON form in which its item definition is a
 * basic-model object. The base property is ignored by the serializer. RawItemDefinition under the
 * JSON name reads the base value through a type test and sets it directly. A Guid Id is the basis
 * for equality and hashing and is copied by Clone.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCraftingResultItem"/> which is serialized as JSON with resolved references.
/// </summary>
public class ItemCraftingResultItem : global::RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCraftingResultItem, IIdentifiable, IConvertibleTo<ItemCraftingResultItem>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="ItemDefinition"/> as its basic model.</summary>
    [JsonPropertyName("itemDefinition")]
    public ItemDefinition? RawItemDefinition
    {
        // The property and the cast target share a name; the as-cast targets the basic-model
        // ItemDefinition type and yields null for any other definition type.
        get => this.ItemDefinition as ItemDefinition;
        // A null from JSON passes straight to the base property.
        set => this.ItemDefinition = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition? ItemDefinition
    {
        get => base.ItemDefinition;
        set => base.ItemDefinition = value;
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCraftingResultItem Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // The clone is the basic-model type and is filled through AssignValuesOf, so its Id
        // follows the source too.
        var clone = new ItemCraftingResultItem();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCraftingResultItem other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Id decides equality against any IIdentifiable; other objects use the base comparison.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // Hash from Id only, consistent with Equals.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public ItemCraftingResultItem Convert()
    {
        return this;
    }
}
