namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Entities.SkillEntry"/> which is serialized as JSON with resolved references.
/// </summary>
public class SkillEntry : global::RENVOLOR.DataModel.Entities.SkillEntry, IIdentifiable, IConvertibleTo<SkillEntry>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="Skill"/> as its basic model.</summary>
    [JsonPropertyName("skill")]
    public Skill? RawSkill
    {
        get => this.Skill as Skill;
        set => this.Skill = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.Skill? Skill
    {
        get => base.Skill;
        set => base.Skill = value;
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Entities.SkillEntry Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new SkillEntry();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Entities.SkillEntry other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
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
    public SkillEntry Convert()
    {
        return this;
    }
}
