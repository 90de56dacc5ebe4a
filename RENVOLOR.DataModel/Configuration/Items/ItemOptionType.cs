using RENVOLOR.Interfaces;

namespace RENVOLOR.DataModel.Configuration.Items;

/// <summary>
/// The persisted ItemOptionType.
/// </summary>
public partial class ItemOptionType
{
    /// <summary>Gets or sets the Description.</summary>
    public virtual LocalizedString Description { get; set; }

    /// <summary>Gets or sets the IsVisible.</summary>
    public virtual bool IsVisible { get; set; }

    /// <summary>Gets or sets the Name.</summary>
    public virtual LocalizedString Name { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual ItemOptionType Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemOptionType();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(ItemOptionType other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Description = other.Description;
        this.IsVisible = other.IsVisible;
        this.Name = other.Name;
    }
}
