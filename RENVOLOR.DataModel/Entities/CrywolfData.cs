namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The persisted CrywolfData.
/// </summary>
public partial class CrywolfData
{
    /// <summary>Gets or sets the Id.</summary>
    public virtual Guid Id { get; set; }

    /// <summary>Gets or sets the IsOccupied.</summary>
    public virtual bool IsOccupied { get; set; }

    /// <summary>Gets or sets the IsWarRunning.</summary>
    public virtual bool IsWarRunning { get; set; }

    /// <summary>Gets or sets the LastBattleEnd.</summary>
    public virtual DateTime? LastBattleEnd { get; set; }

    /// <summary>Gets or sets the WarStart.</summary>
    public virtual DateTime? WarStart { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual CrywolfData Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new CrywolfData();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(CrywolfData other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Id = other.Id;
        this.IsOccupied = other.IsOccupied;
        this.IsWarRunning = other.IsWarRunning;
        this.LastBattleEnd = other.LastBattleEnd;
        this.WarStart = other.WarStart;
    }
}
