namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.Quests.QuestItemRequirement"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(QuestItemRequirement), Schema = "config")]
internal partial class QuestItemRequirement : RENVOLOR.DataModel.Configuration.Quests.QuestItemRequirement, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="DropItemGroup"/>.</summary>
    public Guid? DropItemGroupId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="DropItemGroup"/>.</summary>
    [ForeignKey(nameof(DropItemGroupId))]
    public DropItemGroup? RawDropItemGroup
    {
        get => base.DropItemGroup as DropItemGroup;
        set => base.DropItemGroup = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.DropItemGroup? DropItemGroup
    {
        get => base.DropItemGroup;
        set
        {
            base.DropItemGroup = value;
            this.DropItemGroupId = this.RawDropItemGroup?.Id;
        }
    }

    /// <summary>Gets or sets the key of <see cref="Item"/>.</summary>
    public Guid? ItemId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="Item"/>.</summary>
    [ForeignKey(nameof(ItemId))]
    public ItemDefinition? RawItem
    {
        get => base.Item as ItemDefinition;
        set => base.Item = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.Items.ItemDefinition? Item
    {
        get => base.Item;
        set
        {
            base.Item = value;
            this.ItemId = this.RawItem?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
