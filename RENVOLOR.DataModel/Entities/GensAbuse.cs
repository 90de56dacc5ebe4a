namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The persisted GensAbuse.
/// </summary>
public partial class GensAbuse
{
    /// <summary>Gets or sets the KillCount.</summary>
    public int KillCount { get; set; }

    /// <summary>Gets or sets the LastKillAt.</summary>
    public DateTime LastKillAt { get; set; }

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
        this.KillCount = other.KillCount;
        this.LastKillAt = other.LastKillAt;
    }
}
