namespace RENVOLOR.DataModel.Configuration.Items;

/// <summary>
/// The persisted ItemStatTerms.
/// </summary>
public partial class ItemStatTerms
{
    /// <summary>Gets or sets the AncientAdd.</summary>
    public virtual int AncientAdd { get; set; }

    /// <summary>Gets or sets the AncientAfterLevelBonus.</summary>
    public virtual bool AncientAfterLevelBonus { get; set; }

    /// <summary>Gets or sets the AncientDropLevelDivisor.</summary>
    public virtual int AncientDropLevelDivisor { get; set; }

    /// <summary>Gets or sets the AncientState.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Items.ItemStatTermState AncientState { get; set; }

    /// <summary>Gets or sets the AncientTimes.</summary>
    public virtual int AncientTimes { get; set; }

    /// <summary>Gets or sets the Attribute.</summary>
    public virtual RENVOLOR.AttributeSystem.AttributeDefinition? Attribute { get; set; }

    /// <summary>Gets or sets the ExcellentAdd.</summary>
    public virtual int ExcellentAdd { get; set; }

    /// <summary>Gets or sets the ExcellentDropLevelDivisor.</summary>
    public virtual int ExcellentDropLevelDivisor { get; set; }

    /// <summary>Gets or sets the ExcellentState.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Items.ItemStatTermState ExcellentState { get; set; }

    /// <summary>Gets or sets the ExcellentTimes.</summary>
    public virtual int ExcellentTimes { get; set; }

    /// <summary>Gets or sets the PerLevelAfterHalving.</summary>
    public virtual int? PerLevelAfterHalving { get; set; }

    /// <summary>Gets or sets the Table.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Items.ItemLevelBonusTable? Table { get; set; }

    /// <summary>Gets or sets the TableState.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Items.ItemStatTermState TableState { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual ItemStatTerms Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemStatTerms();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(ItemStatTerms other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.AncientAdd = other.AncientAdd;
        this.AncientAfterLevelBonus = other.AncientAfterLevelBonus;
        this.AncientDropLevelDivisor = other.AncientDropLevelDivisor;
        this.AncientState = other.AncientState;
        this.AncientTimes = other.AncientTimes;
        this.Attribute = other.Attribute;
        this.ExcellentAdd = other.ExcellentAdd;
        this.ExcellentDropLevelDivisor = other.ExcellentDropLevelDivisor;
        this.ExcellentState = other.ExcellentState;
        this.ExcellentTimes = other.ExcellentTimes;
        this.PerLevelAfterHalving = other.PerLevelAfterHalving;
        this.Table = other.Table;
        this.TableState = other.TableState;
    }
}
