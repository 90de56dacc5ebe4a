namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.MiniGameReward"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(MiniGameReward), Schema = "config")]
internal partial class MiniGameReward : RENVOLOR.DataModel.Configuration.MiniGameReward, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="ItemReward"/>.</summary>
    public Guid? ItemRewardId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="ItemReward"/>.</summary>
    [ForeignKey(nameof(ItemRewardId))]
    public DropItemGroup? RawItemReward
    {
        get => base.ItemReward as DropItemGroup;
        set => base.ItemReward = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.DropItemGroup? ItemReward
    {
        get => base.ItemReward;
        set
        {
            base.ItemReward = value;
            this.ItemRewardId = this.RawItemReward?.Id;
        }
    }

    /// <summary>Gets or sets the key of <see cref="RequiredKill"/>.</summary>
    public Guid? RequiredKillId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="RequiredKill"/>.</summary>
    [ForeignKey(nameof(RequiredKillId))]
    public MonsterDefinition? RawRequiredKill
    {
        get => base.RequiredKill as MonsterDefinition;
        set => base.RequiredKill = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.MonsterDefinition? RequiredKill
    {
        get => base.RequiredKill;
        set
        {
            base.RequiredKill = value;
            this.RequiredKillId = this.RawRequiredKill?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
