namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted Gate.
/// </summary>
public partial class Gate
{
    /// <summary>Gets or sets the X1.</summary>
    public virtual byte X1 { get; set; }

    /// <summary>Gets or sets the X2.</summary>
    public virtual byte X2 { get; set; }

    /// <summary>Gets or sets the Y1.</summary>
    public virtual byte Y1 { get; set; }

    /// <summary>Gets or sets the Y2.</summary>
    public virtual byte Y2 { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual Gate Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new Gate();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(Gate other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.X1 = other.X1;
        this.X2 = other.X2;
        this.Y1 = other.Y1;
        this.Y2 = other.Y2;
    }
}
