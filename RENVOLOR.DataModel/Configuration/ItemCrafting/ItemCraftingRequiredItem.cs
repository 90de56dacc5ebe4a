namespace RENVOLOR.DataModel.Configuration.ItemCrafting;

/// <summary>
/// The persisted ItemCraftingRequiredItem.
/// </summary>
public partial class ItemCraftingRequiredItem
{
    /// <summary>Gets or sets the AddPercentage.</summary>
    public virtual byte AddPercentage { get; set; }

    /// <summary>Gets or sets the FailResult.</summary>
    public virtual RENVOLOR.DataModel.Configuration.ItemCrafting.MixResult FailResult { get; set; }

    /// <summary>Gets or sets the MaximumAmount.</summary>
    public virtual byte MaximumAmount { get; set; }

    /// <summary>Gets or sets the MaximumItemLevel.</summary>
    public virtual byte MaximumItemLevel { get; set; }

    /// <summary>Gets or sets the MinimumAmount.</summary>
    public virtual byte MinimumAmount { get; set; }

    /// <summary>Gets or sets the MinimumItemLevel.</summary>
    public virtual byte MinimumItemLevel { get; set; }

    /// <summary>Gets or sets the NpcPriceDivisor.</summary>
    public virtual int NpcPriceDivisor { get; set; }

    /// <summary>Gets or sets the Reference.</summary>
    public virtual byte Reference { get; set; }

    /// <summary>Gets or sets the SuccessResult.</summary>
    public virtual RENVOLOR.DataModel.Configuration.ItemCrafting.MixResult SuccessResult { get; set; }

    /// <summary>Gets or sets the PossibleItems.</summary>
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.ItemDefinition> PossibleItems { get; protected set; } = null!;

    /// <summary>Gets or sets the RequiredItemOptions.</summary>
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.ItemOptionType> RequiredItemOptions { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual ItemCraftingRequiredItem Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemCraftingRequiredItem();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(ItemCraftingRequiredItem other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.AddPercentage = other.AddPercentage;
        this.FailResult = other.FailResult;
        this.MaximumAmount = other.MaximumAmount;
        this.MaximumItemLevel = other.MaximumItemLevel;
        this.MinimumAmount = other.MinimumAmount;
        this.MinimumItemLevel = other.MinimumItemLevel;
        this.NpcPriceDivisor = other.NpcPriceDivisor;
        this.Reference = other.Reference;
        this.SuccessResult = other.SuccessResult;
        if (this.PossibleItems is not null && other.PossibleItems is not null)
        {
            this.PossibleItems.Clear();
            foreach (var item in other.PossibleItems)
            {
                this.PossibleItems.Add(item);
            }
        }

        if (this.RequiredItemOptions is not null && other.RequiredItemOptions is not null)
        {
            this.RequiredItemOptions.Clear();
            foreach (var item in other.RequiredItemOptions)
            {
                this.RequiredItemOptions.Add(item);
            }
        }
    }
}
