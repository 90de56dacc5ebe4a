/*
 * Gives the data-model base power-up definition a JSON form whose bonus-per-level table and target
 * attribute are basic-model objects. Each base reference is hidden from the serializer, and a Raw
 * property takes its JSON name. That Raw property reads the base value through a type test and
 * writes to it directly. Equality and hashing both rest on the Guid Id, which Clone copies from
 * the source.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.Items.ItemBasePowerUpDefinition"/> which is serialized as JSON with resolved references.
/// </summary>
public class ItemBasePowerUpDefinition : global::RENVOLOR.DataModel.Configuration.Items.ItemBasePowerUpDefinition, IIdentifiable, IConvertibleTo<ItemBasePowerUpDefinition>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="BonusPerLevelTable"/> as its basic model.</summary>
    [JsonPropertyName("bonusPerLevelTable")]
    public ItemLevelBonusTable? RawBonusPerLevelTable
    {
        // The as-cast filters out tables that are not basic-model ItemLevelBonusTable instances,
        // which then read as null and are not serialized here.
        get => this.BonusPerLevelTable as ItemLevelBonusTable;
        // A null value passes through to the base, clearing the table; the ! changes nothing at
        // run time.
        set => this.BonusPerLevelTable = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.Items.ItemLevelBonusTable? BonusPerLevelTable
    {
        get => base.BonusPerLevelTable;
        set => base.BonusPerLevelTable = value;
    }

    /// <summary>Gets or sets <see cref="TargetAttribute"/> as its basic model.</summary>
    [JsonPropertyName("targetAttribute")]
    public AttributeDefinition? RawTargetAttribute
    {
        // The target attribute is declared in the attribute-system namespace, and only basic-model
        // AttributeDefinition instances survive this cast.
        get => this.TargetAttribute as AttributeDefinition;
        set => this.TargetAttribute = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.AttributeSystem.AttributeDefinition? TargetAttribute
    {
        get => base.TargetAttribute;
        set => base.TargetAttribute = value;
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.Items.ItemBasePowerUpDefinition Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // The clone is the basic-model type, so its references stay reachable through the Raw
        // properties after AssignValuesOf.
        var clone = new ItemBasePowerUpDefinition();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.Items.ItemBasePowerUpDefinition other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // Set last, after the base copy, from GetId on the source.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Matches any IIdentifiable by Id alone.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // Consistent with Equals because both use only the Id.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public ItemBasePowerUpDefinition Convert()
    {
        return this;
    }
}
