using RENVOLOR.DataModel.Composition;
using RENVOLOR.Interfaces;

namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted Skill.
/// </summary>
public partial class Skill
{
    /// <summary>Gets or sets the AreaSkillSettings.</summary>
    public virtual RENVOLOR.DataModel.Configuration.AreaSkillSettings? AreaSkillSettings { get; set; }

    /// <summary>Gets or sets the AttackDamage.</summary>
    public virtual int AttackDamage { get; set; }

    /// <summary>Gets or sets the DamageType.</summary>
    public virtual RENVOLOR.DataModel.Configuration.DamageType DamageType { get; set; }

    /// <summary>Gets or sets the ElementalModifierTarget.</summary>
    public virtual RENVOLOR.AttributeSystem.AttributeDefinition? ElementalModifierTarget { get; set; }

    /// <summary>Gets or sets the ImplicitTargetRange.</summary>
    public virtual short ImplicitTargetRange { get; set; }

    /// <summary>Gets or sets the MagicEffectDef.</summary>
    public virtual RENVOLOR.DataModel.Configuration.MagicEffectDefinition? MagicEffectDef { get; set; }

    /// <summary>Gets or sets the MasterDefinition.</summary>
    public virtual RENVOLOR.DataModel.Configuration.MasterSkillDefinition? MasterDefinition { get; set; }

    /// <summary>Gets or sets the MovesTarget.</summary>
    public virtual bool MovesTarget { get; set; }

    /// <summary>Gets or sets the MovesToTarget.</summary>
    public virtual bool MovesToTarget { get; set; }

    /// <summary>Gets or sets the Name.</summary>
    public virtual LocalizedString Name { get; set; }

    /// <summary>Gets or sets the Number.</summary>
    public virtual short Number { get; set; }

    /// <summary>Gets or sets the NumberOfHitsPerAttack.</summary>
    public virtual short NumberOfHitsPerAttack { get; set; }

    /// <summary>Gets or sets the Range.</summary>
    public virtual short Range { get; set; }

    /// <summary>Gets or sets the SkillType.</summary>
    public virtual RENVOLOR.DataModel.Configuration.SkillType SkillType { get; set; }

    /// <summary>Gets or sets the SkipElementalModifier.</summary>
    public virtual bool SkipElementalModifier { get; set; }

    /// <summary>Gets or sets the Target.</summary>
    public virtual RENVOLOR.DataModel.Configuration.SkillTarget Target { get; set; }

    /// <summary>Gets or sets the TargetRestriction.</summary>
    public virtual RENVOLOR.DataModel.Configuration.SkillTargetRestriction TargetRestriction { get; set; }

    /// <summary>Gets or sets the AttributeRelationships.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.AttributeSystem.AttributeRelationship> AttributeRelationships { get; protected set; } = null!;

    /// <summary>Gets or sets the ConsumeRequirements.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.AttributeRequirement> ConsumeRequirements { get; protected set; } = null!;

    /// <summary>Gets or sets the QualifiedCharacters.</summary>
    public virtual ICollection<RENVOLOR.DataModel.Configuration.CharacterClass> QualifiedCharacters { get; protected set; } = null!;

    /// <summary>Gets or sets the Requirements.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.AttributeRequirement> Requirements { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual Skill Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new Skill();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(Skill other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.AreaSkillSettings = other.AreaSkillSettings;
        this.AttackDamage = other.AttackDamage;
        this.DamageType = other.DamageType;
        this.ElementalModifierTarget = other.ElementalModifierTarget;
        this.ImplicitTargetRange = other.ImplicitTargetRange;
        this.MagicEffectDef = other.MagicEffectDef;
        this.MasterDefinition = other.MasterDefinition;
        this.MovesTarget = other.MovesTarget;
        this.MovesToTarget = other.MovesToTarget;
        this.Name = other.Name;
        this.Number = other.Number;
        this.NumberOfHitsPerAttack = other.NumberOfHitsPerAttack;
        this.Range = other.Range;
        this.SkillType = other.SkillType;
        this.SkipElementalModifier = other.SkipElementalModifier;
        this.Target = other.Target;
        this.TargetRestriction = other.TargetRestriction;
        if (this.AttributeRelationships is not null && other.AttributeRelationships is not null)
        {
            this.AttributeRelationships.Clear();
            foreach (var item in other.AttributeRelationships)
            {
                this.AttributeRelationships.Add(item);
            }
        }

        if (this.ConsumeRequirements is not null && other.ConsumeRequirements is not null)
        {
            this.ConsumeRequirements.Clear();
            foreach (var item in other.ConsumeRequirements)
            {
                this.ConsumeRequirements.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.QualifiedCharacters is not null && other.QualifiedCharacters is not null)
        {
            this.QualifiedCharacters.Clear();
            foreach (var item in other.QualifiedCharacters)
            {
                this.QualifiedCharacters.Add(item);
            }
        }

        if (this.Requirements is not null && other.Requirements is not null)
        {
            this.Requirements.Clear();
            foreach (var item in other.Requirements)
            {
                this.Requirements.Add(item.Clone(gameConfiguration));
            }
        }
    }
}
