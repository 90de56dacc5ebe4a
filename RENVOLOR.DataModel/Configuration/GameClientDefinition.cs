namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted GameClientDefinition.
/// </summary>
public partial class GameClientDefinition
{
    /// <summary>Gets or sets the Description.</summary>
    public virtual string Description { get; set; } = string.Empty;

    /// <summary>Gets or sets the Episode.</summary>
    public virtual byte Episode { get; set; }

    /// <summary>Gets or sets the Language.</summary>
    public virtual RENVOLOR.Network.PlugIns.ClientLanguage Language { get; set; }

    /// <summary>Gets or sets the Season.</summary>
    public virtual byte Season { get; set; }

    /// <summary>Gets or sets the Serial.</summary>
    public virtual byte[]? Serial { get; set; }

    /// <summary>Gets or sets the Version.</summary>
    public virtual byte[]? Version { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual GameClientDefinition Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new GameClientDefinition();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(GameClientDefinition other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Description = other.Description;
        this.Episode = other.Episode;
        this.Language = other.Language;
        this.Season = other.Season;
        this.Serial = other.Serial;
        this.Version = other.Version;
    }
}
