namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted CastleSiegeStateScheduleEntry.
/// </summary>
public partial class CastleSiegeStateScheduleEntry
{
    /// <summary>Gets or sets the DayOfWeek.</summary>
    public virtual DayOfWeek DayOfWeek { get; set; }

    /// <summary>Gets or sets the Hour.</summary>
    public virtual byte Hour { get; set; }

    /// <summary>Gets or sets the Minute.</summary>
    public virtual byte Minute { get; set; }

    /// <summary>Gets or sets the State.</summary>
    public virtual RENVOLOR.DataModel.Configuration.CastleSiegeState State { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual CastleSiegeStateScheduleEntry Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new CastleSiegeStateScheduleEntry();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(CastleSiegeStateScheduleEntry other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.DayOfWeek = other.DayOfWeek;
        this.Hour = other.Hour;
        this.Minute = other.Minute;
        this.State = other.State;
    }
}
