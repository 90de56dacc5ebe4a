namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted GameServerConfiguration.
/// </summary>
public partial class GameServerConfiguration
{
    /// <summary>Gets or sets the MaximumPlayers.</summary>
    public virtual short MaximumPlayers { get; set; }

    /// <summary>Gets or sets the Maps.</summary>
    public virtual ICollection<RENVOLOR.DataModel.Configuration.GameMapDefinition> Maps { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual GameServerConfiguration Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new GameServerConfiguration();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(GameServerConfiguration other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.MaximumPlayers = other.MaximumPlayers;
        if (this.Maps is not null && other.Maps is not null)
        {
            this.Maps.Clear();
            foreach (var item in other.Maps)
            {
                this.Maps.Add(item);
            }
        }
    }
}
