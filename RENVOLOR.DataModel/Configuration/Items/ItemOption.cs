namespace RENVOLOR.DataModel.Configuration.Items;

/// <summary>
/// The persisted ItemOption.
/// </summary>
public partial class ItemOption
{
    /// <summary>Gets or sets the Number.</summary>
    public virtual int Number { get; set; }

    /// <summary>Gets or sets the OptionType.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Items.ItemOptionType? OptionType { get; set; }

    /// <summary>Gets or sets the PowerUpDefinition.</summary>
    public virtual RENVOLOR.DataModel.Attributes.PowerUpDefinition? PowerUpDefinition { get; set; }

    /// <summary>Gets or sets the SubOptionType.</summary>
    public virtual int SubOptionType { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual ItemOption Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemOption();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(ItemOption other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Number = other.Number;
        this.OptionType = other.OptionType;
        this.PowerUpDefinition = other.PowerUpDefinition;
        this.SubOptionType = other.SubOptionType;
    }
}
