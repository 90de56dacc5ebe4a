namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The persisted GensAbuse.
/// </summary>
public partial class GensAbuse
{
    /// <summary>Gets or sets the Id.</summary>
    public virtual Guid Id { get; set; }

    /// <summary>Gets or sets the KillCount.</summary>
    public virtual int KillCount { get; set; }

    /// <summary>Gets or sets the KillerId.</summary>
    public virtual Guid KillerId { get; set; }

    /// <summary>Gets or sets the LastKillAt.</summary>
    public virtual DateTime LastKillAt { get; set; }

    /// <summary>Gets or sets the VictimId.</summary>
    public virtual Guid VictimId { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual GensAbuse Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new GensAbuse();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(GensAbuse other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Id = other.Id;
        this.KillCount = other.KillCount;
        this.KillerId = other.KillerId;
        this.LastKillAt = other.LastKillAt;
        this.VictimId = other.VictimId;
    }
}
