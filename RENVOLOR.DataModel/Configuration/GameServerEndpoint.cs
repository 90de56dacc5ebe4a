namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted GameServerEndpoint.
/// </summary>
public partial class GameServerEndpoint : ServerEndpoint
{
    /// <summary>Gets or sets the AlternativePublishedPort.</summary>
    public virtual int AlternativePublishedPort { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public override GameServerEndpoint Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new GameServerEndpoint();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(GameServerEndpoint other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        this.AlternativePublishedPort = other.AlternativePublishedPort;
    }
}
