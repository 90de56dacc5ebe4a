using RENVOLOR.DataModel.Composition;

namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted MasterSkillDefinition.
/// </summary>
public partial class MasterSkillDefinition
{
    /// <summary>Gets or sets the Aggregation.</summary>
    public virtual RENVOLOR.AttributeSystem.AggregateType Aggregation { get; set; }

    /// <summary>Gets or sets the DisplayValueFormula.</summary>
    public virtual string DisplayValueFormula { get; set; } = string.Empty;

    /// <summary>Gets or sets the ExtendsDuration.</summary>
    public virtual bool ExtendsDuration { get; set; }

    /// <summary>Gets or sets the MaximumLevel.</summary>
    public virtual byte MaximumLevel { get; set; }

    /// <summary>Gets or sets the MinimumLevel.</summary>
    public virtual byte MinimumLevel { get; set; }

    /// <summary>Gets or sets the Rank.</summary>
    public virtual byte Rank { get; set; }

    /// <summary>Gets or sets the ReplacedSkill.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Skill? ReplacedSkill { get; set; }

    /// <summary>Gets or sets the Root.</summary>
    public virtual RENVOLOR.DataModel.Configuration.MasterSkillRoot? Root { get; set; }

    /// <summary>Gets or sets the TargetAttribute.</summary>
    public virtual RENVOLOR.AttributeSystem.AttributeDefinition? TargetAttribute { get; set; }

    /// <summary>Gets or sets the ValueFormula.</summary>
    public virtual string ValueFormula { get; set; } = string.Empty;

    /// <summary>Gets or sets the PassivePowerUps.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Attributes.PowerUpDefinition> PassivePowerUps { get; protected set; } = null!;

    /// <summary>Gets or sets the RequiredMasterSkills.</summary>
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Skill> RequiredMasterSkills { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual MasterSkillDefinition Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new MasterSkillDefinition();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(MasterSkillDefinition other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Aggregation = other.Aggregation;
        this.DisplayValueFormula = other.DisplayValueFormula;
        this.ExtendsDuration = other.ExtendsDuration;
        this.MaximumLevel = other.MaximumLevel;
        this.MinimumLevel = other.MinimumLevel;
        this.Rank = other.Rank;
        this.ReplacedSkill = other.ReplacedSkill;
        this.Root = other.Root;
        this.TargetAttribute = other.TargetAttribute;
        this.ValueFormula = other.ValueFormula;
        if (this.PassivePowerUps is not null && other.PassivePowerUps is not null)
        {
            this.PassivePowerUps.Clear();
            foreach (var item in other.PassivePowerUps)
            {
                this.PassivePowerUps.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.RequiredMasterSkills is not null && other.RequiredMasterSkills is not null)
        {
            this.RequiredMasterSkills.Clear();
            foreach (var item in other.RequiredMasterSkills)
            {
                this.RequiredMasterSkills.Add(item);
            }
        }
    }
}
