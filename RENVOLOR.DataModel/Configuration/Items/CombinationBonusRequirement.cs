namespace RENVOLOR.DataModel.Configuration.Items;

/// <summary>
/// The persisted CombinationBonusRequirement.
/// </summary>
public partial class CombinationBonusRequirement
{
    /// <summary>Gets or sets the MinimumCount.</summary>
    public virtual int MinimumCount { get; set; }

    /// <summary>Gets or sets the OptionType.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Items.ItemOptionType? OptionType { get; set; }

    /// <summary>Gets or sets the SubOptionType.</summary>
    public virtual int SubOptionType { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual CombinationBonusRequirement Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new CombinationBonusRequirement();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(CombinationBonusRequirement other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.MinimumCount = other.MinimumCount;
        this.OptionType = other.OptionType;
        this.SubOptionType = other.SubOptionType;
    }
}
