/*
 * Persistence-side master skill definition. Its replaced skill, root and target attribute each
 * have a typed Raw property for JSON, and its passive power-ups and required master skills are
 * held in plain lists. The data-model properties for these collections wrap the lists in
 * CollectionAdapter instances when they are first read. Cloning creates this type and copies
 * through AssignValuesOf, which copies the base values first and then the identifier. Equals and
 * GetHashCode rely only on Id.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.MasterSkillDefinition"/> which is serialized as JSON with resolved references.
/// </summary>
public class MasterSkillDefinition : global::RENVOLOR.DataModel.Configuration.MasterSkillDefinition, IIdentifiable, IConvertibleTo<MasterSkillDefinition>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="ReplacedSkill"/> as its basic model.</summary>
    [JsonPropertyName("replacedSkill")]
    public Skill? RawReplacedSkill
    {
        // The as-cast yields null for a skill that is not this persistence type, so JSON writes
        // null for it.
        get => this.ReplacedSkill as Skill;
        // A null coming from JSON is passed through unchanged to the base property.
        set => this.ReplacedSkill = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.Skill? ReplacedSkill
    {
        // Forwarding override that only adds JsonIgnore, so the reference appears in JSON only as
        // "replacedSkill".
        get => base.ReplacedSkill;
        set => base.ReplacedSkill = value;
    }

    /// <summary>Gets or sets <see cref="Root"/> as its basic model.</summary>
    [JsonPropertyName("root")]
    public MasterSkillRoot? RawRoot
    {
        // Root is read as the persistence MasterSkillRoot type. Any other implementation reads as
        // null here.
        get => this.Root as MasterSkillRoot;
        set => this.Root = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.MasterSkillRoot? Root
    {
        get => base.Root;
        set => base.Root = value;
    }

    /// <summary>Gets or sets <see cref="TargetAttribute"/> as its basic model.</summary>
    [JsonPropertyName("targetAttribute")]
    public AttributeDefinition? RawTargetAttribute
    {
        // Same as-cast rule for the target attribute, which is serialized under "targetAttribute".
        get => this.TargetAttribute as AttributeDefinition;
        set => this.TargetAttribute = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.AttributeSystem.AttributeDefinition? TargetAttribute
    {
        get => base.TargetAttribute;
        set => base.TargetAttribute = value;
    }

    /// <summary>Gets the serialized items of <see cref="PassivePowerUps"/>.</summary>
    [JsonPropertyName("passivePowerUps")]
    public ICollection<PowerUpDefinition> RawPassivePowerUps { get; } = new List<PowerUpDefinition>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Attributes.PowerUpDefinition> PassivePowerUps
    {
        // The adapter over RawPassivePowerUps is created on first access and stored in the base
        // property, so it is reused afterwards.
        get => base.PassivePowerUps ?? (base.PassivePowerUps = new CollectionAdapter<global::RENVOLOR.DataModel.Attributes.PowerUpDefinition, PowerUpDefinition>(this.RawPassivePowerUps));
        protected set
        {
            // The getter runs before Clear, so the adapter exists. A null value throws in the
            // foreach after the content has been cleared.
            this.PassivePowerUps.Clear();
            foreach (var item in value)
            {
                this.PassivePowerUps.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="RequiredMasterSkills"/>.</summary>
    [JsonPropertyName("requiredMasterSkills")]
    public ICollection<Skill> RawRequiredMasterSkills { get; } = new List<Skill>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Skill> RequiredMasterSkills
    {
        // Required master skills are stored as a list of the persistence Skill type, wrapped for
        // the data-model view.
        get => base.RequiredMasterSkills ?? (base.RequiredMasterSkills = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Skill, Skill>(this.RawRequiredMasterSkills));
        protected set
        {
            // Content is replaced item by item through the adapter, which keeps
            // RawRequiredMasterSkills as the list that is serialized.
            this.RequiredMasterSkills.Clear();
            foreach (var item in value)
            {
                this.RequiredMasterSkills.Add(item);
            }
        }
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.MasterSkillDefinition Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // Cloning produces this persistence type, so the copy has the same Raw-backed properties.
        var clone = new MasterSkillDefinition();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.MasterSkillDefinition other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // The identifier is written after the base copy.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Any IIdentifiable with a matching Id is equal. Other arguments defer to base equality.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // Only Id is hashed. Changing it while the object is stored in a hash set or dictionary
        // makes it unreachable there.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public MasterSkillDefinition Convert()
    {
        return this;
    }
}
