namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.Items.ItemBasePowerUpDefinition"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(ItemBasePowerUpDefinition), Schema = "config")]
internal partial class ItemBasePowerUpDefinition : RENVOLOR.DataModel.Configuration.Items.ItemBasePowerUpDefinition, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="BonusPerLevelTable"/>.</summary>
    public Guid? BonusPerLevelTableId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="BonusPerLevelTable"/>.</summary>
    [ForeignKey(nameof(BonusPerLevelTableId))]
    public ItemLevelBonusTable? RawBonusPerLevelTable
    {
        get => base.BonusPerLevelTable as ItemLevelBonusTable;
        set => base.BonusPerLevelTable = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.Items.ItemLevelBonusTable? BonusPerLevelTable
    {
        get => base.BonusPerLevelTable;
        set
        {
            base.BonusPerLevelTable = value;
            this.BonusPerLevelTableId = this.RawBonusPerLevelTable?.Id;
        }
    }

    /// <summary>Gets or sets the key of <see cref="TargetAttribute"/>.</summary>
    public Guid? TargetAttributeId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="TargetAttribute"/>.</summary>
    [ForeignKey(nameof(TargetAttributeId))]
    public AttributeDefinition? RawTargetAttribute
    {
        get => base.TargetAttribute as AttributeDefinition;
        set => base.TargetAttribute = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.AttributeSystem.AttributeDefinition? TargetAttribute
    {
        get => base.TargetAttribute;
        set
        {
            base.TargetAttribute = value;
            this.TargetAttributeId = this.RawTargetAttribute?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
