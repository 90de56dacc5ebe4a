/*
 * Lets a skill combo definition be serialized as JSON, keeping its steps in the raw list RawSteps.
 * The inherited Steps is hidden from the serializer, and on first access it becomes a
 * CollectionAdapter over that list, stored in the base property. Clone copies the base values and
 * then Id into a new instance, and equality and hashing go by Id.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.SkillComboDefinition"/> which is serialized as JSON with resolved references.
/// </summary>
public class SkillComboDefinition : global::RENVOLOR.DataModel.Configuration.SkillComboDefinition, IIdentifiable, IConvertibleTo<SkillComboDefinition>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets the serialized items of <see cref="Steps"/>.</summary>
    [JsonPropertyName("steps")]
    public ICollection<SkillComboStep> RawSteps { get; } = new List<SkillComboStep>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.SkillComboStep> Steps
    {
        // The adapter is made once and cached in the base property, so every later read returns
        // the same view over RawSteps.
        get => base.Steps ?? (base.Steps = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.SkillComboStep, SkillComboStep>(this.RawSteps));
        protected set
        {
            // The getter creates the adapter if needed, so the clear works on the raw list before
            // the new steps go in.
            this.Steps.Clear();
            foreach (var item in value)
            {
                this.Steps.Add(item);
            }
        }
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.SkillComboDefinition Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // A persistence instance is created so the copied steps land in its own raw list.
        var clone = new SkillComboDefinition();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.SkillComboDefinition other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // Id is set from GetId of the source after the base values are copied.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // An IIdentifiable with an equal Id counts as the same definition; other objects use the
        // base comparison.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // The hash comes from Id alone, matching Equals.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public SkillComboDefinition Convert()
    {
        return this;
    }
}
