using RENVOLOR.Interfaces;

namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted MiniGameSpawnWave.
/// </summary>
public partial class MiniGameSpawnWave
{
    /// <summary>Gets or sets the Description.</summary>
    public virtual LocalizedString Description { get; set; }

    /// <summary>Gets or sets the EndTime.</summary>
    public virtual TimeSpan EndTime { get; set; }

    /// <summary>Gets or sets the Message.</summary>
    public virtual LocalizedString Message { get; set; }

    /// <summary>Gets or sets the StartTime.</summary>
    public virtual TimeSpan StartTime { get; set; }

    /// <summary>Gets or sets the WaveNumber.</summary>
    public virtual byte WaveNumber { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual MiniGameSpawnWave Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new MiniGameSpawnWave();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(MiniGameSpawnWave other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Description = other.Description;
        this.EndTime = other.EndTime;
        this.Message = other.Message;
        this.StartTime = other.StartTime;
        this.WaveNumber = other.WaveNumber;
    }
}
