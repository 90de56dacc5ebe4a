using RENVOLOR.Interfaces;

namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted ConfigurationUpdate.
/// </summary>
public partial class ConfigurationUpdate
{
    /// <summary>Gets or sets the CreatedAt.</summary>
    public virtual DateTime? CreatedAt { get; set; }

    /// <summary>Gets or sets the Description.</summary>
    public virtual LocalizedString Description { get; set; }

    /// <summary>Gets or sets the InstalledAt.</summary>
    public virtual DateTime? InstalledAt { get; set; }

    /// <summary>Gets or sets the Key.</summary>
    public virtual Guid Key { get; set; }

    /// <summary>Gets or sets the Name.</summary>
    public virtual LocalizedString Name { get; set; }

    /// <summary>Gets or sets the UpdatedAt.</summary>
    public virtual DateTime? UpdatedAt { get; set; }

    /// <summary>Gets or sets the Version.</summary>
    public virtual int Version { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual ConfigurationUpdate Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ConfigurationUpdate();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(ConfigurationUpdate other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.CreatedAt = other.CreatedAt;
        this.Description = other.Description;
        this.InstalledAt = other.InstalledAt;
        this.Key = other.Key;
        this.Name = other.Name;
        this.UpdatedAt = other.UpdatedAt;
        this.Version = other.Version;
    }
}
