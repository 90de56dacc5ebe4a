namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted CashShopProduct.
/// </summary>
public partial class CashShopProduct
{
    /// <summary>Gets or sets the Duration.</summary>
    public virtual TimeSpan Duration { get; set; }

    /// <summary>Gets or sets the ItemDefinition.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Items.ItemDefinition? ItemDefinition { get; set; }

    /// <summary>Gets or sets the ItemLevel.</summary>
    public virtual byte ItemLevel { get; set; }

    /// <summary>Gets or sets the Price.</summary>
    public virtual int Price { get; set; }

    /// <summary>Gets or sets the PriceSequence.</summary>
    public virtual int PriceSequence { get; set; }

    /// <summary>Gets or sets the ProductSequence.</summary>
    public virtual int ProductSequence { get; set; }

    /// <summary>Gets or sets the Quantity.</summary>
    public virtual int Quantity { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual CashShopProduct Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new CashShopProduct();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(CashShopProduct other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Duration = other.Duration;
        this.ItemDefinition = other.ItemDefinition;
        this.ItemLevel = other.ItemLevel;
        this.Price = other.Price;
        this.PriceSequence = other.PriceSequence;
        this.ProductSequence = other.ProductSequence;
        this.Quantity = other.Quantity;
    }
}
