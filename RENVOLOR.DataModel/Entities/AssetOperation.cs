namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The persisted AssetOperation.
/// </summary>
public partial class AssetOperation
{
    /// <summary>Gets or sets the AccountId.</summary>
    public virtual Guid AccountId { get; set; }

    /// <summary>Gets or sets the CreatedAt.</summary>
    public virtual DateTime CreatedAt { get; set; }

    /// <summary>Gets or sets the Detail.</summary>
    public virtual string? Detail { get; set; }

    /// <summary>Gets or sets the Id.</summary>
    public virtual Guid Id { get; set; }

    /// <summary>Gets or sets the Kind.</summary>
    public virtual string Kind { get; set; } = string.Empty;

    /// <summary>Gets or sets the PayloadHash.</summary>
    public virtual string PayloadHash { get; set; } = string.Empty;

    /// <summary>Gets or sets the PendingCount.</summary>
    public virtual int PendingCount { get; set; }

    /// <summary>Gets or sets the PendingKey.</summary>
    public virtual string? PendingKey { get; set; }

    /// <summary>Gets or sets the Source.</summary>
    public virtual string Source { get; set; } = string.Empty;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual AssetOperation Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new AssetOperation();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(AssetOperation other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.AccountId = other.AccountId;
        this.CreatedAt = other.CreatedAt;
        this.Detail = other.Detail;
        this.Id = other.Id;
        this.Kind = other.Kind;
        this.PayloadHash = other.PayloadHash;
        this.PendingCount = other.PendingCount;
        this.PendingKey = other.PendingKey;
        this.Source = other.Source;
    }
}
