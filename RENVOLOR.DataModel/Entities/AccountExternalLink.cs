namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The persisted AccountExternalLink.
/// </summary>
public partial class AccountExternalLink
{
    /// <summary>Gets or sets the AccountId.</summary>
    public virtual Guid AccountId { get; set; }

    /// <summary>Gets or sets the CharacterName.</summary>
    public virtual string? CharacterName { get; set; }

    /// <summary>Gets or sets the CodeExpiresAt.</summary>
    public virtual DateTime? CodeExpiresAt { get; set; }

    /// <summary>Gets or sets the CodeHash.</summary>
    public virtual string? CodeHash { get; set; }

    /// <summary>Gets or sets the ExternalUserId.</summary>
    public virtual string? ExternalUserId { get; set; }

    /// <summary>Gets or sets the ExternalUserName.</summary>
    public virtual string? ExternalUserName { get; set; }

    /// <summary>Gets or sets the Id.</summary>
    public virtual Guid Id { get; set; }

    /// <summary>Gets or sets the LinkedAt.</summary>
    public virtual DateTime? LinkedAt { get; set; }

    /// <summary>Gets or sets the Notifications.</summary>
    public virtual RENVOLOR.DataModel.Entities.AccountNotificationTypes Notifications { get; set; }

    /// <summary>Gets or sets the Provider.</summary>
    public virtual string Provider { get; set; } = string.Empty;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual AccountExternalLink Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new AccountExternalLink();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(AccountExternalLink other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.AccountId = other.AccountId;
        this.CharacterName = other.CharacterName;
        this.CodeExpiresAt = other.CodeExpiresAt;
        this.CodeHash = other.CodeHash;
        this.ExternalUserId = other.ExternalUserId;
        this.ExternalUserName = other.ExternalUserName;
        this.Id = other.Id;
        this.LinkedAt = other.LinkedAt;
        this.Notifications = other.Notifications;
        this.Provider = other.Provider;
    }
}
