namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted ServerEndpoint.
/// </summary>
public partial class ServerEndpoint
{
    /// <summary>Gets or sets the Client.</summary>
    public virtual RENVOLOR.DataModel.Configuration.GameClientDefinition? Client { get; set; }

    /// <summary>Gets or sets the NetworkPort.</summary>
    public virtual int NetworkPort { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual ServerEndpoint Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ServerEndpoint();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(ServerEndpoint other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Client = other.Client;
        this.NetworkPort = other.NetworkPort;
    }
}
