namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The persisted CashShopStorageItem.
/// </summary>
public partial class CashShopStorageItem
{
    /// <summary>Gets or sets the AccountId.</summary>
    public virtual Guid AccountId { get; set; }

    /// <summary>Gets or sets the AddedAt.</summary>
    public virtual DateTime AddedAt { get; set; }

    /// <summary>Gets or sets the GiftMessage.</summary>
    public virtual string? GiftMessage { get; set; }

    /// <summary>Gets or sets the GiftSenderName.</summary>
    public virtual string? GiftSenderName { get; set; }

    /// <summary>Gets or sets the Id.</summary>
    public virtual Guid Id { get; set; }

    /// <summary>Gets or sets the IsGift.</summary>
    public virtual bool IsGift { get; set; }

    /// <summary>Gets or sets the PriceSequence.</summary>
    public virtual int PriceSequence { get; set; }

    /// <summary>Gets or sets the ProductSequence.</summary>
    public virtual int ProductSequence { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual CashShopStorageItem Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new CashShopStorageItem();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(CashShopStorageItem other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.AccountId = other.AccountId;
        this.AddedAt = other.AddedAt;
        this.GiftMessage = other.GiftMessage;
        this.GiftSenderName = other.GiftSenderName;
        this.Id = other.Id;
        this.IsGift = other.IsGift;
        this.PriceSequence = other.PriceSequence;
        this.ProductSequence = other.ProductSequence;
    }
}
