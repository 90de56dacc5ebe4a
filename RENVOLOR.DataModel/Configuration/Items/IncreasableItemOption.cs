namespace RENVOLOR.DataModel.Configuration.Items;

/// <summary>
/// The persisted IncreasableItemOption.
/// </summary>
public partial class IncreasableItemOption
{
    /// <summary>Gets or sets the LevelType.</summary>
    public RENVOLOR.DataModel.Configuration.Items.LevelType LevelType { get; set; }

    /// <summary>Gets or sets the Number.</summary>
    public int Number { get; set; }

    /// <summary>Gets or sets the OptionType.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Items.ItemOptionType? OptionType { get; set; }

    /// <summary>Gets or sets the PowerUpDefinition.</summary>
    public virtual RENVOLOR.DataModel.Attributes.PowerUpDefinition? PowerUpDefinition { get; set; }

    /// <summary>Gets or sets the SubOptionType.</summary>
    public int SubOptionType { get; set; }

    /// <summary>Gets or sets the Weight.</summary>
    public byte Weight { get; set; }

    /// <summary>Gets or sets the LevelDependentOptions.</summary>
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.ItemOptionOfLevel> LevelDependentOptions { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual IncreasableItemOption Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new IncreasableItemOption();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(IncreasableItemOption other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.LevelType = other.LevelType;
        this.Number = other.Number;
        this.OptionType = other.OptionType;
        this.PowerUpDefinition = other.PowerUpDefinition;
        this.SubOptionType = other.SubOptionType;
        this.Weight = other.Weight;
    }
}
