/*
 * Persists a character's quest state as JSON. The active and last finished quests and the
 * monster-kill requirement states are exposed through Raw properties typed as the persistence
 * models. The inherited data-model properties are kept out of the serializer with JsonIgnore. Both
 * views read and write one backing value, so a change made through either side shows up in the
 * other. Clone and AssignValuesOf copy the values together with the Id, and Equals and GetHashCode
 * base identity on that Id.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Entities.CharacterQuestState"/> which is serialized as JSON with resolved references.
/// </summary>
public class CharacterQuestState : global::RENVOLOR.DataModel.Entities.CharacterQuestState, IIdentifiable, IConvertibleTo<CharacterQuestState>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="ActiveQuest"/> as its basic model.</summary>
    [JsonPropertyName("activeQuest")]
    public QuestDefinition? RawActiveQuest
    {
        // The cast gives null when the assigned quest is not this persistence QuestDefinition
        // type, so only basic-model quests are written to JSON.
        get => this.ActiveQuest as QuestDefinition;
        // The null-forgiving operator only silences the compiler, so a null read from JSON is
        // stored as null.
        set => this.ActiveQuest = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition? ActiveQuest
    {
        get => base.ActiveQuest;
        set => base.ActiveQuest = value;
    }

    /// <summary>Gets or sets <see cref="LastFinishedQuest"/> as its basic model.</summary>
    [JsonPropertyName("lastFinishedQuest")]
    public QuestDefinition? RawLastFinishedQuest
    {
        get => this.LastFinishedQuest as QuestDefinition;
        set => this.LastFinishedQuest = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition? LastFinishedQuest
    {
        get => base.LastFinishedQuest;
        set => base.LastFinishedQuest = value;
    }

    /// <summary>Gets the serialized items of <see cref="RequirementStates"/>.</summary>
    [JsonPropertyName("requirementStates")]
    public ICollection<QuestMonsterKillRequirementState> RawRequirementStates { get; } = new List<QuestMonsterKillRequirementState>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Entities.QuestMonsterKillRequirementState> RequirementStates
    {
        // The adapter is created on the first read and then kept in the base property. It wraps
        // RawRequirementStates, so items added through the data-model collection end up in the
        // serialized list.
        get => base.RequirementStates ?? (base.RequirementStates = new CollectionAdapter<global::RENVOLOR.DataModel.Entities.QuestMonsterKillRequirementState, QuestMonsterKillRequirementState>(this.RawRequirementStates));
        protected set
        {
            // Going through the getter creates the adapter first, so clearing and refilling
            // changes the contents of RawRequirementStates rather than replacing that list.
            this.RequirementStates.Clear();
            foreach (var item in value)
            {
                this.RequirementStates.Add(item);
            }
        }
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Entities.CharacterQuestState Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new CharacterQuestState();
        // AssignValuesOf also copies the Id, so the clone compares equal to this instance under
        // Equals.
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Entities.CharacterQuestState other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // The Id is taken from other through GetId, after the base values have been copied.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Any IIdentifiable of any concrete type counts as equal when its Id matches. Other
        // objects fall back to base equality.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // Hashing by Id stays consistent with Equals. Changing the Id while the object is in a
        // hashed collection leaves it under its old bucket.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public CharacterQuestState Convert()
    {
        return this;
    }
}
