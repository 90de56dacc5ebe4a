namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The persisted GuildChatBinding.
/// </summary>
public partial class GuildChatBinding
{
    /// <summary>Gets or sets the BoundAt.</summary>
    public virtual DateTime BoundAt { get; set; }

    /// <summary>Gets or sets the BoundBy.</summary>
    public virtual string? BoundBy { get; set; }

    /// <summary>Gets or sets the ExternalChannelId.</summary>
    public virtual string ExternalChannelId { get; set; } = string.Empty;

    /// <summary>Gets or sets the ExternalServerId.</summary>
    public virtual string ExternalServerId { get; set; } = string.Empty;

    /// <summary>Gets or sets the GuildId.</summary>
    public virtual Guid GuildId { get; set; }

    /// <summary>Gets or sets the Id.</summary>
    public virtual Guid Id { get; set; }

    /// <summary>Gets or sets the IsHosted.</summary>
    public virtual bool IsHosted { get; set; }

    /// <summary>Gets or sets the Provider.</summary>
    public virtual string Provider { get; set; } = string.Empty;

    /// <summary>Gets or sets the Scope.</summary>
    public virtual RENVOLOR.DataModel.Entities.GuildChatScope Scope { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual GuildChatBinding Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new GuildChatBinding();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(GuildChatBinding other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.BoundAt = other.BoundAt;
        this.BoundBy = other.BoundBy;
        this.ExternalChannelId = other.ExternalChannelId;
        this.ExternalServerId = other.ExternalServerId;
        this.GuildId = other.GuildId;
        this.Id = other.Id;
        this.IsHosted = other.IsHosted;
        this.Provider = other.Provider;
        this.Scope = other.Scope;
    }
}
