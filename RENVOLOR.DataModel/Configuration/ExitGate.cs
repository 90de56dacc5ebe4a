namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted ExitGate.
/// </summary>
public partial class ExitGate : Gate
{
    /// <summary>Gets or sets the Direction.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Direction Direction { get; set; }

    /// <summary>Gets or sets the IsSpawnGate.</summary>
    public virtual bool IsSpawnGate { get; set; }

    /// <summary>Gets or sets the Map.</summary>
    public virtual RENVOLOR.DataModel.Configuration.GameMapDefinition? Map { get; set; }

    /// <summary>
    /// Gets the map and position of the gate, by which the editors' selects name it.
    /// </summary>
    public override string ToString() => $"{this.Map?.Name} {this.X1},{this.Y1}";

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public override ExitGate Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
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
        base.AssignValuesOf(other, gameConfiguration);
        this.Direction = other.Direction;
        this.IsSpawnGate = other.IsSpawnGate;
        this.Map = other.Map;
    }
}
