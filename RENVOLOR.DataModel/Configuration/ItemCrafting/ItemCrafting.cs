using RENVOLOR.DataModel.Composition;
using RENVOLOR.Interfaces;

namespace RENVOLOR.DataModel.Configuration.ItemCrafting;

/// <summary>
/// The persisted ItemCrafting.
/// </summary>
public partial class ItemCrafting
{
    /// <summary>Gets or sets the ItemCraftingHandlerClassName.</summary>
    public virtual string ItemCraftingHandlerClassName { get; set; } = string.Empty;

    /// <summary>Gets or sets the Name.</summary>
    public virtual LocalizedString Name { get; set; }

    /// <summary>Gets or sets the Number.</summary>
    public virtual byte Number { get; set; }

    /// <summary>Gets or sets the SimpleCraftingSettings.</summary>
    [MemberOfAggregate]
    public virtual RENVOLOR.DataModel.Configuration.ItemCrafting.SimpleCraftingSettings? SimpleCraftingSettings { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual ItemCrafting Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemCrafting();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(ItemCrafting other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.ItemCraftingHandlerClassName = other.ItemCraftingHandlerClassName;
        this.Name = other.Name;
        this.Number = other.Number;
        this.SimpleCraftingSettings = other.SimpleCraftingSettings;
    }
}
