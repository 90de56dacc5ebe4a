/*
 * Adapts the data-model item-of-set entry for JSON by exposing each reference to another
 * configuration object twice. One view is a Raw property typed with the basic-model class that
 * System.Text.Json handles, and the other is the ignored data-model override that other code uses.
 * Both views read and write the same base-class storage, so setting one is visible through the
 * other. Clone and AssignValuesOf copy the entry with its Id, and equality depends only on Id.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.Items.ItemOfItemSet"/> which is serialized as JSON with resolved references.
/// </summary>
public class ItemOfItemSet : global::RENVOLOR.DataModel.Configuration.Items.ItemOfItemSet, IIdentifiable, IConvertibleTo<ItemOfItemSet>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="BonusOption"/> as its basic model.</summary>
    [JsonPropertyName("bonusOption")]
    public IncreasableItemOption? RawBonusOption
    {
        // The as cast yields null when the stored option is not the basic-model
        // IncreasableItemOption, so such a reference is written to JSON as null even though
        // BonusOption still holds it.
        get => this.BonusOption as IncreasableItemOption;
        // The null-forgiving operator only silences the nullability warning; a null from JSON is
        // stored as is and clears BonusOption.
        set => this.BonusOption = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.Items.IncreasableItemOption? BonusOption
    {
        get => base.BonusOption;
        set => base.BonusOption = value;
    }

    /// <summary>Gets or sets <see cref="ItemDefinition"/> as its basic model.</summary>
    [JsonPropertyName("itemDefinition")]
    public ItemDefinition? RawItemDefinition
    {
        get => this.ItemDefinition as ItemDefinition;
        set => this.ItemDefinition = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition? ItemDefinition
    {
        // Overridden only to carry JsonIgnore; reads and writes go straight to the base storage
        // that RawItemDefinition also uses.
        get => base.ItemDefinition;
        set => base.ItemDefinition = value;
    }

    /// <summary>Gets or sets <see cref="ItemSetGroup"/> as its basic model.</summary>
    [JsonPropertyName("itemSetGroup")]
    public ItemSetGroup? RawItemSetGroup
    {
        get => this.ItemSetGroup as ItemSetGroup;
        set => this.ItemSetGroup = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.Items.ItemSetGroup? ItemSetGroup
    {
        get => base.ItemSetGroup;
        set => base.ItemSetGroup = value;
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.Items.ItemOfItemSet Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemOfItemSet();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.Items.ItemOfItemSet other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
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
    public ItemOfItemSet Convert()
    {
        return this;
    }
}
