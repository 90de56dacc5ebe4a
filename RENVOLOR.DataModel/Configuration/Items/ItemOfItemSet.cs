namespace RENVOLOR.DataModel.Configuration.Items;

/// <summary>
/// The persisted ItemOfItemSet.
/// </summary>
public partial class ItemOfItemSet
{
    /// <summary>Gets or sets the AncientSetDiscriminator.</summary>
    public virtual int AncientSetDiscriminator { get; set; }

    /// <summary>Gets or sets the BonusOption.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Items.IncreasableItemOption? BonusOption { get; set; }

    /// <summary>Gets or sets the ItemDefinition.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Items.ItemDefinition? ItemDefinition { get; set; }

    /// <summary>Gets or sets the ItemSetGroup.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Items.ItemSetGroup? ItemSetGroup { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual ItemOfItemSet Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemOfItemSet();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(ItemOfItemSet other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.AncientSetDiscriminator = other.AncientSetDiscriminator;
        this.BonusOption = other.BonusOption;
        this.ItemDefinition = other.ItemDefinition;
        this.ItemSetGroup = other.ItemSetGroup;
    }
}
