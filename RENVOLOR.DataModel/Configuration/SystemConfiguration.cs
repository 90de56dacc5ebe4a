namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted SystemConfiguration.
/// </summary>
public partial class SystemConfiguration
{
    /// <summary>Gets or sets the AutoStart.</summary>
    public virtual bool AutoStart { get; set; }

    /// <summary>Gets or sets the AutoUpdateSchema.</summary>
    public virtual bool AutoUpdateSchema { get; set; }

    /// <summary>Gets or sets the IpResolver.</summary>
    public virtual RENVOLOR.Network.IpResolverType IpResolver { get; set; }

    /// <summary>Gets or sets the IpResolverParameter.</summary>
    public virtual string? IpResolverParameter { get; set; }

    /// <summary>Gets or sets the NetworkAnalyzerLiveBufferSize.</summary>
    public virtual int NetworkAnalyzerLiveBufferSize { get; set; }

    /// <summary>Gets or sets the NetworkObservationArchivePath.</summary>
    public virtual string? NetworkObservationArchivePath { get; set; }

    /// <summary>Gets or sets the NetworkObservationMaxSessionSizeMb.</summary>
    public virtual int NetworkObservationMaxSessionSizeMb { get; set; }

    /// <summary>Gets or sets the NetworkObservationMaxTotalSizeMb.</summary>
    public virtual int NetworkObservationMaxTotalSizeMb { get; set; }

    /// <summary>Gets or sets the NetworkObservationRetentionDays.</summary>
    public virtual int NetworkObservationRetentionDays { get; set; }

    /// <summary>Gets or sets the ReadConsoleInput.</summary>
    public virtual bool ReadConsoleInput { get; set; }

    /// <summary>Gets or sets the TimeZoneId.</summary>
    public virtual string? TimeZoneId { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual SystemConfiguration Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new SystemConfiguration();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(SystemConfiguration other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.AutoStart = other.AutoStart;
        this.AutoUpdateSchema = other.AutoUpdateSchema;
        this.IpResolver = other.IpResolver;
        this.IpResolverParameter = other.IpResolverParameter;
        this.NetworkAnalyzerLiveBufferSize = other.NetworkAnalyzerLiveBufferSize;
        this.NetworkObservationArchivePath = other.NetworkObservationArchivePath;
        this.NetworkObservationMaxSessionSizeMb = other.NetworkObservationMaxSessionSizeMb;
        this.NetworkObservationMaxTotalSizeMb = other.NetworkObservationMaxTotalSizeMb;
        this.NetworkObservationRetentionDays = other.NetworkObservationRetentionDays;
        this.ReadConsoleInput = other.ReadConsoleInput;
        this.TimeZoneId = other.TimeZoneId;
    }
}
