namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted EnterGate.
/// </summary>
public partial class EnterGate : Gate
{
    /// <summary>Gets or sets the LevelRequirement.</summary>
    public virtual short LevelRequirement { get; set; }

    /// <summary>Gets or sets the Number.</summary>
    public virtual short Number { get; set; }

    /// <summary>Gets or sets the TargetGate.</summary>
    public virtual RENVOLOR.DataModel.Configuration.ExitGate? TargetGate { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public override EnterGate Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new EnterGate();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(EnterGate other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        this.LevelRequirement = other.LevelRequirement;
        this.Number = other.Number;
        this.TargetGate = other.TargetGate;
    }
}
