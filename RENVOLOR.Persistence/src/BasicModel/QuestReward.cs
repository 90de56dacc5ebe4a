namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.Quests.QuestReward"/> which is serialized as JSON with resolved references.
/// </summary>
public class QuestReward : global::RENVOLOR.DataModel.Configuration.Quests.QuestReward, IIdentifiable, IConvertibleTo<QuestReward>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="AttributeReward"/> as its basic model.</summary>
    [JsonPropertyName("attributeReward")]
    public AttributeDefinition? RawAttributeReward
    {
        get => this.AttributeReward as AttributeDefinition;
        set => this.AttributeReward = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.AttributeSystem.AttributeDefinition? AttributeReward
    {
        get => base.AttributeReward;
        set => base.AttributeReward = value;
    }

    /// <summary>Gets or sets <see cref="ItemReward"/> as its basic model.</summary>
    [JsonPropertyName("itemReward")]
    public Item? RawItemReward
    {
        get => this.ItemReward as Item;
        set => this.ItemReward = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Entities.Item? ItemReward
    {
        get => base.ItemReward;
        set => base.ItemReward = value;
    }

    /// <summary>Gets or sets <see cref="SkillReward"/> as its basic model.</summary>
    [JsonPropertyName("skillReward")]
    public Skill? RawSkillReward
    {
        get => this.SkillReward as Skill;
        set => this.SkillReward = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.Skill? SkillReward
    {
        get => base.SkillReward;
        set => base.SkillReward = value;
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.Quests.QuestReward Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new QuestReward();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.Quests.QuestReward other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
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
    public QuestReward Convert()
    {
        return this;
    }
}
