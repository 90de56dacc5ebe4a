using RENVOLOR.DataModel.Composition;
using RENVOLOR.Interfaces;

namespace RENVOLOR.DataModel.Configuration.Items;

/// <summary>
/// The persisted ItemPriceDefinition.
/// </summary>
public partial class ItemPriceDefinition
{
    /// <summary>Gets or sets the BasePriceFormula.</summary>
    public virtual string? BasePriceFormula { get; set; }

    /// <summary>Gets or sets the CraftingReferencePrice.</summary>
    public virtual long? CraftingReferencePrice { get; set; }

    /// <summary>Gets or sets the Modifiers.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Items.ItemPriceModifiers Modifiers { get; set; }

    /// <summary>Gets or sets the Name.</summary>
    public virtual LocalizedString Name { get; set; }

    /// <summary>Gets or sets the QuantityScaling.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Items.ItemPriceQuantityScaling QuantityScaling { get; set; }

    /// <summary>Gets or sets the SellingPriceRounding.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Items.ItemPriceRounding SellingPriceRounding { get; set; }

    /// <summary>Gets or sets the PricePerLevel.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.ItemLevelPrice> PricePerLevel { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual ItemPriceDefinition Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemPriceDefinition();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(ItemPriceDefinition other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.BasePriceFormula = other.BasePriceFormula;
        this.CraftingReferencePrice = other.CraftingReferencePrice;
        this.Modifiers = other.Modifiers;
        this.Name = other.Name;
        this.QuantityScaling = other.QuantityScaling;
        this.SellingPriceRounding = other.SellingPriceRounding;
        if (this.PricePerLevel is not null && other.PricePerLevel is not null)
        {
            this.PricePerLevel.Clear();
            foreach (var item in other.PricePerLevel)
            {
                this.PricePerLevel.Add(item.Clone(gameConfiguration));
            }
        }
    }
}
