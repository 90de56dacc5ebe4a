namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted ConfigurationUpdateState.
/// </summary>
public partial class ConfigurationUpdateState
{
    /// <summary>Gets or sets the InitializationKey.</summary>
    public virtual string? InitializationKey { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual ConfigurationUpdateState Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ConfigurationUpdateState();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(ConfigurationUpdateState other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.InitializationKey = other.InitializationKey;
    }
}
