namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.DropItemGroup"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(DropItemGroup), Schema = "config")]
internal partial class DropItemGroup : RENVOLOR.DataModel.Configuration.DropItemGroup, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="Monster"/>.</summary>
    public Guid? MonsterId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="Monster"/>.</summary>
    [ForeignKey(nameof(MonsterId))]
    public MonsterDefinition? RawMonster
    {
        get => base.Monster as MonsterDefinition;
        set => base.Monster = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.MonsterDefinition? Monster
    {
        get => base.Monster;
        set
        {
            base.Monster = value;
            this.MonsterId = this.RawMonster?.Id;
        }
    }

    /// <summary>Gets the join entries which hold <see cref="PossibleItems"/>.</summary>
    public ICollection<DropItemGroupItemDefinition> JoinedPossibleItems { get; } = new List<DropItemGroupItemDefinition>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Items.ItemDefinition> PossibleItems => base.PossibleItems ??= new ManyToManyCollectionAdapter<RENVOLOR.DataModel.Configuration.Items.ItemDefinition, DropItemGroupItemDefinition>(this.JoinedPossibleItems, joinEntity => joinEntity.ItemDefinition, entity => new DropItemGroupItemDefinition { DropItemGroup = this, DropItemGroupId = this.Id, ItemDefinition = (ItemDefinition)entity, ItemDefinitionId = ((ItemDefinition)entity).Id });

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
