namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted ChatServerEndpoint.
/// </summary>
public partial class ChatServerEndpoint : ServerEndpoint
{
    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public override ChatServerEndpoint Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ChatServerEndpoint();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(ChatServerEndpoint other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
    }
}
