namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted CastleSiegeNpcDefinition.
/// </summary>
public partial class CastleSiegeNpcDefinition
{
    /// <summary>Gets or sets the DefaultSide.</summary>
    public virtual RENVOLOR.DataModel.Configuration.CastleSiegeJoinSide DefaultSide { get; set; }

    /// <summary>Gets or sets the Direction.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Direction Direction { get; set; }

    /// <summary>Gets or sets the InstanceId.</summary>
    public virtual byte InstanceId { get; set; }

    /// <summary>Gets or sets the IsPersistedToDatabase.</summary>
    public virtual bool IsPersistedToDatabase { get; set; }

    /// <summary>Gets or sets the MonsterDefinition.</summary>
    public virtual RENVOLOR.DataModel.Configuration.MonsterDefinition? MonsterDefinition { get; set; }

    /// <summary>Gets or sets the SpawnX.</summary>
    public virtual byte SpawnX { get; set; }

    /// <summary>Gets or sets the SpawnY.</summary>
    public virtual byte SpawnY { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual CastleSiegeNpcDefinition Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new CastleSiegeNpcDefinition();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(CastleSiegeNpcDefinition other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.DefaultSide = other.DefaultSide;
        this.Direction = other.Direction;
        this.InstanceId = other.InstanceId;
        this.IsPersistedToDatabase = other.IsPersistedToDatabase;
        this.MonsterDefinition = other.MonsterDefinition;
        this.SpawnX = other.SpawnX;
        this.SpawnY = other.SpawnY;
    }
}
