using RENVOLOR.DataModel.Composition;
using RENVOLOR.Interfaces;

namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted CharacterClass.
/// </summary>
public partial class CharacterClass
{
    /// <summary>Gets or sets the CanGetCreated.</summary>
    public virtual bool CanGetCreated { get; set; }

    /// <summary>Gets or sets the ComboDefinition.</summary>
    public virtual RENVOLOR.DataModel.Configuration.SkillComboDefinition? ComboDefinition { get; set; }

    /// <summary>Gets or sets the CreationAllowedFlag.</summary>
    public virtual byte CreationAllowedFlag { get; set; }

    /// <summary>Gets or sets the FruitCalculation.</summary>
    public virtual RENVOLOR.DataModel.Configuration.FruitCalculationStrategy FruitCalculation { get; set; }

    /// <summary>Gets or sets the HomeMap.</summary>
    public virtual RENVOLOR.DataModel.Configuration.GameMapDefinition? HomeMap { get; set; }

    /// <summary>Gets or sets the IntroducedIn.</summary>
    public virtual RENVOLOR.DataModel.Configuration.GameVersion IntroducedIn { get; set; }

    /// <summary>Gets or sets the IsActive.</summary>
    public virtual bool IsActive { get; set; }

    /// <summary>Gets or sets the IsMasterClass.</summary>
    public virtual bool IsMasterClass { get; set; }

    /// <summary>Gets or sets the LevelRequirementByCreation.</summary>
    public virtual short LevelRequirementByCreation { get; set; }

    /// <summary>Gets or sets the LevelWarpRequirementReductionPercent.</summary>
    public virtual int LevelWarpRequirementReductionPercent { get; set; }

    /// <summary>Gets or sets the Name.</summary>
    public virtual LocalizedString Name { get; set; }

    /// <summary>Gets or sets the NextGenerationClass.</summary>
    public virtual RENVOLOR.DataModel.Configuration.CharacterClass? NextGenerationClass { get; set; }

    /// <summary>Gets or sets the Number.</summary>
    public virtual byte Number { get; set; }

    /// <summary>Gets or sets the AttributeCombinations.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.AttributeSystem.AttributeRelationship> AttributeCombinations { get; protected set; } = null!;

    /// <summary>Gets or sets the BaseAttributeValues.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.AttributeSystem.ConstValueAttribute> BaseAttributeValues { get; protected set; } = null!;

    /// <summary>Gets or sets the StatAttributes.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.StatAttributeDefinition> StatAttributes { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual CharacterClass Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new CharacterClass();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(CharacterClass other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.CanGetCreated = other.CanGetCreated;
        this.ComboDefinition = other.ComboDefinition;
        this.CreationAllowedFlag = other.CreationAllowedFlag;
        this.FruitCalculation = other.FruitCalculation;
        this.HomeMap = other.HomeMap;
        this.IntroducedIn = other.IntroducedIn;
        this.IsActive = other.IsActive;
        this.IsMasterClass = other.IsMasterClass;
        this.LevelRequirementByCreation = other.LevelRequirementByCreation;
        this.LevelWarpRequirementReductionPercent = other.LevelWarpRequirementReductionPercent;
        this.Name = other.Name;
        this.NextGenerationClass = other.NextGenerationClass;
        this.Number = other.Number;
        if (this.AttributeCombinations is not null && other.AttributeCombinations is not null)
        {
            this.AttributeCombinations.Clear();
            foreach (var item in other.AttributeCombinations)
            {
                this.AttributeCombinations.Add(item);
            }
        }

        if (this.BaseAttributeValues is not null && other.BaseAttributeValues is not null)
        {
            this.BaseAttributeValues.Clear();
            foreach (var item in other.BaseAttributeValues)
            {
                this.BaseAttributeValues.Add(item);
            }
        }

        if (this.StatAttributes is not null && other.StatAttributes is not null)
        {
            this.StatAttributes.Clear();
            foreach (var item in other.StatAttributes)
            {
                this.StatAttributes.Add(item.Clone(gameConfiguration));
            }
        }
    }
}
