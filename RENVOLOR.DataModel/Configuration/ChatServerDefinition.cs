namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted ChatServerDefinition.
/// </summary>
public partial class ChatServerDefinition
{
    /// <summary>Gets or sets the ClientCleanUpInterval.</summary>
    public virtual TimeSpan ClientCleanUpInterval { get; set; }

    /// <summary>Gets or sets the ClientTimeout.</summary>
    public virtual TimeSpan ClientTimeout { get; set; }

    /// <summary>Gets or sets the Description.</summary>
    public virtual string Description { get; set; } = string.Empty;

    /// <summary>Gets or sets the MaximumConnections.</summary>
    public virtual int MaximumConnections { get; set; }

    /// <summary>Gets or sets the RoomCleanUpInterval.</summary>
    public virtual TimeSpan RoomCleanUpInterval { get; set; }

    /// <summary>Gets or sets the ServerId.</summary>
    public virtual byte ServerId { get; set; }

    /// <summary>Gets or sets the Endpoints.</summary>
    public virtual ICollection<RENVOLOR.DataModel.Configuration.ChatServerEndpoint> Endpoints { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual ChatServerDefinition Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ChatServerDefinition();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(ChatServerDefinition other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.ClientCleanUpInterval = other.ClientCleanUpInterval;
        this.ClientTimeout = other.ClientTimeout;
        this.Description = other.Description;
        this.MaximumConnections = other.MaximumConnections;
        this.RoomCleanUpInterval = other.RoomCleanUpInterval;
        this.ServerId = other.ServerId;
        if (this.Endpoints is not null && other.Endpoints is not null)
        {
            this.Endpoints.Clear();
            foreach (var item in other.Endpoints)
            {
                this.Endpoints.Add(item);
            }
        }
    }
}
