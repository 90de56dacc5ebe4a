namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The persisted CashShopCoinGrant.
/// </summary>
public partial class CashShopCoinGrant
{
    /// <summary>Gets or sets the AccountId.</summary>
    public Guid AccountId { get; set; }

    /// <summary>Gets or sets the Amount.</summary>
    public int Amount { get; set; }

    /// <summary>Gets or sets the AppliedAt.</summary>
    public DateTime? AppliedAt { get; set; }

    /// <summary>Gets or sets the CoinType.</summary>
    public RENVOLOR.DataModel.Configuration.CashShopCoinType CoinType { get; set; }

    /// <summary>Gets or sets the CreatedAt.</summary>
    public DateTime CreatedAt { get; set; }

    /// <summary>Gets or sets the GrantedBy.</summary>
    public string? GrantedBy { get; set; }

    /// <summary>Gets or sets the Id.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the Reason.</summary>
    public string? Reason { get; set; }

    /// <summary>Gets or sets the Reference.</summary>
    public string? Reference { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual CashShopCoinGrant Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new CashShopCoinGrant();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(CashShopCoinGrant other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.AccountId = other.AccountId;
        this.Amount = other.Amount;
        this.AppliedAt = other.AppliedAt;
        this.CoinType = other.CoinType;
        this.CreatedAt = other.CreatedAt;
        this.GrantedBy = other.GrantedBy;
        this.Id = other.Id;
        this.Reason = other.Reason;
        this.Reference = other.Reference;
    }
}
