namespace RENVOLOR.DataModel.Configuration.Items;

/// <summary>
/// The persisted ItemRequirementFormula.
/// </summary>
public partial class ItemRequirementFormula
{
    /// <summary>Gets or sets the Add.</summary>
    public virtual int Add { get; set; }

    /// <summary>Gets or sets the Attribute.</summary>
    public virtual RENVOLOR.AttributeSystem.AttributeDefinition? Attribute { get; set; }

    /// <summary>Gets or sets the KeepBase.</summary>
    public virtual bool KeepBase { get; set; }

    /// <summary>Gets or sets the LevelRequirementBasis.</summary>
    public virtual bool LevelRequirementBasis { get; set; }

    /// <summary>Gets or sets the LevelWeight.</summary>
    public virtual int LevelWeight { get; set; }

    /// <summary>Gets or sets the Percent.</summary>
    public virtual int Percent { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual ItemRequirementFormula Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemRequirementFormula();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(ItemRequirementFormula other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Add = other.Add;
        this.Attribute = other.Attribute;
        this.KeepBase = other.KeepBase;
        this.LevelRequirementBasis = other.LevelRequirementBasis;
        this.LevelWeight = other.LevelWeight;
        this.Percent = other.Percent;
    }
}
