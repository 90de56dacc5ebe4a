/*
 * Lets a character's monster kill requirement state be serialized as JSON, with its requirement
 * written as the nested persistence QuestMonsterKillRequirement under the name requirement. The
 * inherited Requirement is hidden from the serializer, and the raw property reads and writes it,
 * so both views share one reference. Clone and AssignValuesOf copy state and then Id, and equality
 * and hashing go by that Id.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Entities.QuestMonsterKillRequirementState"/> which is serialized as JSON with resolved references.
/// </summary>
public class QuestMonsterKillRequirementState : global::RENVOLOR.DataModel.Entities.QuestMonsterKillRequirementState, IIdentifiable, IConvertibleTo<QuestMonsterKillRequirementState>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="Requirement"/> as its basic model.</summary>
    [JsonPropertyName("requirement")]
    public QuestMonsterKillRequirement? RawRequirement
    {
        // A requirement of another implementation reads as null here, so it is not written through
        // this property.
        get => this.Requirement as QuestMonsterKillRequirement;
        // Assigns through the override, so a value set from JSON becomes the inherited Requirement
        // at once.
        set => this.Requirement = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.Quests.QuestMonsterKillRequirement? Requirement
    {
        get => base.Requirement;
        set => base.Requirement = value;
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Entities.QuestMonsterKillRequirementState Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // The clone is the persistence subclass, so its requirement is again reachable through
        // RawRequirement.
        var clone = new QuestMonsterKillRequirementState();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Entities.QuestMonsterKillRequirementState other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // Set last, so the identifier from GetId of the source replaces whatever the base copy
        // left in place.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Equality rests on Id alone when the other object is IIdentifiable, which matches the
        // Id-based hash.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public QuestMonsterKillRequirementState Convert()
    {
        return this;
    }
}
