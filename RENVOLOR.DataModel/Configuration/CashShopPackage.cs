using RENVOLOR.DataModel.Composition;
using RENVOLOR.Interfaces;

namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted CashShopPackage.
/// </summary>
public partial class CashShopPackage
{
    /// <summary>Gets or sets the CoinType.</summary>
    public virtual RENVOLOR.DataModel.Configuration.CashShopCoinType CoinType { get; set; }

    /// <summary>Gets or sets the IsBundle.</summary>
    public virtual bool IsBundle { get; set; }

    /// <summary>Gets or sets the IsForSale.</summary>
    public virtual bool IsForSale { get; set; }

    /// <summary>Gets or sets the IsGiftable.</summary>
    public virtual bool IsGiftable { get; set; }

    /// <summary>Gets or sets the Name.</summary>
    public virtual LocalizedString Name { get; set; }

    /// <summary>Gets or sets the PackageSequence.</summary>
    public virtual int PackageSequence { get; set; }

    /// <summary>Gets or sets the Price.</summary>
    public virtual int Price { get; set; }

    /// <summary>Gets or sets the Products.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.CashShopProduct> Products { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual CashShopPackage Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new CashShopPackage();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(CashShopPackage other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.CoinType = other.CoinType;
        this.IsBundle = other.IsBundle;
        this.IsForSale = other.IsForSale;
        this.IsGiftable = other.IsGiftable;
        this.Name = other.Name;
        this.PackageSequence = other.PackageSequence;
        this.Price = other.Price;
        if (this.Products is not null && other.Products is not null)
        {
            this.Products.Clear();
            foreach (var item in other.Products)
            {
                this.Products.Add(item.Clone(gameConfiguration));
            }
        }
    }
}
