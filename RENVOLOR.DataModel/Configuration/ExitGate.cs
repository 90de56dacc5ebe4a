namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted ExitGate.
/// </summary>
public partial class ExitGate
{
    /// <summary>Gets or sets the Direction.</summary>
    public RENVOLOR.DataModel.Configuration.Direction Direction { get; set; }

    /// <summary>Gets or sets the IsSpawnGate.</summary>
    public bool IsSpawnGate { get; set; }

    /// <summary>Gets or sets the Map.</summary>
    public virtual RENVOLOR.DataModel.Configuration.GameMapDefinition? Map { get; set; }

    /// <summary>Gets or sets the X1.</summary>
    public byte X1 { get; set; }

    /// <summary>Gets or sets the X2.</summary>
    public byte X2 { get; set; }

    /// <summary>Gets or sets the Y1.</summary>
    public byte Y1 { get; set; }

    /// <summary>Gets or sets the Y2.</summary>
    public byte Y2 { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual ExitGate Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ExitGate();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(ExitGate other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Direction = other.Direction;
        this.IsSpawnGate = other.IsSpawnGate;
        this.Map = other.Map;
        this.X1 = other.X1;
        this.X2 = other.X2;
        this.Y1 = other.Y1;
        this.Y2 = other.Y2;
    }
}
