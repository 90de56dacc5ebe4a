/*
 * Wraps the data-model item crafting so its simple crafting settings serialize as a basic-model
 * object. The base property is hidden with JsonIgnore. A Raw property under the JSON name reads
 * the base value through a type test and writes it back unchanged. A Guid Id drives equality and
 * hashing and is copied into clones.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCrafting"/> which is serialized as JSON with resolved references.
/// </summary>
public class ItemCrafting : global::RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCrafting, IIdentifiable, IConvertibleTo<ItemCrafting>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="SimpleCraftingSettings"/> as its basic model.</summary>
    [JsonPropertyName("simpleCraftingSettings")]
    public SimpleCraftingSettings? RawSimpleCraftingSettings
    {
        // Settings of any other concrete type read as null, so they are not written under this
        // JSON name.
        get => this.SimpleCraftingSettings as SimpleCraftingSettings;
        set => this.SimpleCraftingSettings = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.ItemCrafting.SimpleCraftingSettings? SimpleCraftingSettings
    {
        get => base.SimpleCraftingSettings;
        set => base.SimpleCraftingSettings = value;
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCrafting Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // Building the basic-model type keeps the clone serializable through
        // RawSimpleCraftingSettings.
        var clone = new ItemCrafting();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCrafting other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // The Id is taken from GetId on the source after the base values are copied.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Equality is by Id against any IIdentifiable, otherwise by the base rule.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // Hash from the Id only, in step with Equals.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public ItemCrafting Convert()
    {
        return this;
    }
}
