namespace RENVOLOR.DataModel.Configuration.Items;

/// <summary>
/// The persisted ItemStatProfile.
/// </summary>
public partial class ItemStatProfile
{
    /// <summary>Gets or sets the ExcellentLevelAdd.</summary>
    public int? ExcellentLevelAdd { get; set; }

    /// <summary>Gets or sets the LevelPerItemLevel.</summary>
    public int? LevelPerItemLevel { get; set; }

    /// <summary>Gets or sets the Name.</summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>Gets or sets the StrengthPerOptionLevel.</summary>
    public int? StrengthPerOptionLevel { get; set; }

    /// <summary>Gets or sets the RequirementFormulas.</summary>
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.ItemRequirementFormula> RequirementFormulas { get; protected set; } = null!;

    /// <summary>Gets or sets the StatTerms.</summary>
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.ItemStatTerms> StatTerms { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual ItemStatProfile Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemStatProfile();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(ItemStatProfile other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.ExcellentLevelAdd = other.ExcellentLevelAdd;
        this.LevelPerItemLevel = other.LevelPerItemLevel;
        this.Name = other.Name;
        this.StrengthPerOptionLevel = other.StrengthPerOptionLevel;
    }
}
