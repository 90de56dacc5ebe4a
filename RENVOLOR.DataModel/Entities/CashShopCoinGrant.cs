namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The persisted CashShopCoinGrant.
/// </summary>
public partial class CashShopCoinGrant
{
    /// <summary>Gets or sets the AccountId.</summary>
    public virtual Guid AccountId { get; set; }

    /// <summary>Gets or sets the Amount.</summary>
    public virtual int Amount { get; set; }

    /// <summary>Gets or sets the AppliedAt.</summary>
    public virtual DateTime? AppliedAt { get; set; }

    /// <summary>Gets or sets the CoinType.</summary>
    public virtual RENVOLOR.DataModel.Configuration.CashShopCoinType CoinType { get; set; }

    /// <summary>Gets or sets the CreatedAt.</summary>
    public virtual DateTime CreatedAt { get; set; }

    /// <summary>Gets or sets the GrantedBy.</summary>
    public virtual string? GrantedBy { get; set; }

    /// <summary>Gets or sets the Id.</summary>
    public virtual Guid Id { get; set; }

    /// <summary>Gets or sets the Reason.</summary>
    public virtual string? Reason { get; set; }

    /// <summary>Gets or sets the Reference.</summary>
    public virtual string? Reference { get; set; }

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
