namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted JewelMix.
/// </summary>
public partial class JewelMix
{
    /// <summary>Gets or sets the MixedJewel.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Items.ItemDefinition? MixedJewel { get; set; }

    /// <summary>Gets or sets the Number.</summary>
    public virtual byte Number { get; set; }

    /// <summary>Gets or sets the SingleJewel.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Items.ItemDefinition? SingleJewel { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual JewelMix Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new JewelMix();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(JewelMix other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.MixedJewel = other.MixedJewel;
        this.Number = other.Number;
        this.SingleJewel = other.SingleJewel;
    }
}
