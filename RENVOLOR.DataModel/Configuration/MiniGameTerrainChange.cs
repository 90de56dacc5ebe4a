namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted MiniGameTerrainChange.
/// </summary>
public partial class MiniGameTerrainChange
{
    /// <summary>Gets or sets the EndX.</summary>
    public virtual byte EndX { get; set; }

    /// <summary>Gets or sets the EndY.</summary>
    public virtual byte EndY { get; set; }

    /// <summary>Gets or sets the IsClientUpdateRequired.</summary>
    public virtual bool IsClientUpdateRequired { get; set; }

    /// <summary>Gets or sets the SetTerrainAttribute.</summary>
    public virtual bool SetTerrainAttribute { get; set; }

    /// <summary>Gets or sets the StartX.</summary>
    public virtual byte StartX { get; set; }

    /// <summary>Gets or sets the StartY.</summary>
    public virtual byte StartY { get; set; }

    /// <summary>Gets or sets the TerrainAttribute.</summary>
    public virtual RENVOLOR.DataModel.Configuration.TerrainAttributeType TerrainAttribute { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual MiniGameTerrainChange Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new MiniGameTerrainChange();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(MiniGameTerrainChange other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.EndX = other.EndX;
        this.EndY = other.EndY;
        this.IsClientUpdateRequired = other.IsClientUpdateRequired;
        this.SetTerrainAttribute = other.SetTerrainAttribute;
        this.StartX = other.StartX;
        this.StartY = other.StartY;
        this.TerrainAttribute = other.TerrainAttribute;
    }
}
