namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.Items.ItemOfItemSet"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(ItemOfItemSet), Schema = "config")]
internal partial class ItemOfItemSet : RENVOLOR.DataModel.Configuration.Items.ItemOfItemSet, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="BonusOption"/>.</summary>
    public Guid? BonusOptionId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="BonusOption"/>.</summary>
    [ForeignKey(nameof(BonusOptionId))]
    public IncreasableItemOption? RawBonusOption
    {
        get => base.BonusOption as IncreasableItemOption;
        set => base.BonusOption = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.Items.IncreasableItemOption? BonusOption
    {
        get => base.BonusOption;
        set
        {
            base.BonusOption = value;
            this.BonusOptionId = this.RawBonusOption?.Id;
        }
    }

    /// <summary>Gets or sets the key of <see cref="ItemDefinition"/>.</summary>
    public Guid? ItemDefinitionId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="ItemDefinition"/>.</summary>
    [ForeignKey(nameof(ItemDefinitionId))]
    public ItemDefinition? RawItemDefinition
    {
        get => base.ItemDefinition as ItemDefinition;
        set => base.ItemDefinition = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.Items.ItemDefinition? ItemDefinition
    {
        get => base.ItemDefinition;
        set
        {
            base.ItemDefinition = value;
            this.ItemDefinitionId = this.RawItemDefinition?.Id;
        }
    }

    /// <summary>Gets or sets the key of <see cref="ItemSetGroup"/>.</summary>
    public Guid? ItemSetGroupId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="ItemSetGroup"/>.</summary>
    [ForeignKey(nameof(ItemSetGroupId))]
    public ItemSetGroup? RawItemSetGroup
    {
        get => base.ItemSetGroup as ItemSetGroup;
        set => base.ItemSetGroup = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.Items.ItemSetGroup? ItemSetGroup
    {
        get => base.ItemSetGroup;
        set
        {
            base.ItemSetGroup = value;
            this.ItemSetGroupId = this.RawItemSetGroup?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
