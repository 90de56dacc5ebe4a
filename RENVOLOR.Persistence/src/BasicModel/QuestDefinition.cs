/*
 * Wraps the data-model quest definition in a type that can be written as JSON and adds a Guid
 * identity. Its qualified character class and quest giver are written through raw properties typed
 * as basic-model classes, and the inherited properties are hidden from JSON. The required items,
 * required monster kills and rewards are stored in get-only raw lists. The model-facing collection
 * properties wrap those lists in adapters the first time they are read, so both views share the
 * same items. Cloning copies the base values and then the id, and equality and hashing depend on
 * that id alone.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.Quests.QuestDefinition"/> which is serialized as JSON with resolved references.
/// </summary>
public class QuestDefinition : global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition, IIdentifiable, IConvertibleTo<QuestDefinition>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="QualifiedCharacter"/> as its basic model.</summary>
    [JsonPropertyName("qualifiedCharacter")]
    public CharacterClass? RawQualifiedCharacter
    {
        // A character class that is not the CharacterClass type of this namespace reads as null
        // through `as`, so it is written as null.
        get => this.QualifiedCharacter as CharacterClass;
        set => this.QualifiedCharacter = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.CharacterClass? QualifiedCharacter
    {
        get => base.QualifiedCharacter;
        // This property is marked JsonIgnore so the class is written once, under
        // "qualifiedCharacter".
        set => base.QualifiedCharacter = value;
    }

    /// <summary>Gets or sets <see cref="QuestGiver"/> as its basic model.</summary>
    [JsonPropertyName("questGiver")]
    public MonsterDefinition? RawQuestGiver
    {
        get => this.QuestGiver as MonsterDefinition;
        // The quest giver is narrowed to the basic-model MonsterDefinition. A null from JSON
        // clears the reference despite the `value!` operator.
        set => this.QuestGiver = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.MonsterDefinition? QuestGiver
    {
        get => base.QuestGiver;
        set => base.QuestGiver = value;
    }

    /// <summary>Gets the serialized items of <see cref="RequiredItems"/>.</summary>
    [JsonPropertyName("requiredItems")]
    public ICollection<QuestItemRequirement> RawRequiredItems { get; } = new List<QuestItemRequirement>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Quests.QuestItemRequirement> RequiredItems
    {
        // Builds an adapter over RawRequiredItems the first time it is read and stores it in the
        // base property. Items added here therefore end up in the serialized list.
        get => base.RequiredItems ?? (base.RequiredItems = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Quests.QuestItemRequirement, QuestItemRequirement>(this.RawRequiredItems));
        protected set
        {
            // Contents are replaced through the adapter instead of swapping the get-only raw list.
            // For example, assigning two requirements leaves RawRequiredItems with exactly those
            // two.
            this.RequiredItems.Clear();
            foreach (var item in value)
            {
                this.RequiredItems.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="RequiredMonsterKills"/>.</summary>
    [JsonPropertyName("requiredMonsterKills")]
    public ICollection<QuestMonsterKillRequirement> RawRequiredMonsterKills { get; } = new List<QuestMonsterKillRequirement>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Quests.QuestMonsterKillRequirement> RequiredMonsterKills
    {
        // Builds the same kind of cached adapter over RawRequiredMonsterKills.
        get => base.RequiredMonsterKills ?? (base.RequiredMonsterKills = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Quests.QuestMonsterKillRequirement, QuestMonsterKillRequirement>(this.RawRequiredMonsterKills));
        protected set
        {
            this.RequiredMonsterKills.Clear();
            foreach (var item in value)
            {
                this.RequiredMonsterKills.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="Rewards"/>.</summary>
    [JsonPropertyName("rewards")]
    public ICollection<QuestReward> RawRewards { get; } = new List<QuestReward>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Quests.QuestReward> Rewards
    {
        // Builds a cached adapter over RawRewards, so rewards added through the model property are
        // the ones serialized.
        get => base.Rewards ?? (base.Rewards = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Quests.QuestReward, QuestReward>(this.RawRewards));
        protected set
        {
            this.Rewards.Clear();
            foreach (var item in value)
            {
                this.Rewards.Add(item);
            }
        }
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new QuestDefinition();
        // AssignValuesOf fills the new instance, so the clone gets the base values and the
        // source's id.
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // The id is set after the base copy, so the target carries the source's identity.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Equality by Id alone means two loaded copies of one quest compare equal even if their
        // rewards differ.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public QuestDefinition Convert()
    {
        return this;
    }
}
