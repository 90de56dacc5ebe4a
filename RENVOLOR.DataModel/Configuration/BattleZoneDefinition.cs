namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted BattleZoneDefinition.
/// </summary>
public partial class BattleZoneDefinition
{
    /// <summary>Gets or sets the Ground.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Rectangle? Ground { get; set; }

    /// <summary>Gets or sets the LeftGoal.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Rectangle? LeftGoal { get; set; }

    /// <summary>Gets or sets the LeftTeamSpawnPointX.</summary>
    public virtual byte? LeftTeamSpawnPointX { get; set; }

    /// <summary>Gets or sets the LeftTeamSpawnPointY.</summary>
    public virtual byte LeftTeamSpawnPointY { get; set; }

    /// <summary>Gets or sets the RightGoal.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Rectangle? RightGoal { get; set; }

    /// <summary>Gets or sets the RightTeamSpawnPointX.</summary>
    public virtual byte? RightTeamSpawnPointX { get; set; }

    /// <summary>Gets or sets the RightTeamSpawnPointY.</summary>
    public virtual byte RightTeamSpawnPointY { get; set; }

    /// <summary>Gets or sets the Type.</summary>
    public virtual RENVOLOR.DataModel.Configuration.BattleType Type { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual BattleZoneDefinition Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new BattleZoneDefinition();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(BattleZoneDefinition other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Ground = other.Ground;
        this.LeftGoal = other.LeftGoal;
        this.LeftTeamSpawnPointX = other.LeftTeamSpawnPointX;
        this.LeftTeamSpawnPointY = other.LeftTeamSpawnPointY;
        this.RightGoal = other.RightGoal;
        this.RightTeamSpawnPointX = other.RightTeamSpawnPointX;
        this.RightTeamSpawnPointY = other.RightTeamSpawnPointY;
        this.Type = other.Type;
    }
}
