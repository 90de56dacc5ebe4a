namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.Quests.QuestReward"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(QuestReward), Schema = "config")]
internal partial class QuestReward : RENVOLOR.DataModel.Configuration.Quests.QuestReward, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="AttributeReward"/>.</summary>
    public Guid? AttributeRewardId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="AttributeReward"/>.</summary>
    [ForeignKey(nameof(AttributeRewardId))]
    public AttributeDefinition? RawAttributeReward
    {
        get => base.AttributeReward as AttributeDefinition;
        set => base.AttributeReward = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.AttributeSystem.AttributeDefinition? AttributeReward
    {
        get => base.AttributeReward;
        set
        {
            base.AttributeReward = value;
            this.AttributeRewardId = this.RawAttributeReward?.Id;
        }
    }

    /// <summary>Gets or sets the key of <see cref="ItemReward"/>.</summary>
    public Guid? ItemRewardId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="ItemReward"/>.</summary>
    [ForeignKey(nameof(ItemRewardId))]
    public Item? RawItemReward
    {
        get => base.ItemReward as Item;
        set => base.ItemReward = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Entities.Item? ItemReward
    {
        get => base.ItemReward;
        set
        {
            base.ItemReward = value;
            this.ItemRewardId = this.RawItemReward?.Id;
        }
    }

    /// <summary>Gets or sets the key of <see cref="SkillReward"/>.</summary>
    public Guid? SkillRewardId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="SkillReward"/>.</summary>
    [ForeignKey(nameof(SkillRewardId))]
    public Skill? RawSkillReward
    {
        get => base.SkillReward as Skill;
        set => base.SkillReward = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.Skill? SkillReward
    {
        get => base.SkillReward;
        set
        {
            base.SkillReward = value;
            this.SkillRewardId = this.RawSkillReward?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
