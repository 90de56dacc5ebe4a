using RENVOLOR.Interfaces;

namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted WarpInfo.
/// </summary>
public partial class WarpInfo
{
    /// <summary>Gets or sets the Costs.</summary>
    public virtual int Costs { get; set; }

    /// <summary>Gets or sets the Gate.</summary>
    public virtual RENVOLOR.DataModel.Configuration.ExitGate? Gate { get; set; }

    /// <summary>Gets or sets the Index.</summary>
    public virtual int Index { get; set; }

    /// <summary>Gets or sets the LevelRequirement.</summary>
    public virtual int LevelRequirement { get; set; }

    /// <summary>Gets or sets the Name.</summary>
    public virtual LocalizedString Name { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual WarpInfo Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new WarpInfo();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(WarpInfo other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Costs = other.Costs;
        this.Gate = other.Gate;
        this.Index = other.Index;
        this.LevelRequirement = other.LevelRequirement;
        this.Name = other.Name;
    }
}
