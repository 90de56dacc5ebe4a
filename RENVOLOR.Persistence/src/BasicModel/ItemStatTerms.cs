namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.Items.ItemStatTerms"/> which is serialized as JSON with resolved references.
/// </summary>
public class ItemStatTerms : global::RENVOLOR.DataModel.Configuration.Items.ItemStatTerms, IIdentifiable, IConvertibleTo<ItemStatTerms>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="Attribute"/> as its basic model.</summary>
    [JsonPropertyName("attribute")]
    public AttributeDefinition? RawAttribute
    {
        get => this.Attribute as AttributeDefinition;
        set => this.Attribute = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.AttributeSystem.AttributeDefinition? Attribute
    {
        get => base.Attribute;
        set => base.Attribute = value;
    }

    /// <summary>Gets or sets <see cref="Table"/> as its basic model.</summary>
    [JsonPropertyName("table")]
    public ItemLevelBonusTable? RawTable
    {
        get => this.Table as ItemLevelBonusTable;
        set => this.Table = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.Items.ItemLevelBonusTable? Table
    {
        get => base.Table;
        set => base.Table = value;
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.Items.ItemStatTerms Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemStatTerms();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.Items.ItemStatTerms other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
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
    public ItemStatTerms Convert()
    {
        return this;
    }
}
