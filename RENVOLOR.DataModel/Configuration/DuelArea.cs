namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted DuelArea.
/// </summary>
public partial class DuelArea
{
    /// <summary>Gets or sets the FirstPlayerGate.</summary>
    public virtual RENVOLOR.DataModel.Configuration.ExitGate? FirstPlayerGate { get; set; }

    /// <summary>Gets or sets the Index.</summary>
    public virtual short Index { get; set; }

    /// <summary>Gets or sets the SecondPlayerGate.</summary>
    public virtual RENVOLOR.DataModel.Configuration.ExitGate? SecondPlayerGate { get; set; }

    /// <summary>Gets or sets the SpectatorsGate.</summary>
    public virtual RENVOLOR.DataModel.Configuration.ExitGate? SpectatorsGate { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual DuelArea Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new DuelArea();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(DuelArea other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.FirstPlayerGate = other.FirstPlayerGate;
        this.Index = other.Index;
        this.SecondPlayerGate = other.SecondPlayerGate;
        this.SpectatorsGate = other.SpectatorsGate;
    }
}
