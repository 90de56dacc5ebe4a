using RENVOLOR.DataModel.Composition;

namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted CashShopConfiguration.
/// </summary>
public partial class CashShopConfiguration
{
    /// <summary>Gets or sets the BannerSaleZone.</summary>
    public virtual short BannerSaleZone { get; set; }

    /// <summary>Gets or sets the BannerYear.</summary>
    public virtual short BannerYear { get; set; }

    /// <summary>Gets or sets the BannerYearId.</summary>
    public virtual short BannerYearId { get; set; }

    /// <summary>Gets or sets the ScriptSaleZone.</summary>
    public virtual short ScriptSaleZone { get; set; }

    /// <summary>Gets or sets the ScriptYear.</summary>
    public virtual short ScriptYear { get; set; }

    /// <summary>Gets or sets the ScriptYearId.</summary>
    public virtual short ScriptYearId { get; set; }

    /// <summary>Gets or sets the Packages.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.CashShopPackage> Packages { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual CashShopConfiguration Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new CashShopConfiguration();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(CashShopConfiguration other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.BannerSaleZone = other.BannerSaleZone;
        this.BannerYear = other.BannerYear;
        this.BannerYearId = other.BannerYearId;
        this.ScriptSaleZone = other.ScriptSaleZone;
        this.ScriptYear = other.ScriptYear;
        this.ScriptYearId = other.ScriptYearId;
        if (this.Packages is not null && other.Packages is not null)
        {
            this.Packages.Clear();
            foreach (var item in other.Packages)
            {
                this.Packages.Add(item.Clone(gameConfiguration));
            }
        }
    }
}
