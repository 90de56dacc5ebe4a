namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted MonsterSpawnArea.
/// </summary>
public partial class MonsterSpawnArea
{
    /// <summary>Gets or sets the Direction.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Direction Direction { get; set; }

    /// <summary>Gets or sets the GameMap.</summary>
    public virtual RENVOLOR.DataModel.Configuration.GameMapDefinition? GameMap { get; set; }

    /// <summary>Gets or sets the MaximumHealthOverride.</summary>
    public virtual int? MaximumHealthOverride { get; set; }

    /// <summary>Gets or sets the MonsterDefinition.</summary>
    public virtual RENVOLOR.DataModel.Configuration.MonsterDefinition? MonsterDefinition { get; set; }

    /// <summary>Gets or sets the Quantity.</summary>
    public virtual short Quantity { get; set; }

    /// <summary>Gets or sets the SpawnTrigger.</summary>
    public virtual RENVOLOR.DataModel.Configuration.SpawnTrigger SpawnTrigger { get; set; }

    /// <summary>Gets or sets the WaveNumber.</summary>
    public virtual byte WaveNumber { get; set; }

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
    public virtual MonsterSpawnArea Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new MonsterSpawnArea();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(MonsterSpawnArea other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Direction = other.Direction;
        this.GameMap = other.GameMap;
        this.MaximumHealthOverride = other.MaximumHealthOverride;
        this.MonsterDefinition = other.MonsterDefinition;
        this.Quantity = other.Quantity;
        this.SpawnTrigger = other.SpawnTrigger;
        this.WaveNumber = other.WaveNumber;
        this.X1 = other.X1;
        this.X2 = other.X2;
        this.Y1 = other.Y1;
        this.Y2 = other.Y2;
    }
}
