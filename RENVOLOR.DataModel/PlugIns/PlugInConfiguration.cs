namespace RENVOLOR.PlugIns;

/// <summary>
/// The persisted PlugInConfiguration.
/// </summary>
public partial class PlugInConfiguration
{
    /// <summary>Gets or sets the CustomConfiguration.</summary>
    public virtual string? CustomConfiguration { get; set; }

    /// <summary>Gets or sets the CustomPlugInSource.</summary>
    public virtual string? CustomPlugInSource { get; set; }

    /// <summary>Gets or sets the ExternalAssemblyName.</summary>
    public virtual string? ExternalAssemblyName { get; set; }

    /// <summary>Gets or sets the IsActive.</summary>
    public virtual bool IsActive { get; set; }

    /// <summary>Gets or sets the TypeId.</summary>
    public virtual Guid TypeId { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual PlugInConfiguration Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new PlugInConfiguration();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(PlugInConfiguration other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.CustomConfiguration = other.CustomConfiguration;
        this.CustomPlugInSource = other.CustomPlugInSource;
        this.ExternalAssemblyName = other.ExternalAssemblyName;
        this.IsActive = other.IsActive;
        this.TypeId = other.TypeId;
    }
}
