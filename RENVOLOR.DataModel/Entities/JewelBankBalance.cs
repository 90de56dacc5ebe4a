namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The persisted JewelBankBalance.
/// </summary>
public partial class JewelBankBalance
{
    /// <summary>Gets or sets the AccountId.</summary>
    public virtual Guid AccountId { get; set; }

    /// <summary>Gets or sets the Count.</summary>
    public virtual int Count { get; set; }

    /// <summary>Gets or sets the Id.</summary>
    public virtual Guid Id { get; set; }

    /// <summary>Gets or sets the JewelKey.</summary>
    public virtual string JewelKey { get; set; } = string.Empty;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual JewelBankBalance Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new JewelBankBalance();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(JewelBankBalance other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.AccountId = other.AccountId;
        this.Count = other.Count;
        this.Id = other.Id;
        this.JewelKey = other.JewelKey;
    }
}
