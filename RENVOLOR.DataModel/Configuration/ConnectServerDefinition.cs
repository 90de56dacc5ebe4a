namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted ConnectServerDefinition.
/// </summary>
public partial class ConnectServerDefinition
{
    /// <summary>Gets or sets the CheckMaxConnectionsPerAddress.</summary>
    public virtual bool CheckMaxConnectionsPerAddress { get; set; }

    /// <summary>Gets or sets the Client.</summary>
    public virtual RENVOLOR.DataModel.Configuration.GameClientDefinition? Client { get; set; }

    /// <summary>Gets or sets the ClientListenerPort.</summary>
    public virtual int ClientListenerPort { get; set; }

    /// <summary>Gets or sets the CurrentPatchVersion.</summary>
    public virtual byte[]? CurrentPatchVersion { get; set; }

    /// <summary>Gets or sets the Description.</summary>
    public virtual string Description { get; set; } = string.Empty;

    /// <summary>Gets or sets the DisconnectOnUnknownPacket.</summary>
    public virtual bool DisconnectOnUnknownPacket { get; set; }

    /// <summary>Gets or sets the Id.</summary>
    public virtual Guid Id { get; set; }

    /// <summary>Gets or sets the ListenerBacklog.</summary>
    public virtual int ListenerBacklog { get; set; }

    /// <summary>Gets or sets the MaxConnections.</summary>
    public virtual int MaxConnections { get; set; }

    /// <summary>Gets or sets the MaxConnectionsPerAddress.</summary>
    public virtual int MaxConnectionsPerAddress { get; set; }

    /// <summary>Gets or sets the MaxFtpRequests.</summary>
    public virtual int MaxFtpRequests { get; set; }

    /// <summary>Gets or sets the MaxIpRequests.</summary>
    public virtual int MaxIpRequests { get; set; }

    /// <summary>Gets or sets the MaxServerListRequests.</summary>
    public virtual int MaxServerListRequests { get; set; }

    /// <summary>Gets or sets the MaximumReceiveSize.</summary>
    public virtual byte MaximumReceiveSize { get; set; }

    /// <summary>Gets or sets the PatchAddress.</summary>
    public virtual string PatchAddress { get; set; } = string.Empty;

    /// <summary>Gets or sets the ServerId.</summary>
    public virtual byte ServerId { get; set; }

    /// <summary>Gets or sets the Timeout.</summary>
    public virtual TimeSpan Timeout { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual ConnectServerDefinition Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ConnectServerDefinition();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(ConnectServerDefinition other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.CheckMaxConnectionsPerAddress = other.CheckMaxConnectionsPerAddress;
        this.Client = other.Client;
        this.ClientListenerPort = other.ClientListenerPort;
        this.CurrentPatchVersion = other.CurrentPatchVersion;
        this.Description = other.Description;
        this.DisconnectOnUnknownPacket = other.DisconnectOnUnknownPacket;
        this.Id = other.Id;
        this.ListenerBacklog = other.ListenerBacklog;
        this.MaxConnections = other.MaxConnections;
        this.MaxConnectionsPerAddress = other.MaxConnectionsPerAddress;
        this.MaxFtpRequests = other.MaxFtpRequests;
        this.MaxIpRequests = other.MaxIpRequests;
        this.MaxServerListRequests = other.MaxServerListRequests;
        this.MaximumReceiveSize = other.MaximumReceiveSize;
        this.PatchAddress = other.PatchAddress;
        this.ServerId = other.ServerId;
        this.Timeout = other.Timeout;
    }
}
