namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The persisted ItemAppearance.
/// </summary>
public partial class ItemAppearance
{
    /// <summary>Gets or sets the Definition.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Items.ItemDefinition? Definition { get; set; }

    /// <summary>Gets or sets the ItemSlot.</summary>
    public virtual byte ItemSlot { get; set; }

    /// <summary>Gets or sets the Level.</summary>
    public virtual byte Level { get; set; }

    /// <summary>Gets or sets the VisibleOptions.</summary>
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.ItemOptionType> VisibleOptions { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual ItemAppearance Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemAppearance();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(ItemAppearance other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Definition = other.Definition;
        this.ItemSlot = other.ItemSlot;
        this.Level = other.Level;
        if (this.VisibleOptions is not null && other.VisibleOptions is not null)
        {
            this.VisibleOptions.Clear();
            foreach (var item in other.VisibleOptions)
            {
                this.VisibleOptions.Add(item);
            }
        }
    }
}
