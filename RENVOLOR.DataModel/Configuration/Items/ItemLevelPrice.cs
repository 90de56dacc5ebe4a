namespace RENVOLOR.DataModel.Configuration.Items;

/// <summary>
/// The persisted ItemLevelPrice.
/// </summary>
public partial class ItemLevelPrice
{
    /// <summary>Gets or sets the Level.</summary>
    public virtual int Level { get; set; }

    /// <summary>Gets or sets the Price.</summary>
    public virtual long Price { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual ItemLevelPrice Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemLevelPrice();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(ItemLevelPrice other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Level = other.Level;
        this.Price = other.Price;
    }
}
