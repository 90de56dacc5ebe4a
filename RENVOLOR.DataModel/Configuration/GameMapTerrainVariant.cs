namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted GameMapTerrainVariant.
/// </summary>
public partial class GameMapTerrainVariant
{
    /// <summary>Gets or sets the Description.</summary>
    public virtual string Description { get; set; } = string.Empty;

    /// <summary>Gets or sets the Number.</summary>
    public virtual short Number { get; set; }

    /// <summary>Gets or sets the TerrainData.</summary>
    public virtual byte[] TerrainData { get; set; } = [];

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual GameMapTerrainVariant Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new GameMapTerrainVariant();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(GameMapTerrainVariant other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Description = other.Description;
        this.Number = other.Number;
        this.TerrainData = other.TerrainData;
    }
}
