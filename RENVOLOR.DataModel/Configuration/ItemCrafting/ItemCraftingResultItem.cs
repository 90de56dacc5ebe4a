namespace RENVOLOR.DataModel.Configuration.ItemCrafting;

/// <summary>
/// The persisted ItemCraftingResultItem.
/// </summary>
public partial class ItemCraftingResultItem
{
    /// <summary>Gets or sets the AddLevel.</summary>
    public virtual byte AddLevel { get; set; }

    /// <summary>Gets or sets the Durability.</summary>
    public virtual byte? Durability { get; set; }

    /// <summary>Gets or sets the ItemDefinition.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Items.ItemDefinition? ItemDefinition { get; set; }

    /// <summary>Gets or sets the RandomMaximumLevel.</summary>
    public virtual byte RandomMaximumLevel { get; set; }

    /// <summary>Gets or sets the RandomMinimumLevel.</summary>
    public virtual byte RandomMinimumLevel { get; set; }

    /// <summary>Gets or sets the Reference.</summary>
    public virtual byte Reference { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual ItemCraftingResultItem Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemCraftingResultItem();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(ItemCraftingResultItem other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.AddLevel = other.AddLevel;
        this.Durability = other.Durability;
        this.ItemDefinition = other.ItemDefinition;
        this.RandomMaximumLevel = other.RandomMaximumLevel;
        this.RandomMinimumLevel = other.RandomMinimumLevel;
        this.Reference = other.Reference;
    }
}
