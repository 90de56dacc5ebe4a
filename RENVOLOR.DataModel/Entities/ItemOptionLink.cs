namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The persisted ItemOptionLink.
/// </summary>
public partial class ItemOptionLink
{
    /// <summary>Gets or sets the Index.</summary>
    public virtual int Index { get; set; }

    /// <summary>Gets or sets the ItemOption.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Items.IncreasableItemOption? ItemOption { get; set; }

    /// <summary>Gets or sets the Level.</summary>
    public virtual int Level { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual ItemOptionLink Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemOptionLink();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(ItemOptionLink other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Index = other.Index;
        this.ItemOption = other.ItemOption;
        this.Level = other.Level;
    }
}
